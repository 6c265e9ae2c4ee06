using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;

using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART;
using ImageGear.ART.XML;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>
	/// ImGearARTPoint maintains the location of a simple point within an annotations page scene.
	/// </summary>
    public class ImGearARTPoint : ImGearARTMark, IImGearARTPoint
    {
		#region ~~~ Properties ~~~

        /// <summary>
        /// The field initializer runs before any constructor body, so every constructor starts with
        /// a fresh XML point that the XML constructor then replaces.
        /// </summary>
        private ImGearARTPointXML	m_serializedMark = ArtPageConverter.CreateXmlPointMark();

		#endregion

		#region ~~~ Constructors and Destructors ~~~

        /// <summary>
        /// Takes the loaded object as its backing store with no copy, so later changes to the mark
        /// show up in that object.
        /// </summary>
        internal ImGearARTPoint(ImGearARTPointXML serializedObject)
            : base(ImGearARTMarkType.POINT)
        {
            m_serializedMark = serializedObject;
        }

        internal ImGearARTPoint(MarkData rxpoint)
            : base(ImGearARTMarkType.POINT)
        {
            // Only the top-left corner of the source bounds is kept as the point's location.
            m_serializedMark.Point = ArtPageConverter.XmlPointFromPoint(new ImGearPoint(rxpoint.Bounds.Left, rxpoint.Bounds.Top));
            // Goes through the Color setter, so the Edit access check and change notice apply here
            // too.
            Color = rxpoint.Color;
            m_serializedMark.Width = rxpoint.Width;
            // Any nonzero Blend means full opacity; otherwise Opacity keeps the value
            // CreateXmlPointMark gave it.
            if (rxpoint.Opacity != 0)
                m_serializedMark.Opacity = MarkData.HighlighterOpacity;
        }

		/// <summary>
		/// ImGearARTPoint constructor.
		/// </summary>
		/// <param name="point">Provides the location</param>
		/// <param name="color">Provides the color.</param>
		public ImGearARTPoint(IImGearPoint point, IImGearRGBQuad color)
			: base(ImGearARTMarkType.POINT) 
		{
			m_serializedMark.Point = ArtPageConverter.XmlPointFromPoint(point);
			m_serializedMark.Color = ArtPageConverter.XmlRgbFromQuad(color);
			// Width defaults to 1, and Opacity stays as CreateXmlPointMark gave it.
			m_serializedMark.Width = 1;
		}

		/// <param name="point">Provides the location</param>
		/// <param name="color">Provides the color.</param>
		public ImGearARTPoint(IImGearPoint point, IImGearRGBQuad color, int width, int opacity)
			: base(ImGearARTMarkType.POINT)
		{
			m_serializedMark.Point = ArtPageConverter.XmlPointFromPoint(point);
			m_serializedMark.Color = ArtPageConverter.XmlRgbFromQuad(color);
			m_serializedMark.Width = width;
			m_serializedMark.Opacity = opacity;
		}
		#endregion

		#region ~~~ Selection element access ~~~

		/// <summary>
		/// Returns the selection type.
		/// </summary>
		/// <value>ImGearARTSelectionType.PointList.</value>
		public override ImGearARTSelectionType SelectionType
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTSelectionType.PointList; 
			}
		}

		/// <summary>
		/// Returns the selection points.
		/// </summary>
		/// <value>
		/// A List&lt;ImGearPoint&gt;. X = Width. Y = Height.
		/// </value>
		public override ReadOnlyCollection<ImGearPoint> SelectionPoints
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				List<ImGearPoint> list = new List<ImGearPoint>();
				// A point always yields exactly one selection point.
				list.Add(new ImGearPoint(X, Y));
				ReadOnlyCollection<ImGearPoint> result = new ReadOnlyCollection<ImGearPoint>(list);
				return result; 
			}
		}

		#endregion


		#region ~~~ Properties ~~~

		/// <summary>
		/// Gets or sets the X coordinate of the point.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		public int X
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_serializedMark.Point.X;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (m_serializedMark.Point.X != value)
				{
					// The old value is read before the write so the change notice carries both
					// values; the notice is raised only on a real change.
					int oldValue = X;
					m_serializedMark.Point.X = value;
					OnPropertyChanged(StringTable.GetString(611), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Y coordinate of the point.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		public int Y
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_serializedMark.Point.Y;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (m_serializedMark.Point.Y != value)
				{
					int oldValue = Y; 
					m_serializedMark.Point.Y = value;
					OnPropertyChanged(StringTable.GetString(614), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the visibility flag for the mark.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		/// <seealso cref="Locked">A visibility attribute that is part of the mark.</seealso>
		public override bool Visible
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_serializedMark.Mark.Visible;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_serializedMark.Mark.Visible != value)
				{
					bool oldValue = Visible;
					m_serializedMark.Mark.Visible = value;
					OnPropertyChanged(StringTable.GetString(114), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets the mark type
		/// </summary>
		/// <remarks>
		/// Read-only property.
		/// </remarks>
		public override ImGearARTMarkType Type
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTMarkType)m_serializedMark.Mark.Type;
			}
		}

		/// <summary>
		/// Gets the boundaries for the mark.
		/// </summary>
		/// <remarks>
		/// Read-only property.
		/// </remarks>
		public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				// The bounds are always one pixel, however wide the drawn point is.
				return new ImGearRectangle(X, Y, 1, 1);
			}
		}

		/// <summary>
		/// Gets or sets the default color used when rendering this mark.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		public IImGearRGBQuad Color
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml(m_serializedMark.Color);
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				ImGearARTXMLrgb serialzedColor = ArtPageConverter.XmlRgbFromQuad(value);
				// Comparison uses the XML rgb type's own equality, which may be by reference, so a
				// notice can fire even when the colour is the same.
				if (m_serializedMark.Color != serialzedColor)
				{
					IImGearRGBQuad oldValue = Color;
					m_serializedMark.Color = serialzedColor;
					OnPropertyChanged(StringTable.GetString(186), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the point.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		public int Width
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_serializedMark.Width;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_serializedMark.Width != value)
				{
					int oldValue = Width;
					m_serializedMark.Width = value;
					OnPropertyChanged(StringTable.GetString(197), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the point.
		/// </summary>
		/// <remarks>
		/// Read/write property.
		/// </remarks>
		public int Opacity
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_serializedMark.Opacity;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_serializedMark.Opacity != value)
				{
					int oldValue = Opacity;
					m_serializedMark.Opacity = value;
					OnPropertyChanged(StringTable.GetString(219), oldValue, value);
				}
			}
		}

		#endregion

		#region ~~~ Conversions ~~~

		internal override void SaveData(MarkData rxpoint)
		{
			rxpoint.Bounds = Bounds;
			// A null colour leaves the target's colour unchanged.
			if (Color != null)
				rxpoint.Color = new ImGearRGBQuad(Color);
			rxpoint.Width = Width;
			// Any opacity below 255 is saved as Blend 1, and on load a nonzero Blend gives full
			// opacity, so partial opacity does not survive the round trip.
			if (Opacity < 255)
				rxpoint.Opacity = 1;
		}

		internal ImGearARTPointXML GetXmlPoint()
		{
			return m_serializedMark;
		}

		internal override object GetStorageValue()
		{
			return this.GetXmlPoint();
		}

		#endregion

		#region ~~~ Paint methods ~~~

		internal override void Draw(ViewState view, Graphics renderingSurface)
		{
			ImGearPoint imageLocation = new ImGearPoint(X, Y);
			Point windowLocation = view.Owner.ToScreenPoint(imageLocation);
			float width = view.Owner.ToPixelLength(Width);
			if (Color != null)
			{
				// The stored opacity is passed to the view so the outline colour reflects it.
				System.Drawing.Color outlineColor = view.ResolveColor(this.m_serializedMark.Opacity, (int)Color.Red, (int)Color.Green, (int)Color.Blue);
				Pen outlinePen = new Pen(outlineColor, width);
				// The circle is drawn from the point's window location as its top-left corner, not
				// centred on it.
				renderingSurface.DrawEllipse(outlinePen, windowLocation.X, windowLocation.Y, width, width);
			}
		}

		#endregion

		internal override void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
		{
			if (visitor != null)
				visitor.Visit(this, markBase, converter);
		}


		internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint imagePt, MarkBase markBase, UnitConverter converter, bool fallOut)
		{
			// With no page defaults set, every hit test reports OUTSIDE.
			if (ImGearARTPage.Defaults != null)
				return ImGearARTPage.Defaults.HitTest(this, imagePt, markBase, converter, fallOut);
			else
				return ImGearARTMarkHitTest.OUTSIDE;
		}

		internal override void InitializeType(ImGearARTMarkType markType)
		{
			this.m_serializedMark.Mark.Type = (int)markType;
		}

		#region ~~~ Mark public properties and methods ~~~

		/// <summary>
		/// Moves the mark the amount specified by the offsets.
		/// </summary>
		/// <param name="offsetX">The X axis amount. May be positive or negative.</param>
		/// <param name="offsetY">The Y axis amount. May be positive or negative.</param>
		/// <remarks>
		/// Methods that alter the mark's characteristic, often require you to call 
		/// <see cref="ImGearARTPage.InvalidateMark"/> in order to redraw the mark in its new form.
		/// </remarks> 
		/// <seealso cref="ImGearARTPage.InvalidateMark"/>
		/// <seealso cref="ImGearARTPage.InvalidateRect(ImGearRectangle, int)"/>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImGearARTAccessRights.Move);
			// CanUndo runs before both coordinate writes and CanRedo after them, so the X and Y
			// changes are taken as one history step.
			CanUndo();
			X += offsetX;
			Y = Y + offsetY;
			CanRedo();
			OnMarkMoved(offsetX, offsetY);
		}


		/// <summary>
		/// Rotates the mark's bounding rectangle around a specific point.
		/// </summary>
		/// <param name="center">An ImGearPoint that represents the center of rotation.</param>
		/// <param name="rotationAngle">An enumerator that specifies the angle of rotation in degrees.</param>
		/// <remarks>
		/// Methods that alter the mark's characteristic, often require you to call 
		/// <see cref="ImGearARTPage.InvalidateMark"/> in order to redraw the mark in its new form.
		/// </remarks> 
		/// <seealso cref="ImGearARTPage.InvalidateMark"/>
		/// <seealso cref="ImGearARTPage.InvalidateRect(ImGearRectangle, int)"/>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			// Rotate and Flip skip their own access check and rely on the X and Y setters to check
			// Move rights.
			ImGearPoint me = new ImGearPoint(X, Y);
			me = ImGearARTMark.RotatePoint(center, me, rotationAngle);
			CanUndo();
			X = me.X;
			Y = me.Y;
			CanRedo();
			OnMarkRotated(center, rotationAngle);
		}


		/// <summary>
		/// Flips the mark both horizontally and vertically, or rearranges it, relative to some center of flipping.
		/// </summary>
		/// <param name="center">An ImGearPoint that represents the center of flipping.</param>
		/// <param name="flipMode">An ImGearFlipModes that specifies whether the mark's points are rearranged.</param>
		/// <remarks>
		/// Methods that alter the mark's characteristic, often require you to call 
		/// <see cref="ImGearARTPage.InvalidateMark"/> in order to redraw the mark in its new form.
		/// </remarks> 
		/// <seealso cref="ImGearARTPage.InvalidateMark"/>
		/// <seealso cref="ImGearARTPage.InvalidateRect(ImGearRectangle, int)"/>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			ImGearPoint me = new ImGearPoint(X, Y);
			me = ImGearARTMark.FlipPoint(center, me, flipMode);
			CanUndo();
			X = me.X;
			Y = me.Y;
			CanRedo();
			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// Scales the mark call, forwarding the method call to the mark child, including editor handles.
		/// </summary>
		/// <param name="scaleX">A double specifying the x scaling factor.</param>
		/// <param name="scaleY">A double specifying the y scaling factor.</param>
		/// <remarks>
		/// Methods that alter the mark's characteristic, often require you to call 
		/// <see cref="ImGearARTPage.InvalidateMark"/> in order to redraw the mark in its new form.
		/// </remarks> 
		/// <seealso cref="ImGearARTPage.InvalidateMark"/>
		/// <seealso cref="ImGearARTPage.InvalidateRect(ImGearRectangle, int)"/>
		public override void Scale(double scaleX, double scaleY)
		{
			// Grouping is ended only if this call began it, so an outer group already open is left
			// for its owner to close.
			bool groupingStarted = TryBeginGroupingHistory();
			ImGearPoint me = new ImGearPoint(X, Y);
			me = ImGearARTMark.ScalePoint(me, scaleX, scaleY);
			X = me.X;
			Y = me.Y;
			// The width is rounded up, so scaling never shrinks a width of 1 to 0.
			Width = ImGearARTMark.ScaleSizeCeiling(m_serializedMark.Width, scaleX, scaleY);
			if (groupingStarted)
				TryEndGroupingHistory();
			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>
		/// Returns the area required to fully render a mark. 
		/// </summary>
		/// <param name="pageDisplay">Provides the page to which this mark belongs</param>
		/// <returns>Bounding area that can hold the rendered mark.</returns>
		/// <remarks>
		/// This function allows complex marks, such as text marks, to indicate an area where the rendered results may extend beyond the mark's bounds.
		/// </remarks>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			AnnotationGeometry compute = new AnnotationGeometry(pageDisplay);
			if (Color != null)
			{
				int width = compute.ScaleToPageResolution(Width);
				// Margin on each side; for example, width 5 gives 5/2+1 = 3, so the area runs from
				// X-3 to X+5+1+3 = X+9.
				int what = (width / 2) + 1;
				compute.AddPoint(new ImGearPoint(X - what, Y - what));
				compute.AddPoint(new ImGearPoint(X + width + 1 + what, Y + width + 1 + what));
			}
			// Adds room for the selection outline and its handles even when no colour is set.
			compute.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);
			return compute.GetBounds();
		}

		#endregion

		#region ~~~ Load and Save overrides ~~~

		// This method copies called from the page to serialize out this Mark.  It copies 
		//	all of the mark properties to the serializable struct.
		internal override void Refresh()
		{
			if (m_serializedMark != null)
			{
				if (m_serializedMark.Mark != null)
				{
					// The user data is serialized before the attributes are saved, so both reach
					// the XML mark together.
					m_serializedMark.Mark.UserData = SerializeUserData();
					SaveAttributes(m_serializedMark.Mark);
				}
			}
		}

	    // This method copies called from the page to unserialize in this Mark.  It copies 
	    //	all of the serialized struct into the Annotations Mark.
		internal override void Attach(LoadEventsHolder loadSettings)
		{
			// The cached user data is cleared first so no value from an earlier load is left
			// behind.
			userDataValue = null;

			if (m_serializedMark != null)
			{
				// User data is read only when present and not empty; the saved attributes are
				// loaded either way, as Refresh saves them either way.
				if (m_serializedMark.Mark != null && m_serializedMark.Mark.UserData != null && m_serializedMark.Mark.UserData.Length > 0)
				{
					SetUserDataText(m_serializedMark.Mark.UserData);
				}
				if (m_serializedMark.Mark != null)
					LoadAttributes(m_serializedMark.Mark);
			}
		}

		#endregion
    }
}
