using System.Collections.Generic;
using System.Globalization;
using ImageGear.ART;
using ImageGear.Core;

namespace GalraNo.ImagingControl.NGImageGear
{
    /// <summary>
    /// An icon mark on the image: a filled circle of its colour within its bounds, kept in the
    /// mark's user data so that it survives a save and load of the annotation page.
    /// </summary>
    public class NicMark : ImGearARTCustomMark
    {
        private ImGearRectangle _bounds = new ImGearRectangle(0, 0, 0, 0);

        public NicMark()
            : this(null)
        {
        }

        public NicMark(IDictionary<string, string> userDataAttributes)
            : base(userDataAttributes)
        {
            Color = new ImGearRGBQuad(255, 0, 0);
            LoadPropertiesFromUserData();
        }

        public NicMark(ImGearRectangle bounds, ImGearRGBQuad color)
            : this(null)
        {
            _bounds = bounds;
            Color = color;
        }

        public ImGearRGBQuad Color { get; set; }

        public override string UserType
        {
            get { return "NicMark"; }
        }

        public override ImGearRectangle Bounds
        {
            get { return _bounds; }
        }

        protected override void SavePropertiesToUserData()
        {
            UserDataAttributes["Bounds"] = string.Join(",", _bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height);
            UserDataAttributes["Color"] = Color.Red + "," + Color.Green + "," + Color.Blue;
        }

        protected override void LoadPropertiesFromUserData()
        {
            string value;
            if (UserDataAttributes.TryGetValue("Bounds", out value))
            {
                string[] r = value.Split(',');
                _bounds = new ImGearRectangle(int.Parse(r[0], CultureInfo.InvariantCulture), int.Parse(r[1], CultureInfo.InvariantCulture), int.Parse(r[2], CultureInfo.InvariantCulture), int.Parse(r[3], CultureInfo.InvariantCulture));
            }
            if (UserDataAttributes.TryGetValue("Color", out value))
            {
                string[] rgb = value.Split(',');
                Color = new ImGearRGBQuad(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
            }
        }
    }
}
