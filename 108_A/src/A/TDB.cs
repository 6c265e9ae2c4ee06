/*
 * A custom annotation mark for one MPR reference line, holding two end points, a color, the view
 * type it stands for and the axes its ends may be dragged along. It can be built from coordinates,
 * or restored from the mark's user-data attributes, which SavePropertiesToUserData writes back
 * under the same keys. Setting either point, or moving the mark by a nonzero offset, raises a
 * property change and sets CoordChanged. MprLineMarkController.Resize reads its ResizeMode when a
 * user drags an end.
 */
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Dicom.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
namespace A
{
    internal class TDB : ImGearARTCustomMark
    {
        private ImGearPoint startPoint;

        private ImGearPoint endPoint;

        private IImGearRGBQuad color;

        private IGMprViewType viewType;

        private IGMprLineResizeMode resizeMode;

        private bool coordChanged;

        private int z1;

        private int z2;

        public IGMprViewType ViewType
        {
            get
            {
                return this.viewType;
            }
            set
            {
                this.viewType = value;
            }
        }

        public IGMprLineResizeMode ResizeMode
        {
            get
            {
                return this.resizeMode;
            }
            set
            {
                this.resizeMode = value;
            }
        }

        public override string UserType
        {
            get
            {
                return typeof(TDB).Name;
            }
        }

        public override ImGearRectangle Bounds
        {
            get
            {
                return new ImGearRectangle(StartPoint, EndPoint);
            }
        }

        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                return ImGearARTSelectionType.PointList;
            }
        }

        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                // A new list is built on each call, with the start point first and the end point
                // second. MprLineMarkController.Resize likewise treats PointId 0 as the start
                // point.
                List<ImGearPoint> list = new List<ImGearPoint>();
                list.Add(this.StartPoint);
                list.Add(this.EndPoint);
                return new ReadOnlyCollection<ImGearPoint>(list);
            }
        }

        public ImGearPoint StartPoint
        {
            get
            {
                return this.startPoint;
            }
            set
            {
                this.startPoint = value;
                // The property name comes from a string-table entry, and CoordChanged is set only
                // after the notification has been raised.
                base.OnPropertyChanged(StringTable.GetString(629));
                this.CoordChanged = true;
            }
        }

        public ImGearPoint EndPoint
        {
            get
            {
                return this.endPoint;
            }
            set
            {
                this.endPoint = value;
                base.OnPropertyChanged(StringTable.GetString(650));
                this.CoordChanged = true;
            }
        }

        public IImGearRGBQuad Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
                // Changing the color raises a notification but leaves CoordChanged alone.
                base.OnPropertyChanged(StringTable.GetString(667));
            }
        }

        internal bool CoordChanged
        {
            get
            {
                return this.coordChanged;
            }
            set
            {
                this.coordChanged = value;
            }
        }

        internal int Z1
        {
            get
            {
                return this.z1;
            }
            set
            {
                this.z1 = value;
            }
        }

        internal int Z2
        {
            get
            {
                return this.z2;
            }
            set
            {
                this.z2 = value;
            }
        }

        /// <summary>
        /// Restores a saved mark. View type and resize mode are parsed ignoring case, coordinates
        /// as integers and each color channel as a byte, so a channel above 255 or non-numeric text
        /// throws. Fields are set directly, so loading raises no property changes and leaves
        /// CoordChanged false.
        /// </summary>
        public TDB(IDictionary<string, string> attributes) : base(attributes)
        {
            this.ViewType = (IGMprViewType)Enum.Parse(typeof(IGMprViewType), base.UserDataAttributes[StringTable.GetString(678)], true);
            this.ResizeMode = (IGMprLineResizeMode)Enum.Parse(typeof(IGMprLineResizeMode), base.UserDataAttributes[StringTable.GetString(695)], true);
            this.startPoint = new ImGearPoint(int.Parse(base.UserDataAttributes[StringTable.GetString(716)]), int.Parse(base.UserDataAttributes[StringTable.GetString(729)]));
            this.endPoint = new ImGearPoint(int.Parse(base.UserDataAttributes[StringTable.GetString(742)]), int.Parse(base.UserDataAttributes[StringTable.GetString(751)]));
            byte red = byte.Parse(base.UserDataAttributes[StringTable.GetString(760)]);
            byte green = byte.Parse(base.UserDataAttributes[StringTable.GetString(777)]);
            byte blue = byte.Parse(base.UserDataAttributes[StringTable.GetString(798)]);
            this.color = new ImGearRGBQuad((int)red, (int)green, (int)blue);
        }

        /// <summary>
        /// Copies the given coordinates into new ImGearPoint objects and goes through the property
        /// setters, so a new mark starts with CoordChanged true. ViewType starts as Oblique, and
        /// ImGearMprAxialController sets the real type after creation.
        /// </summary>
        public TDB(ImGearPoint start, ImGearPoint end, IImGearRGBQuad lineColor, IGMprLineResizeMode lineResizeMode) : base(null)
        {
            this.StartPoint = new ImGearPoint(start.X, start.Y);
            this.EndPoint = new ImGearPoint(end.X, end.Y);
            this.Color = lineColor;
            this.ResizeMode = lineResizeMode;
            this.ViewType = IGMprViewType.Oblique;
        }

        /// <summary>
        /// Both ends shift by the same offset. A zero offset in both directions raises no
        /// notifications and leaves CoordChanged as it was.
        /// </summary>
        public override void Move(int offsetX, int offsetY)
        {
            this.startPoint.Offset(offsetX, offsetY);
            this.endPoint.Offset(offsetX, offsetY);
            if (offsetX != 0 || offsetY != 0)
            {
                base.OnPropertyChanged(StringTable.GetString(629));
                base.OnPropertyChanged(StringTable.GetString(650));
                this.CoordChanged = true;
            }
        }

        /// <summary>
        /// Writes each value under the same string-table keys the attribute constructor reads.
        /// Values are written with ToString, matching that constructor's Parse calls, so saving and
        /// reloading gives back the same line.
        /// </summary>
        protected override void SavePropertiesToUserData()
        {
            base.UserDataAttributes[StringTable.GetString(678)] = this.ViewType.ToString();
            base.UserDataAttributes[StringTable.GetString(695)] = this.ResizeMode.ToString();
            base.UserDataAttributes[StringTable.GetString(716)] = this.startPoint.X.ToString();
            base.UserDataAttributes[StringTable.GetString(729)] = this.startPoint.Y.ToString();
            base.UserDataAttributes[StringTable.GetString(742)] = this.endPoint.X.ToString();
            base.UserDataAttributes[StringTable.GetString(751)] = this.endPoint.Y.ToString();
            base.UserDataAttributes[StringTable.GetString(760)] = this.color.Red.ToString();
            base.UserDataAttributes[StringTable.GetString(777)] = this.color.Green.ToString();
            base.UserDataAttributes[StringTable.GetString(798)] = this.color.Blue.ToString();
        }
    }
}
