using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ImageGear.ART;
using ImageGear.Core;

namespace GalraNo.ImagingControl.NGImageGear
{
    /// <summary>
    /// A spray of colour along a path: its points, the spray width and the colour, kept in the
    /// mark's user data so that they survive a save and load of the annotation page.
    /// </summary>
    public class AirbrushMark : ImGearARTCustomMark
    {
        public AirbrushMark()
            : this(null)
        {
        }

        public AirbrushMark(IDictionary<string, string> userDataAttributes)
            : base(userDataAttributes)
        {
            Points = new List<ImGearPoint>();
            Color = new ImGearRGBQuad(0, 0, 0);
            Width = 10;
            LoadPropertiesFromUserData();
        }

        public List<ImGearPoint> Points { get; private set; }

        public ImGearRGBQuad Color { get; set; }

        public int Width { get; set; }

        public override string UserType
        {
            get { return "AirbrushMark"; }
        }

        public override ImGearRectangle Bounds
        {
            get
            {
                if (Points.Count == 0)
                {
                    return new ImGearRectangle(0, 0, 0, 0);
                }
                int left = Points.Min(p => p.X) - Width / 2;
                int top = Points.Min(p => p.Y) - Width / 2;
                return new ImGearRectangle(left, top, Points.Max(p => p.X) - Points.Min(p => p.X) + Width, Points.Max(p => p.Y) - Points.Min(p => p.Y) + Width);
            }
        }

        protected override void SavePropertiesToUserData()
        {
            UserDataAttributes["Points"] = string.Join(";", Points.Select(p => p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture)));
            UserDataAttributes["Color"] = Color.Red + "," + Color.Green + "," + Color.Blue;
            UserDataAttributes["Width"] = Width.ToString(CultureInfo.InvariantCulture);
        }

        protected override void LoadPropertiesFromUserData()
        {
            string value;
            if (UserDataAttributes.TryGetValue("Points", out value) && value.Length > 0)
            {
                Points = value.Split(';').Select(p => p.Split(',')).Select(p => new ImGearPoint(int.Parse(p[0], CultureInfo.InvariantCulture), int.Parse(p[1], CultureInfo.InvariantCulture))).ToList();
            }
            if (UserDataAttributes.TryGetValue("Color", out value))
            {
                string[] rgb = value.Split(',');
                Color = new ImGearRGBQuad(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
            }
            if (UserDataAttributes.TryGetValue("Width", out value))
            {
                Width = int.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
