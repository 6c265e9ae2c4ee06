using System.Drawing;
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;

namespace GalraNo.ImagingControl.NGImageGear
{
    /// <summary>Draws an airbrush mark: round dots of its width along its points, half transparent.</summary>
    public class AirbrushMarkController : ImGearARTCustomDrawingController
    {
        public override void Draw(ImGearARTCustomMark mark, ImGearARTDrawingState state)
        {
            var airbrush = (AirbrushMark)mark;
            using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(128, airbrush.Color.Red, airbrush.Color.Green, airbrush.Color.Blue)))
            {
                foreach (ImGearPoint point in airbrush.Points)
                {
                    state.Graphics.FillEllipse(brush, point.X - airbrush.Width / 2, point.Y - airbrush.Width / 2, airbrush.Width, airbrush.Width);
                }
            }
        }

        public override ImGearARTMarkHitTest HitTest(ImGearARTCustomMark mark, ImGearARTDrawingState state, ImGearPoint devicePoint)
        {
            return BoundsHitTest(mark, devicePoint);
        }

        internal static ImGearARTMarkHitTest BoundsHitTest(ImGearARTCustomMark mark, ImGearPoint point)
        {
            ImGearRectangle bounds = mark.Bounds;
            return point.X >= bounds.Left && point.X < bounds.Right && point.Y >= bounds.Top && point.Y < bounds.Bottom
                ? ImGearARTMarkHitTest.ONMARK
                : ImGearARTMarkHitTest.OUTSIDE;
        }
    }

    /// <summary>Draws a NIC mark: a filled circle of its colour within its bounds.</summary>
    public class NicMarkController : ImGearARTCustomDrawingController
    {
        public override void Draw(ImGearARTCustomMark mark, ImGearARTDrawingState state)
        {
            var nic = (NicMark)mark;
            using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(nic.Color.Red, nic.Color.Green, nic.Color.Blue)))
            {
                state.Graphics.FillEllipse(brush, nic.Bounds.Left, nic.Bounds.Top, nic.Bounds.Width, nic.Bounds.Height);
            }
        }

        public override ImGearARTMarkHitTest HitTest(ImGearARTCustomMark mark, ImGearARTDrawingState state, ImGearPoint devicePoint)
        {
            return AirbrushMarkController.BoundsHitTest(mark, devicePoint);
        }
    }

    /// <summary>The editing controller of airbrush marks: the base controller's behaviour.</summary>
    public class AirbrushMarkEditController : ImGearARTFormsMarkController
    {
    }

    /// <summary>The editing controller of NIC marks: the base controller's behaviour.</summary>
    public class NicMarkEditController : ImGearARTFormsMarkController
    {
    }
}
