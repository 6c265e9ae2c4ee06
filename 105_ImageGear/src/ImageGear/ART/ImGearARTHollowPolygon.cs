using System;
using System.Collections.ObjectModel;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;
using AnnotationConversion;
namespace ImageGear.ART
{
	/// <summary>
	/// <para>
	/// The <see cref="ImGearARTHollowPolygon"/> class outlines an area of an image,
	/// using lines between points. The area is not filled in.
	/// </para>
	/// <para>
	/// <img src="ImageGear.ART.NET.ImGearARTHollowPolygon.bmp"/>
	/// </para>
	/// </summary>
	public class ImGearARTHollowPolygon : ImGearARTMark
	{
		/// <summary>
		/// <para>Occurs whenever a <see cref="ImageGear.Core.ImGearPoint"/> 
		/// in the <see cref="ImGearARTHollowPolygon"/> is added  which allows 
		/// the user to manipulate the setting of the point.</para>
		/// </summary>
		public event ImGearARTMarkPointEventHandler PointAdded;

		/// <summary>
		/// <para>OnPointAdded routing for PointAdded event</para>
		/// </summary>
		protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
		{
			if (PointAdded != null)
				PointAdded(this, e);
		}

		/// <summary>
		/// <para>Occurs whenever a <see cref="ImageGear.Core.ImGearPoint"/> 
		/// in the <see cref="ImGearARTHollowPolygon"/> is changed which allows 
		/// the user to manipulate the setting of the point.</para>
		/// </summary>
		public event ImGearARTMarkPointEventHandler PointChanged;

		/// <summary>
		/// <para>OnPointChanged routing for PointChanged event</para>
		/// </summary>
		protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
		{
			if (PointChanged != null)
				PointChanged(this, e);
		}

		/// <summary>
		/// <para>Occurs whenever <see cref="ImageGear.Core.ImGearPoint"/>  
		/// are removed from the <see cref="ImGearARTHollowPolygon"/> 
		/// which allows the user to manipulate the removal of the Points.</para>
		/// </summary>
		public event ImGearARTMarkEventHandler PointsRemoved;

		/// <summary>
		/// <para>OnPointsRemoved routing for PointsRemoved event</para>
		/// </summary>
		protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
		{
			if (PointsRemoved != null)
				PointsRemoved(this, e);
		}

		/// <summary>
		/// All state lives in this wrapped polygon; this class adds access checks and events on top
		/// of it.
		/// </summary>
		internal ImGearARTPolygon polygon;

		internal ImGearARTHollowPolygon(MarkData markData)
		{
#pragma warning disable 0612
			polygon = new ImGearARTPolygon(markData);
#pragma warning restore 0612
		}

		/// <summary>
		/// <para>Constructs a <see cref="ImGearARTHollowPolygon"/> based on the points and 
		/// border color specified.</para>
		/// </summary>
		/// <param name="points">Specifies the <see cref="ImageGear.Core.ImGearPoint"/>  
		/// which make up the <see cref="ImGearARTHollowPolygon"/>.</param>
		/// <param name="borderColor">The <see cref="IImGearRGBQuad"/> of the border of the 
		/// <see cref="ImGearARTHollowPolygon"/>.</param>
		public ImGearARTHollowPolygon(ImGearPoint[] points, IImGearRGBQuad borderColor)
		{
#pragma warning disable 0612
			// The border is solid and 1 pixel wide by default.
			polygon = new ImGearARTPolygon(points, borderColor , ImGearARTPenStyle.SOLID , (int)1 );
#pragma warning restore 0612
		}

