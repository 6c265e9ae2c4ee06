using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ImageGear.ART;

using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Reference line of an MPR view: where another view's plane cuts this one. It is a custom ART
    /// mark, so it is drawn, hit-tested and dragged by the controllers registered under its user
    /// type, and all its state is mirrored into user-data attributes, so a saved mark is rebuilt by
    /// the attribute constructor.
    /// </summary>
    internal class ImGearMprLineMark : ImGearARTCustomMark
    {
        private ImGearPoint startPoint;
        private ImGearPoint endPoint;
        private ImGearRGBQuad color;
        private IGMprViewType viewType;
        private IGMprLineResizeMode resizeMode;
        private bool coordChanged;
        private int z1;
        private int z2;

        /// <summary>
        /// Rebuilds a mark from saved attributes; a missing key throws. Fields are set directly, so
        /// no change notifications fire and CoordChanged stays false.
        /// </summary>
        public ImGearMprLineMark(IDictionary<string, string> attributes)
            : base(attributes)
        {
            this.viewType = (IGMprViewType)Enum.Parse(typeof(IGMprViewType), UserDataAttributes["ViewType"], true);
            this.resizeMode = (IGMprLineResizeMode)Enum.Parse(typeof(IGMprLineResizeMode), UserDataAttributes["ResizeMode"], true);
            this.startPoint = new ImGearPoint(int.Parse(UserDataAttributes["StartX"]), int.Parse(UserDataAttributes["StartY"]));
            this.endPoint = new ImGearPoint(int.Parse(UserDataAttributes["EndX"]), int.Parse(UserDataAttributes["EndY"]));
            this.color = new ImGearRGBQuad(byte.Parse(UserDataAttributes["Red"]), byte.Parse(UserDataAttributes["Green"]), byte.Parse(UserDataAttributes["Blue"]));
            this.z1 = int.Parse(UserDataAttributes["Z1"]);
            this.z2 = int.Parse(UserDataAttributes["Z2"]);
        }

        /// <summary>
        /// Setters are used here, so CoordChanged starts true. ViewType is Oblique until a caller
        /// sets it.
        /// </summary>
        public ImGearMprLineMark(ImGearPoint start, ImGearPoint end, ImGearRGBQuad lineColor, IGMprLineResizeMode lineResizeMode)
            : base(null)
        {
            this.StartPoint = new ImGearPoint(start.X, start.Y);
            this.EndPoint = new ImGearPoint(end.X, end.Y);
            this.Color = lineColor;
            this.ResizeMode = lineResizeMode;
            this.ViewType = IGMprViewType.Oblique;
        }

        public override string UserType
        {
            get { return typeof(ImGearMprLineMark).Name; }
        }

        public override ImGearRectangle Bounds
        {
            get { return new ImGearRectangle(this.StartPoint, this.EndPoint); }
        }

        public override ImGearARTSelectionType SelectionType
        {
            get { return ImGearARTSelectionType.PointList; }
        }

        /// <summary>
        /// The start then the end point: the resize controller's PointId 0 and 1.
        /// </summary>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get { return new ReadOnlyCollection<ImGearPoint>(new List<ImGearPoint> { this.StartPoint, this.EndPoint }); }
        }

        public IGMprViewType ViewType
        {
            get { return this.viewType; }
            set { this.viewType = value; }
        }

        public IGMprLineResizeMode ResizeMode
        {
            get { return this.resizeMode; }
            set { this.resizeMode = value; }
        }

        /// <summary>
        /// Any endpoint assignment flags the coordinates as changed; the controller clears the flag
        /// when it queues the plane under the line.
        /// </summary>
        public ImGearPoint StartPoint
        {
            get { return this.startPoint; }
            set
            {
                this.startPoint = value;
                OnPropertyChanged("StartPoint");
                this.CoordChanged = true;
            }
        }

        public ImGearPoint EndPoint
        {
            get { return this.endPoint; }
            set
            {
                this.endPoint = value;
                OnPropertyChanged("EndPoint");
                this.CoordChanged = true;
            }
        }

        public ImGearRGBQuad Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
                OnPropertyChanged("Color");
            }
        }

        internal bool CoordChanged
        {
            get { return this.coordChanged; }
            set { this.coordChanged = value; }
        }

        /// <summary>
        /// The slice range an oblique (Both) line cuts through.
        /// </summary>
        internal int Z1
        {
            get { return this.z1; }
            set { this.z1 = value; }
        }

        internal int Z2
        {
            get { return this.z2; }
            set { this.z2 = value; }
        }

        /// <summary>
        /// Both endpoints shift by the same offset; notifications fire only for a non-zero move.
        /// </summary>
        public override void Move(int offsetX, int offsetY)
        {
            this.startPoint.Offset(offsetX, offsetY);
            this.endPoint.Offset(offsetX, offsetY);
            if (offsetX != 0 || offsetY != 0)
            {
                OnPropertyChanged("StartPoint");
                OnPropertyChanged("EndPoint");
                this.CoordChanged = true;
            }
        }

        /// <summary>
        /// Writes every field under the keys the attribute constructor reads.
        /// </summary>
        protected override void SavePropertiesToUserData()
        {
            UserDataAttributes["ViewType"] = this.viewType.ToString();
            UserDataAttributes["ResizeMode"] = this.resizeMode.ToString();
            UserDataAttributes["StartX"] = this.startPoint.X.ToString();
            UserDataAttributes["StartY"] = this.startPoint.Y.ToString();
            UserDataAttributes["EndX"] = this.endPoint.X.ToString();
            UserDataAttributes["EndY"] = this.endPoint.Y.ToString();
            UserDataAttributes["Red"] = this.color.Red.ToString();
            UserDataAttributes["Green"] = this.color.Green.ToString();
            UserDataAttributes["Blue"] = this.color.Blue.ToString();
            UserDataAttributes["Z1"] = this.z1.ToString();
            UserDataAttributes["Z2"] = this.z2.ToString();
        }
    }
}
