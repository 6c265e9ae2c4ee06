using System.Drawing;
using System.Reflection;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Writes a colour or the transparency chosen in the property dialog into the mark. Each
    /// colour button of the dialog owns one slot; a mark type without that slot keeps its values.
    /// </summary>
    internal static class AE
    {
        /// <summary>The background (fill) colour.</summary>
        internal static void A(ImGearARTMark mark, Color color) { SetColor(mark, "FillColor", color); }

        /// <summary>The text colour.</summary>
        internal static void B(ImGearARTMark mark, Color color) { SetColor(mark, "TextColor", color); }

        /// <summary>The pen (line) colour.</summary>
        internal static void C(ImGearARTMark mark, Color color) { SetColor(mark, "Color", color); }

        /// <summary>The border colour.</summary>
        internal static void D(ImGearARTMark mark, Color color) { SetColor(mark, "BorderColor", color); }

        /// <summary>The pin colour.</summary>
        internal static void E(ImGearARTMark mark, Color color) { SetColor(mark, "PinColor", color); }

        /// <summary>The opacity, as the track bar gives it.</summary>
        internal static void F(ImGearARTMark mark, int opacity) { SetValue(mark, "Opacity", opacity); }

        private static void SetColor(ImGearARTMark mark, string slot, Color color)
        {
            SetValue(mark, slot, new ImGearRGBQuad(color.R, color.G, color.B));
        }

        private static void SetValue(ImGearARTMark mark, string slot, object value)
        {
            PropertyInfo property = mark.GetType().GetProperty(slot);
            if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
            {
                property.SetValue(mark, value, null);
            }
        }
    }
}