		/// <summary>
		/// <para>Constructs a <see cref="ImGearARTHollowPolygon"/> based on the points, border and 
		/// highlighting specified.</para>
		/// </summary>
		/// <param name="points">Specifies the <see cref="ImageGear.Core.ImGearPoint"/>  
		/// which make up the <see cref="ImGearARTHollowPolygon"/>.</param>
		/// <param name="borderColor">The <see cref="IImGearRGBQuad"/> of the border 
		/// of the <see cref="ImGearARTHollowPolygon"/>.</param>
		/// <param name="borderWidth">The width of the border of the
		/// <see cref="ImGearARTHollowPolygon"/>.</param>
		/// <param name="isHighlighted">Whether this <see cref="ImGearARTHollowPolygon"/> 
		/// is highlighted.</param>
		public ImGearARTHollowPolygon(ImGearPoint[] points, ImGearRGBQuad borderColor, int borderWidth, bool isHighlighted)
		{
#pragma warning disable 0612
			polygon =  new ImGearARTPolygon(points, borderColor, ImGearARTPenStyle.SOLID, borderWidth);
#pragma warning restore 0612
			// In legacy mode, highlighting is shown through IsHighlighter and opacity stays 255;
			// otherwise highlighting means the reduced highlighter opacity.
			polygon.Opacity = isHighlighted ?
				(IsLegacyAppearanceModeEnabled
				? 255
				: MarkData.HighlighterOpacity)
				: 255;

			if (IsLegacyAppearanceModeEnabled)
			{
#pragma warning disable 0612
				polygon.IsHighlighter = isHighlighted;
#pragma warning restore 0612
			}
		}
		#region Points

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.SelectionType"/>.</para>
		/// </summary>
		public override ImGearARTSelectionType SelectionType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.SelectionType;
			}
		}

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.SelectionPoints"/>.</para>
		/// </summary>
		public override ReadOnlyCollection<ImGearPoint> SelectionPoints
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return polygon.SelectionPoints;
			}
		}

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.UserData"/>.</para>
		/// </summary>
		public override object UserData
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return polygon.UserData;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                // Compares by reference, so setting an equal but distinct object still raises the
                // change event.
                if (polygon.UserData != value)
				{
                    object old = this.UserData;
                    polygon.UserData = value;
					OnPropertyChanged( StringTable.GetString(1), old, value );
				}
			}
		}
        /// <summary>
        /// <para>
        /// Gets or sets the Visibility of the <see cref="ImGearARTHollowPolygon"/>.
        /// </para>
        /// </summary>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (this.polygon.Visible != value)
                {
                    bool old = this.polygon.Visible;

                    this.polygon.Visible = value;

                    OnPropertyChanged(StringTable.GetString(114), old, value);
                }
            }
        }
        /// <summary>
        /// <para>For more details, see 
        /// <see cref="ImGearARTMark.Type"/>.</para>
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTMarkType.HOLLOW_POLYGON;
            }
        }

        /// <summary>
        /// <para>For more details, see 
        /// <see cref="ImGearARTMark.Bounds"/>.</para>
        /// </summary>
        public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.Bounds;
			}
		}

		/// <summary>
		/// Returns a <see cref="ImageGear.Core.ImGearPoint"/> specified by index.
		/// </summary>
		/// <param name="index">The index into the points array.</param>
		/// <returns>An <see cref="ImageGear.Core.ImGearPoint"/>" object specified by index.</returns>
		public ImGearPoint GetPoint(int index)
		{
			CheckAccess(ImGearARTAccessRights.View);

            return this.polygon.GetPoint(index);
		}

		/// <summary>
		/// Sets a <see cref="ImageGear.Core.ImGearPoint"/> specified by index.
		/// </summary>
		/// <param name="index">The index into the points array.</param>
		/// <param name="point">The <see cref="ImageGear.Core.ImGearPoint"/>.</param>
		public void SetPoint(int index, ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Resize);

            // The old point is read before the write so the PointChanged event carries both
            // values. An out-of-range index fails inside the polygon before any event is raised.
            ImGearPoint oldValue = this.polygon.GetPoint(index);
            this.polygon.SetPoint(index, point);

            OnPointChanged(new PointChangedArgs(index, oldValue, point, this));
		}


		/// <summary>
		/// <para>Gets an array of <see cref="ImGearPoint"/> which describe all the points
		/// which make up this <see cref="ImGearARTHollowPolygon"/>.</para>
		/// <para>The points are in the coordinates of the
		/// <see cref="ImGearARTMark"/>s <see cref="Bounds"/>.</para>
		/// </summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTHollowPolygon.SelectionPoints property instead.")]
		public ImGearPoint[] Points
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.Points;
			}
		}

        /// <summary>
        /// <para>Adds a <see cref="ImageGear.Core.ImGearPoint"/> to the 
        /// <see cref="ImGearARTHollowPolygon"/>.</para>
        /// </summary>
        /// <param name="point">The <see cref="ImageGear.Core.ImGearPoint"/> to add.</param>
        public void AddPoint(ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Edit);
            this.polygon.AddPoint(point);

            OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
        }

		/// <summary>
		/// Removes  <see cref="ImageGear.Core.ImGearPoint"/>  
		/// from the <see cref="ImGearARTHollowPolygon"/>.
		/// </summary>
		/// <param name="index">The index into the points array.</param>
		/// <param name="count">The number of Points to remove.</param>
		public void RemovePoints(int index, int count)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // The removed points are copied before removal, because afterwards the indices refer
            // to other points. A count of 0 still raises the event with an empty array.
            ImGearPoint[] pointsRemoved = new ImGearPoint[count];
            for (int i = 0; i < count; i++)
                pointsRemoved[i] = this.polygon.GetPoint(i + index);

            this.polygon.RemovePoints(index, count);
            OnPointsRemoved(new PointsRemovedArgs(index, pointsRemoved, this));
        }

		/// <summary>
		/// <para>Gets or sets the number of points which make this 
		/// <see cref="ImGearARTHollowPolygon"/> will contain.</para>
		/// </summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTHollowPolygon.SelectionPoints.Count property instead.")]
		public int NumberOfPoints
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.polygon.NumberOfPoints;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                this.polygon.NumberOfPoints = value;
            }
		}

		/// <summary>
		/// <para>Gets or sets the border color of this <see cref="ImGearARTHollowPolygon"/>.</para>
		/// </summary>
		public IImGearRGBQuad BorderColor
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.Border.Color;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                if (this.polygon.Border.Color != value)
				{
                    IImGearRGBQuad old = this.polygon.Border.Color;

                    this.polygon.Border.Color = value;

					OnPropertyChanged( StringTable.GetString(1954), old, value );
				}
			}
		}

		/// <summary>
		/// <para>Gets or sets the border width of this 
		/// <see cref="ImGearARTHollowPolygon"/>.</para>
		/// </summary>
		public int BorderWidth
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
                return this.polygon.Border.Width;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                if (this.polygon.Border.Width != value)
				{
                    int old = this.polygon.Border.Width;

                    polygon.Border.Width = value;

					OnPropertyChanged( StringTable.GetString(1977), old, value );
				}
			}
		}

		/// <summary>
		/// <para>Defines whether this <see cref="ImGearARTHollowPolygon"/> is highlighted.</para>
		/// </summary>
		public bool Highlight
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				// Outside legacy mode there is no separate flag: any opacity below 255 counts as
				// highlighted.
				return
					IsLegacyAppearanceModeEnabled
						? polygon.IsHighlighter
						: polygon.Opacity < 255;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (!IsLegacyAppearanceModeEnabled)
				{
					// Sets opacity to either the highlighter value or 255, so any custom opacity
					// is replaced.
					int newOpacity =
						value
							? MarkData.HighlighterOpacity
							: 255;
					if (polygon.Opacity != newOpacity)
					{
						bool old = polygon.Opacity < 255;

						polygon.Opacity = newOpacity;

						OnPropertyChanged(StringTable.GetString(1436), old, value);
					}
					return;
				}

				if (polygon.IsHighlighter != value)
				{
					bool old = polygon.IsHighlighter;

					polygon.IsHighlighter = value;

					OnPropertyChanged(StringTable.GetString(1436), old, value);
				}
			}
		}
		#endregion

		internal override void SaveData(MarkData legacyMark)
		{
			this.polygon.SaveData(legacyMark);
		}

		internal override object GetStorageValue()
		{
			return this.polygon.GetStorageValue();
		}

		internal override void Draw(ViewState args, System.Drawing.Graphics graphics)
		{
			// The join style is reset on every draw, so a mode change takes effect at the next
			// paint.
			if (IsLegacyAppearanceModeEnabled)
			{
				polygon.JoinStyle = ImGearARTJoinStyle.Round;
			}
			else
			{
				polygon.JoinStyle = ImGearARTJoinStyle.Miter;
			}
			this.polygon.Draw(args, graphics);
		}

		/// <summary>
		/// Left empty because Type is fixed at HOLLOW_POLYGON.
		/// </summary>
		internal override void InitializeType(ImGearARTMarkType type)
		{
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Move"/>.
		/// </para>
		/// </summary>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImGearARTAccessRights.Move);
			this.polygon.Move(offsetX, offsetY);
			// Raises a general property change as well as the move event, unlike the hot spot,
			// which does not.
			OnPropertyChanged(StringTable.GetString(1455));
			OnMarkMoved(offsetX, offsetY);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Rotate"/>.
		/// </para>
		/// </summary>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			this.polygon.Rotate(center, rotationAngle);
			OnMarkRotated(center, rotationAngle);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Flip"/>.
		/// </para>
		/// </summary>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			this.polygon.Flip(center, flipMode);
			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Scale"/>.
		/// </para>
		/// </summary>
		public override void Scale(double scaleX, double scaleY)
		{
			bool bUndo = TryBeginGroupingHistory();
			// Each SetPoint raises PointChanged; the grouping keeps all point changes in one undo
			// step.
			for (int i = 0; i < polygon.SelectionPoints.Count; i++)
			{
				SetPoint(i, ScalePoint(polygon.GetPoint(i), scaleX, scaleY));
			}
			if (polygon.Border != null)
			{
				// Rounds up so a scaled-down border keeps a nonzero width.
				BorderWidth = ScaleSizeCeiling(polygon.Border.Width, scaleX, scaleY);
			}

			if (bUndo)
				TryEndGroupingHistory();
			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>
		/// Gets the minimum rectangle that encompasses this mark when rendered. This rectangle is useful
		/// for canceling parts of the display behind this mark when the mark is moved or changed.
		/// </summary>
		/// <param name="pageDisplay">The display that would be used to perform the rendering.</param>
		/// <returns>The bounding rectangle of the rendered mark.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			return polygon.GetRenderBounds(pageDisplay);
		}

		internal override void Refresh()
		{
            polygon.Refresh();
		}

		internal override void Attach(LoadEventsHolder holder)
		{
            polygon.Attach(holder);
		}
	}
}
