/*
 * Computes the area, perimeter and length of one annotation mark and converts them from pixels
 * into a chosen measurement unit through the image resolution, keeping those values observable.
 * The Unit and Resolution setters rebuild four reduced per-axis fractions that every conversion
 * helper multiplies by, then signal that all statistics changed. Area, Perimeter and Length
 * dispatch on the mark type to geometry helpers: bounds products, an ellipse formula, the shoelace
 * sum, segment sums and a sampled cardinal spline. Init subscribes to the mark's property and
 * point events. The handlers then compare the stored bounds size and a cached protractor length to
 * decide which PropertyChanged names to raise.
 */
using System;
using ImageGear.Core;
using System.ComponentModel;

namespace ImageGear.ART
{
	/// <summary>
	/// Statistics are computed on demand from the mark's current geometry; only the bounds size and
	/// the protractor length are kept, and only to detect changes.
	/// </summary>
	public class ImGearARTMarkStatistics : INotifyPropertyChanged
	{
		#region FIELDS

		/// <summary>
		/// The Resolution setter copies values into this instance instead of keeping the caller's
		/// object.
		/// </summary>
		private ImGearResolution _resolution = new ImGearResolution();
		/// <summary>
		/// The unit's AspectNumerator and AspectDenominator feed ConvertMeasurementUnits together
		/// with the resolution.
		/// </summary>
		private ImGearARTMeasurementUnit _unit;

		// fraction
		// convertions in pixels
		private UInt64 _aspectNumX;
		/// <summary>
		/// Per-axis Num/Denom fractions that turn a pixel distance into the current unit, reduced
		/// by their GCD; all four are 1 for Pixel, and X and Y are scaled separately so differing
		/// horizontal and vertical resolutions are respected.
		/// </summary>
		private UInt64 _aspectDenomY;
		private UInt64 _aspectDenomX;
		private UInt64 _aspectNumY;

		/// <summary>
		/// Bounds seen at the last size check; ContainsBoundsChanged compares only Width and Height
		/// against it and replaces it when they differ.
		/// </summary>
		private IImGearRectangle _oldBounds;
		/// <summary>
		/// Last known protractor length, used so a Length event can be raised when arm lengths
		/// change while the bounds size stays the same; stays 0 for other types.
		/// </summary>
		private double _length;

		private ImGearARTMark _mark;
		/// <summary>
		/// Backing delegate for the explicit PropertyChanged accessors, read by
		/// RaisePropertyChanged.
		/// </summary>
		private PropertyChangedEventHandler PropertyChanged_Handler;

		#endregion FIELDS


		#region CONSTRUCTORS

		// initializes the new object for the given mark using pixel units
		public ImGearARTMarkStatistics(ImGearARTMark mark)
		{
			// Unit is set before Init so the aspect fractions are already 1/1 when Init computes a
			// protractor Length; with them still 0 the divisions would give NaN.
			_mark = mark;
			Unit = ImGearARTMeasurementUnit.Pixel;
			Init();
		}

		#endregion


		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChanged_Handler = (PropertyChangedEventHandler)System.Delegate.Combine(PropertyChanged_Handler, value);
			}
			remove
			{
				PropertyChanged_Handler = (PropertyChangedEventHandler)System.Delegate.Remove(PropertyChanged_Handler, value);
			}
		}

		private void RaisePropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means a handler removed between the null check and
			// the call cannot leave a null to invoke.
			PropertyChangedEventHandler handler = PropertyChanged_Handler;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion INotifyPropertyChanged


		#region PUBLIC PROPERTIES

		/// <summary>
		/// Setting a unit recomputes the aspect fractions before notifying, so a listener that
		/// reads a statistic in its handler already gets the new unit.
		/// </summary>
		public ImGearARTMeasurementUnit Unit
		{
			set
			{
				_unit = value;
				ConvertMeasurementUnits();
				RaisePropertyChanged(string.Empty); // to recalculate all
			}
			get
			{
				return _unit;
			}
		}

		public IImGearResolution Resolution
		{
			set
			{
				// Each value is copied first and then normalized; only when both numerators are 0
				// is the resolution replaced by 300/1 per inch on both axes.
				_resolution.Units = value.Units;
				_resolution.XNumerator = value.XNumerator;
				_resolution.XDenominator = value.XDenominator;
				_resolution.YNumerator = value.YNumerator;
				_resolution.YDenominator = value.YDenominator;

				// override invalid data
				if (_resolution.XNumerator == 0)
				{
					if (_resolution.YNumerator == 0)
					{
						_resolution.XNumerator = 300;
						_resolution.YNumerator = 300;
						_resolution.XDenominator = _resolution.YDenominator = 1;
						_resolution.Units = ImGearResolutionUnits.INCHES;
					}
				}

				// A centimeter resolution is replaced by an inch resolution that keeps only the
				// X:Y ratio, with Y fixed at 300 and X scaled by the ratio over a 1,000,000
				// denominator; X 100/1 and Y 50/1 per cm give XNumerator 600,000,000 over
				// 1,000,000, that is 600, against Y 300.
				if (_resolution.Units == ImGearResolutionUnits.CENTIMETERS)
				{
					_resolution.XNumerator = (int)(300 * 1000 * 1000 * (_resolution.XNumerator / (double)_resolution.XDenominator) / (_resolution.YNumerator / (double)_resolution.YDenominator));
					_resolution.XDenominator = 1000 * 1000;
					_resolution.YNumerator = 300 * 1000 * 1000;
					_resolution.YDenominator = 1000 * 1000;
					_resolution.Units = ImGearResolutionUnits.INCHES;
				}

				_resolution.ConvertUnits(ImGearResolutionUnits.NO_ABS);

				// The fractions are rebuilt only after the resolution is final, and before
				// notifying, so listeners read values in the new resolution.
				ConvertMeasurementUnits();
				RaisePropertyChanged(string.Empty); // to recalculate all
			}
			get
			{
				return _resolution as IImGearResolution;	
			}
		}

		/// <summary>
		/// Gets the rectangle area of the mark in specified units
		/// </summary>
		public virtual double BoundsArea
		{
			get
			{
				double val = 0;
				// Width times Height is in square pixels, so _ConvertArea scales it by both the X
				// and the Y fraction.
				val = _ConvertArea(Mark.Bounds.Width * Mark.Bounds.Height);
				return val;
			}
		}

		/// <summary>
		/// Gets the rectangle perimeter of the mark in specified units
		/// </summary>
		public virtual double BoundsPerimeter
		{
			get
			{
				double val = 0;
				// Each side is scaled on its own axis before summing; a 30 by 20 pixel box in
				// Pixel units gives 2 * (30 + 20) = 100.
				val += this._ConvertLengthX(Mark.Bounds.Width);
				val += this._ConvertLengthY(Mark.Bounds.Height);
				return 2 * val;
			}
		}

		/// <summary>
		/// Gets the area of the mark in specified units
		/// </summary>
		public virtual double Area
		{
			get
			{
				// Ellipses use width and height, polygon types the shoelace area of their points,
				// polylines and freehand lines only when closed, box-like types the bounds area,
				// and lines, arrows, rulers, protractors, points, curves and other unlisted types
				// report 0.
				switch(Mark.Type)
				{
					case ImGearARTMarkType.ELLIPSE:
						return this._ConvertArea(((Mark as ImGearARTEllipse).Width), ((Mark as ImGearARTEllipse).Height));
					case ImGearARTMarkType.FILLED_ELLIPSE:
						return this._ConvertArea(((Mark as ImGearARTFilledEllipse).Width), ((Mark as ImGearARTFilledEllipse).Height));
					case ImGearARTMarkType.HOLLOW_ELLIPSE:
						return this._ConvertArea(((Mark as ImGearARTHollowEllipse).Width), ((Mark as ImGearARTHollowEllipse).Height));
					case ImGearARTMarkType.POLYGON:
						return this._ConvertArea(((Mark as ImGearARTPolygon).Points));
					case ImGearARTMarkType.FILLED_POLYGON:
						return this._ConvertArea(((Mark as ImGearARTFilledPolygon).Points));
					case ImGearARTMarkType.HOLLOW_POLYGON:
						return this._ConvertArea(((Mark as ImGearARTHollowPolygon).Points));
					case ImGearARTMarkType.POLYLINE:
						// An open polyline encloses nothing, so its area is 0; when closed, the
						// last-to-first edge is part of the shoelace sum.
						if ((Mark as ImGearARTPolyline).IsClosed)
							return this._ConvertArea(((Mark as ImGearARTPolyline).Points));
						else
							return 0;
					case ImGearARTMarkType.FREEHAND_LINE:
						if ((Mark as ImGearARTFreeLine).IsClosed)
							return this._ConvertArea(((Mark as ImGearARTFreeLine).Points));
						else
							return 0;
					case ImGearARTMarkType.IMAGE_EMBEDDED:
					case ImGearARTMarkType.IMAGE_REFERENCE:
					case ImGearARTMarkType.HOLLOW_RECTANGLE:
					case ImGearARTMarkType.FILLED_RECTANGLE:
					case ImGearARTMarkType.TYPED_TEXT:
					case ImGearARTMarkType.TEXT_FROM_FILE:
					case ImGearARTMarkType.TEXT_STAMP:
					case ImGearARTMarkType.ATTACH_A_NOTE:
					case ImGearARTMarkType.AUDIO:
					case ImGearARTMarkType.HOTSPOT:
					case ImGearARTMarkType.REDACTION:
					case ImGearARTMarkType.ENCRYPTION:
					case ImGearARTMarkType.BUTTON:
					case ImGearARTMarkType.PIN_UP_TEXT:
					case ImGearARTMarkType.HIGHLIGHTER:
					case ImGearARTMarkType.RICH_TEXT:
					case ImGearARTMarkType.CALLOUT:
					case ImGearARTMarkType.RECTANGLE:
					case ImGearARTMarkType.TEXT:
					case ImGearARTMarkType.IMAGE:
					case ImGearARTMarkType.POPUPTEXT:
						return BoundsArea;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Gets the perimeter of the mark in specified units
		/// </summary>
		public virtual double Perimeter
		{
			get
			{
				// Line-like types return 0 here and report their extent through Length; a closed
				// polyline counts its closing segment, an open one returns 0.
				switch(Mark.Type)
				{
					case ImGearARTMarkType.ELLIPSE:
						return this._ConvertEllipsePerimeter(((Mark as ImGearARTEllipse).Width), ((Mark as ImGearARTEllipse).Height));
					case ImGearARTMarkType.FILLED_ELLIPSE:
						return this._ConvertEllipsePerimeter(((Mark as ImGearARTFilledEllipse).Width), ((Mark as ImGearARTFilledEllipse).Height));
					case ImGearARTMarkType.HOLLOW_ELLIPSE:
						return this._ConvertEllipsePerimeter(((Mark as ImGearARTHollowEllipse).Width), ((Mark as ImGearARTHollowEllipse).Height));
					case ImGearARTMarkType.POLYGON:
						return this._ConvertPerimeter(((Mark as ImGearARTPolygon).Points), true);
					case ImGearARTMarkType.FILLED_POLYGON:
						return this._ConvertPerimeter(((Mark as ImGearARTFilledPolygon).Points), true);
					case ImGearARTMarkType.HOLLOW_POLYGON:
						return this._ConvertPerimeter(((Mark as ImGearARTHollowPolygon).Points), true);
					case ImGearARTMarkType.POLYLINE:
						if ((Mark as ImGearARTPolyline).IsClosed)
							return this._ConvertPerimeter(((Mark as ImGearARTPolyline).Points), true);
						else
							return 0;
					case ImGearARTMarkType.IMAGE_EMBEDDED:
					case ImGearARTMarkType.IMAGE_REFERENCE:
					case ImGearARTMarkType.HOLLOW_RECTANGLE:
					case ImGearARTMarkType.FILLED_RECTANGLE:
					case ImGearARTMarkType.TYPED_TEXT:
					case ImGearARTMarkType.TEXT_FROM_FILE:
					case ImGearARTMarkType.TEXT_STAMP:
					case ImGearARTMarkType.ATTACH_A_NOTE:
					case ImGearARTMarkType.AUDIO:
					case ImGearARTMarkType.HOTSPOT:
					case ImGearARTMarkType.REDACTION:
					case ImGearARTMarkType.ENCRYPTION:
					case ImGearARTMarkType.BUTTON:
					case ImGearARTMarkType.PIN_UP_TEXT:
					case ImGearARTMarkType.HIGHLIGHTER:
					case ImGearARTMarkType.RICH_TEXT:
					case ImGearARTMarkType.CALLOUT:
					case ImGearARTMarkType.RECTANGLE:
					case ImGearARTMarkType.TEXT:
					case ImGearARTMarkType.IMAGE:
					case ImGearARTMarkType.POPUPTEXT:
						return BoundsPerimeter;
					case ImGearARTMarkType.LINE:
					case ImGearARTMarkType.FREEHAND_LINE:
					case ImGearARTMarkType.ARROW:
					case ImGearARTMarkType.RULER:
					case ImGearARTMarkType.PROTRACTOR:
					case ImGearARTMarkType.POINT:
					case ImGearARTMarkType.CURVE:
					case ImGearARTMarkType.BUTTON_CONNECTOR: // reserved
					case ImGearARTMarkType.HIGHLIGHTER_SQUARE: // reserved
					case ImGearARTMarkType.POLYRULER:
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Gets the length of the mark in specified units
		/// </summary>
		public virtual double Length
		{
			get
			{
				// Line, arrow and ruler give the distance between their end points; polyline and
				// freehand line sum their segments and add the closing one when IsClosed; a poly
				// ruler is always summed as an open path; a curve is measured along its spline.
				switch(Mark.Type)
				{
					case ImGearARTMarkType.LINE:
						return this._ConvertPerimeter((Mark as ImGearARTLine).StartPoint, (Mark as ImGearARTLine).EndPoint);
					case ImGearARTMarkType.FREEHAND_LINE:
						return this._ConvertPerimeter((Mark as ImGearARTFreeLine).Points, (Mark as ImGearARTFreeLine).IsClosed);
					case ImGearARTMarkType.POLYLINE:
						return this._ConvertPerimeter((Mark as ImGearARTPolyline).Points, (Mark as ImGearARTPolyline).IsClosed);
					case ImGearARTMarkType.ARROW:
						return this._ConvertPerimeter((Mark as ImGearARTArrow).StartPoint, (Mark as ImGearARTArrow).EndPoint);
					case ImGearARTMarkType.RULER:
						return this._ConvertPerimeter((Mark as ImGearARTRuler).StartPoint, (Mark as ImGearARTRuler).EndPoint);
					case ImGearARTMarkType.PROTRACTOR:
						// A protractor's length is the sum of both arms, each measured from an
						// outer point to the head point; start (0,0), head (3,4) and end (6,0) in
						// pixels give 5 + 5 = 10.
						double length1 = this._ConvertPerimeter((Mark as ImGearARTProtractor).StartPoint, (Mark as ImGearARTProtractor).HeadPoint);
						double length2 = this._ConvertPerimeter((Mark as ImGearARTProtractor).EndPoint, (Mark as ImGearARTProtractor).HeadPoint);
						return length1 + length2;
					case ImGearARTMarkType.POLYRULER:
						return this._ConvertPerimeter((Mark as ImGearARTPolyRuler).Points, false);
					case ImGearARTMarkType.CURVE:
						return this._ConvertCurve();
					default:
						return 0;
				}
			}
		}

		#endregion PUBLIC PROPERTIES


		#region PROTECTED PROPERTIES

		/// <summary>
		/// Gets value that describes a current mark
		/// </summary>
		protected ImGearARTMark Mark
		{
			// Replacing the mark reruns Init, which resets the stored bounds and the protractor
			// length and subscribes to the new mark's events.
			private set
			{	
				// no need to unsubscribe to properties changed because it's a single one time binding 
				_mark = value;
				Init();
			}
			get
			{
				return _mark;	
			}
		}

		/// <summary>
		/// Reduced X fraction as a double: 1.0 for Pixel, otherwise the unit's fraction divided by
		/// the X resolution; AspectY is the same for Y.
		/// </summary>
		protected double AspectX
		{
			get
			{
				return (double)_aspectNumX / (double)_aspectDenomX;
			}
		}

		protected double AspectY
		{
			get
			{
				return (double)_aspectNumY / (double)_aspectDenomY;
			}
		}

		#endregion PROTECTED PROPERTIES


		#region EVENT HANDLERS
 

		/// <summary>
		/// Captures the starting bounds and, for a protractor, the starting Length as baselines for
		/// the change checks. It then subscribes OnMarkPropertyChanged for every type and the point
		/// events only for the point-list types: curve, freehand line, polyline, poly ruler and the
		/// three polygon types.
		/// </summary>
		private void Init()
		{
			_oldBounds = Mark.Bounds;

			_length = 0; // default value
			if (Mark.Type == ImGearARTMarkType.PROTRACTOR)
				_length = this.Length;

			// Init runs once from the constructor, so every handler is subscribed once.
			Mark.PropertyChanged += new PropertyChangedEventHandler(OnMarkPropertyChanged);
			switch(Mark.Type)
			{
				case ImGearARTMarkType.CURVE:
					(Mark as ImGearARTCurve).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTCurve).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTCurve).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.FREEHAND_LINE:
					(Mark as ImGearARTFreeLine).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTFreeLine).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTFreeLine).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.POLYGON:
					(Mark as ImGearARTPolygon).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolygon).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolygon).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.POLYLINE:
					(Mark as ImGearARTPolyline).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolyline).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolyline).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.POLYRULER:
					(Mark as ImGearARTPolyRuler).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolyRuler).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTPolyRuler).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.FILLED_POLYGON:
					(Mark as ImGearARTFilledPolygon).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTFilledPolygon).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTFilledPolygon).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
				case ImGearARTMarkType.HOLLOW_POLYGON:
					(Mark as ImGearARTHollowPolygon).PointAdded += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTHollowPolygon).PointChanged += new ImGearARTMarkPointEventHandler(OnMarkPointChanged);
					(Mark as ImGearARTHollowPolygon).PointsRemoved += new ImGearARTMarkEventHandler(OnMarkPointsRemoved);
					break;
			}
		}

		/// <summary>
		/// Returns true for the types whose Area and Perimeter come from the bounds or from an
		/// ellipse's width and height, which a bounds-size change affects; the result depends on
		/// the current mark's type.
		/// </summary>
		private bool _ContainsAnnotationText(ImGearARTMarkType type)
		{
			switch(_mark.Type)
			{
				case ImGearARTMarkType.IMAGE_EMBEDDED:
				case ImGearARTMarkType.IMAGE_REFERENCE:
				case ImGearARTMarkType.HOLLOW_RECTANGLE:
				case ImGearARTMarkType.FILLED_RECTANGLE:
				case ImGearARTMarkType.TYPED_TEXT:
				case ImGearARTMarkType.TEXT_FROM_FILE:
				case ImGearARTMarkType.TEXT_STAMP:
				case ImGearARTMarkType.ATTACH_A_NOTE:
				case ImGearARTMarkType.AUDIO:
				case ImGearARTMarkType.FILLED_ELLIPSE:
				case ImGearARTMarkType.HOLLOW_ELLIPSE:
				case ImGearARTMarkType.HOTSPOT:
				case ImGearARTMarkType.REDACTION:
				case ImGearARTMarkType.ENCRYPTION:
				case ImGearARTMarkType.BUTTON:
				case ImGearARTMarkType.PIN_UP_TEXT:
				case ImGearARTMarkType.HIGHLIGHTER:
				case ImGearARTMarkType.RICH_TEXT:
				case ImGearARTMarkType.CALLOUT:
				case ImGearARTMarkType.RECTANGLE:
				case ImGearARTMarkType.ELLIPSE:
				case ImGearARTMarkType.TEXT:
				case ImGearARTMarkType.IMAGE:
				case ImGearARTMarkType.POPUPTEXT:
					return true;
				case ImGearARTMarkType.LINE:
				case ImGearARTMarkType.FREEHAND_LINE:
				case ImGearARTMarkType.ARROW:
				case ImGearARTMarkType.RULER:
				case ImGearARTMarkType.PROTRACTOR:
				case ImGearARTMarkType.POINT:
				case ImGearARTMarkType.CURVE:
				case ImGearARTMarkType.BUTTON_CONNECTOR: // reserved
				case ImGearARTMarkType.POLYGON:
				case ImGearARTMarkType.POLYRULER:
				default:
					return false;
			}
		}

		private void OnMarkPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// trap bounds changes
			if (e.PropertyName != "Bounds")
			{
				// For box-like and ellipse types, any property change that comes with a new bounds
				// size updates Area and Perimeter; because ContainsBoundsChanged then stores the
				// new bounds, a later check in the same event returns false.
				ImGearARTMark mark = (ImGearARTMark)sender;
				if (_ContainsAnnotationText(mark.Type))
				{
					if (ContainsBoundsChanged())
					{
						RaisePropertyChanged("Area");
						RaisePropertyChanged("Perimeter");
					}
				}
				// if underlying object changes we need to update our information
				if (e.PropertyName == "StartPoint" || e.PropertyName == "EndPoint" || e.PropertyName == "Points")
				{
					// Point edits raise Length, Area and Perimeter only when the bounds size
					// changed; the protractor cache is refreshed there so the branch below
					// compares against current values.
					if (ContainsBoundsChanged())
					{
						RaisePropertyChanged("Length");
						if (Mark.Type== ImGearARTMarkType.PROTRACTOR)
						{
							this._length = this.Length;
						}
						RaisePropertyChanged("Area");
						RaisePropertyChanged("Perimeter");
					}
					else if (Mark.Type == ImGearARTMarkType.PROTRACTOR)
					{
						// A protractor arm can change length while the bounds keep their size;
						// comparing with the cached length catches that, and Length is raised only
						// when the value differs.
						double len = this.Length;
						if (len != this._length)
						{
							RaisePropertyChanged("Length");
							this._length = len;
						}
					}
				}
			}
		}

		/// <summary>
		/// Added, moved and removed points all route into _UpdateLength, since each can change the
		/// same statistics.
		/// </summary>
		private void OnMarkPointsRemoved(object sender, ImGearARTMarkEventArgs e)
		{
			_UpdateLength();
		}

		private void OnMarkPointChanged(object sender, ImGearARTMarkPointEventArgs e)
		{
			_UpdateLength();
		}

		/// <summary>
		/// Polygons always raise Area and Perimeter because moving one vertex can change them while
		/// the bounds size stays the same; the ContainsBoundsChanged call that follows is there for
		/// its side effects of raising BoundsArea and BoundsPerimeter and storing the new bounds.
		/// </summary>
		private void _UpdateLength()
		{
			switch(Mark.Type)
			{
				case ImGearARTMarkType.FILLED_POLYGON:
					RaisePropertyChanged("Area");
					RaisePropertyChanged("Perimeter");
					ContainsBoundsChanged();
					break;
				case ImGearARTMarkType.HOLLOW_POLYGON:
					RaisePropertyChanged("Area");
					RaisePropertyChanged("Perimeter");
					ContainsBoundsChanged();
					break;
				// A closed polyline treats Area and Perimeter like a polygon, while an open one
				// raises them only on a bounds-size change; Length is raised in both cases since
				// any point edit can change it.
				case ImGearARTMarkType.POLYLINE:
					if ((Mark as ImGearARTPolyline).IsClosed)
					{
						bool flag = ContainsBoundsChanged();
						RaisePropertyChanged("Area");
						RaisePropertyChanged("Perimeter");
					}
					else
					{
						if (ContainsBoundsChanged())
						{
							RaisePropertyChanged("Area");
							RaisePropertyChanged("Perimeter");
						}
					}
					RaisePropertyChanged("Length");
					break;
				case ImGearARTMarkType.FREEHAND_LINE:
					if ((Mark as ImGearARTFreeLine).IsClosed)
					{
						bool flag = ContainsBoundsChanged();
						RaisePropertyChanged("Area");
						RaisePropertyChanged("Perimeter");
					}
					else
					{
						if (ContainsBoundsChanged())
						{
							RaisePropertyChanged("Area");
							RaisePropertyChanged("Perimeter");
						}
					}
					RaisePropertyChanged("Length");
					break;
				case ImGearARTMarkType.POLYGON:
					RaisePropertyChanged("Area");
					RaisePropertyChanged("Perimeter");
					ContainsBoundsChanged();
					break;
				// Curves and poly rulers reach this branch: Length is always raised, Area and
				// Perimeter only with a bounds-size change.
				default:
					if (ContainsBoundsChanged())
					{
						RaisePropertyChanged("Area");
						RaisePropertyChanged("Perimeter");
					}
					RaisePropertyChanged("Length");
					break;
			}
		}

		#endregion EVENT HANDLERS


		#region CALCULATIONS

		/// <summary>
		/// Compares only size, so moving a mark without resizing returns false and raises nothing;
		/// on a change it raises BoundsArea and BoundsPerimeter first and only then stores the new
		/// bounds as the baseline for the next call.
		/// </summary>
		private bool ContainsBoundsChanged()
		{
			// calculate difference
			ImGearRectangle rect = Mark.Bounds;
			if (_oldBounds.Width != rect.Width || _oldBounds.Height != rect.Height)
			{
				RaisePropertyChanged("BoundsArea");
				RaisePropertyChanged("BoundsPerimeter");

				// need to do after report changes
				_oldBounds = rect;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Approximates the perimeter from the converted semi-axes a and b as 4 * (a^t + b^t)^(1/t)
		/// with t = ln 2 / ln(pi/2), about 1.535. A circle with a = b = r gives 4 * 2^(1/t) * r = 4
		/// * (pi/2) * r = 2 * pi * r exactly, and a flat ellipse with b = 0 gives 4a.
		/// </summary>
		private double _ConvertEllipsePerimeter(double width, double height)
		{
			double t = Math.Log(2)/Math.Log(Math.PI/2);
			double wd = _ConvertLengthX(width / 2);
			double hg = _ConvertLengthY(height / 2);
			double s = Math.Pow(wd, t) + Math.Pow(hg, t);
			return 4 * Math.Pow(s, 1 / t);
		}

		private double _ConvertPerimeter(ImGearPoint[] points, bool closed)
		{
			double len = 0;
			ImGearPoint temp;
			double x,y;
			// Segments run from point i-1 to point i. When closed is true, the last-to-first
			// segment is added; an empty array adds nothing.
			for (int i = 1; i < points.Length; i++)
			{
				// Each segment's X and Y offsets are scaled on their own axis before the square
				// root, since one length factor cannot serve axes with different resolutions.
				temp = new ImGearPoint(points[i], points[i-1]);
				x = _ConvertLengthX(temp.X);
				y = _ConvertLengthY(temp.Y);
				len += Math.Sqrt(x*x + y*y);
			}
			if (closed && points.Length > 0)
			{
				temp = new ImGearPoint(points[points.Length - 1], points[0]);
				x = _ConvertLengthX(temp.X);
				y = _ConvertLengthY(temp.Y);
				len += Math.Sqrt(x*x + y*y);
			}
			return len;
		}

		/// <summary>
		/// Euclid's algorithm: 12 and 8 go to (8, 4) and then (4, 0), returning 4; a zero b returns
		/// a unchanged.
		/// </summary>
		private static UInt64 _ImGearARTGCD(UInt64 a, UInt64 b)
		{
			while (b != 0)
			{
				UInt64 t = a % b;
				a = b;
				b = t;
			}
			return a;
		}

		/// <summary>
		/// In Pixel units (0,0) to (3,4) gives 5; with an X fraction of 1/2 and a Y fraction of
		/// 1/1, x becomes 1.5 and the result is sqrt(2.25 + 16), about 4.27.
		/// </summary>
		private double _ConvertPerimeter(ImGearPoint p1, ImGearPoint p2)
		{
			// Euclidean distance over x, y axes
			double x = Math.Abs(p1.X - p2.X);
			x = _ConvertLengthX(x);
			double y = Math.Abs(p1.Y - p2.Y);
			y = _ConvertLengthY(y);
			return Math.Sqrt(x*x + y*y);
		}

		/// <summary>
		/// Per axis, Num/Denom is the unit numerator times the resolution denominator over the unit
		/// denominator times the resolution numerator. This divides pixels by pixels per resolution
		/// unit and then applies the unit's own fraction; a unit fraction of 1/1 with X resolution
		/// 300/1 gives 1/300, so 600 pixels measure 2.
		/// </summary>
		private void ConvertMeasurementUnits()
		{
			if (_unit == ImGearARTMeasurementUnit.Pixel)
			{
				// AspectNumX = 1, AspectNumY = 1,  AspectDenomX = 1,  AspectDenomY = 1, 
				_aspectNumX = 1;
				_aspectNumY = 1;
				_aspectDenomX = 1;
				_aspectDenomY = 1;
			}
			else
			{
				// LONG LONG INT (64 bits) will be used - convert resolution to 'n'
				_aspectNumX = (UInt64)this._unit.AspectNumerator * (UInt64)_resolution.XDenominator;
				_aspectNumY = (UInt64)this._unit.AspectNumerator * (UInt64)_resolution.YDenominator;

				// LONG LONG INT (64 bits) will be used     
				_aspectDenomX = (UInt64)this._unit.AspectDenominator * (UInt64)_resolution.XNumerator; 
				_aspectDenomY = (UInt64)this._unit.AspectDenominator * (UInt64)_resolution.YNumerator;

				// A 64-bit product that overflowed no longer divides back to its factor. In that
				// case the fractions are computed in double and truncated instead, giving up
				// precision for range, and the unit denominator alone becomes the denominator.
				if (
						(_aspectNumX / (UInt64)this._unit.AspectNumerator) != (UInt64)_resolution.XDenominator ||
						(_aspectNumY / (UInt64)this._unit.AspectNumerator) != (UInt64)_resolution.YDenominator ||
						(_aspectDenomX / (UInt64)this._unit.AspectDenominator) != (UInt64)_resolution.XNumerator ||
						(_aspectDenomY / (UInt64)this._unit.AspectDenominator) != (UInt64)_resolution.YNumerator
					)
				{
					// to prevent an overflow (for the upper mentioned formulas)
					// it is allowed to raise precision error (only)
					_aspectNumX = (UInt64)(this._unit.AspectNumerator / (double)_resolution.XNumerator * _resolution.XDenominator);
					_aspectNumY = (UInt64)(this._unit.AspectNumerator / (double)_resolution.YNumerator * _resolution.YDenominator);
					_aspectDenomX = (UInt64)(this._unit.AspectDenominator);
					_aspectDenomY = (UInt64)(this._unit.AspectDenominator);
				}
				
				// Reducing by the GCD keeps both parts small, for example 12/8 becomes 3/2.
				UInt64 gcd = _ImGearARTGCD(_aspectNumX, _aspectDenomX);
				_aspectNumX /= gcd;
				_aspectDenomX /= gcd;

				gcd = _ImGearARTGCD(_aspectNumY, _aspectDenomY);
				_aspectNumY /= gcd;
				_aspectDenomY /= gcd;
			}
		}

		/// <summary>
		/// Area is in square pixels, so it is scaled by the X fraction and then by the Y fraction;
		/// 600 square pixels with 1/300 on X and 1/2 on Y give 1.
		/// </summary>
		private double _ConvertArea(double value)
		{
			value /= _aspectDenomX;
			value *= _aspectNumX;
			value /= _aspectDenomY;
			value *= _aspectNumY;
			return value;
		}

		/// <summary>
		/// pi * width * height / 4 is pi times the two semi-axes; a 4 by 2 pixel ellipse gives 2 *
		/// pi, about 6.28, before conversion.
		/// </summary>
		private double _ConvertArea(double width, double height)
		{
			// ellipse area
			return _ConvertArea(Math.PI * width * height / 4);
		}

		/// <summary>
		/// Scales a horizontal pixel distance by the reduced X fraction; in Pixel units both parts
		/// are 1 and the value passes through unchanged.
		/// </summary>
		private double _ConvertLengthX(double value)
		{
			double val = value;
			val /= _aspectDenomX;
			val *= _aspectNumX;
			return val;
		}

		private double _ConvertLengthY(double value)
		{
			double val = value;
			val /= _aspectDenomY;
			val *= _aspectNumY;
			return val;
		}

		/// <summary>
		/// Shoelace sum written as trapezoids: the edge from point i to point j adds (y_i - y_j) *
		/// (x_i + x_j) / 2. The square (0,0), (2,0), (2,2), (0,2) adds 0, -4, 0, 0 for -4, and
		/// since the sign follows the winding direction the absolute value is returned; an empty
		/// array gives 0.
		/// </summary>
		private double _ConvertArea(ImGearPoint[] points)
		{
			double area = 0.0;
			for (int i = 0; i < points.Length; i++)
			{
				// take into account repeated last point
				int j = (i + 1) % points.Length;

				double x1 = points[i].X;
				double x2 = points[j].X;
				double a = points[i].Y - points[j].Y;

				double trapArea = a * (x1 + x2) / 2;

				area += trapArea;
			}
			return Math.Abs(_ConvertArea(area));
		}

		/// <summary>
		/// Fewer than two points give 0 and two give a straight distance; otherwise each of the n-1
		/// spans between consecutive points is traced as a cardinal spline and approximated by
		/// chords between samples taken every 1/100 of the span.
		/// </summary>
		private double _ConvertCurve()		
		{
			double len = 0;
			ImGearPoint[] points = (Mark as ImGearARTCurve).Points;
			double tension = (Mark as ImGearARTCurve).Tension;

			if(points.Length < 2)
			{
				return 0;
			}
			else if(points.Length == 2)
			{
				return _ConvertPerimeter(points[0], points[1]);
			}
			else
			{
				int certainInterval = 100;
				int n = points.Length;
				ImGearPoint prevP, currP, nextP, endP;
				ImGearDoublePoint prevIteratedPoint, iteratedPoint;
				double xVal, yVal;
				double x, c;
				for(int i = 0; i < n - 1; i++)
				{
					// Neighbour indices are clamped to the array, so the first span reuses point 0
					// as its previous point and the last reuses the final point as its end; with 3
					// points, span 0 uses indices 0,0,1,2 and span 1 uses 0,1,2,2.
					int _i = i - 1;
					int cI = i;
					int nI = i + 1;
					int e = i + 2;
					if(_i < 0)
					{
						_i = 0;
					}
					if(nI > n - 1)
					{
						nI = n - 1;
					}
					if(e > n - 1)
					{
						e = n - 1;
					}
					prevP = points[_i];
					currP = points[cI];
					nextP = points[nI];
					endP = points[e];

					// The chord chain starts at the span's first point; the sample at x = 0 equals
					// that point, so the first chord adds 0.
					prevIteratedPoint = new ImGearDoublePoint(_ConvertLengthX(currP.X), _ConvertLengthY(currP.Y));

					for(x = 0; x <= 1; x += 1.0 / certainInterval)
					{
						// The spline is evaluated in pixel coordinates, and each sample is
						// converted per axis before the distance to the previous sample is added.
						xVal = _HermiteEquation(x, prevP.X, currP.X, nextP.X, endP.X, tension);
						yVal = _HermiteEquation(x, prevP.Y, currP.Y, nextP.Y, endP.Y, tension);

						iteratedPoint = new ImGearDoublePoint(_ConvertLengthX(xVal), _ConvertLengthY(yVal));
						c = new ImGearDoublePoint(prevIteratedPoint, iteratedPoint).Length;

						len += c;

						prevIteratedPoint = iteratedPoint;
					}
				}
			}

			return len;
		}

		/// <summary>
		/// Cubic Hermite interpolation from p1 at 0 to p2 at 1 with tangents tension * (p2 - p0)
		/// and tension * (p3 - p1), a cardinal spline through the control points. For p0..p3 = 0,
		/// 0, 10, 10 at 0.5 the bases are 0.5, 0.5, 0.125 and -0.125, so the tangent terms cancel
		/// and the result is 5 for any tension.
		/// </summary>
		private static double _HermiteEquation(double normalizedVal, double p0, double p1, double p2, double p3, double cur_tension)
		{
			double t1;
			double t2;
			double val;

			t1 = cur_tension * (p2 - p0);
			t2 = cur_tension * (p3 - p1);
	
			val =   (2*normalizedVal*normalizedVal*normalizedVal - 3*normalizedVal*normalizedVal + 1) * p1 +
					(-2*normalizedVal*normalizedVal*normalizedVal + 3*normalizedVal*normalizedVal) * p2 +
					(normalizedVal*normalizedVal*normalizedVal - 2*normalizedVal*normalizedVal + normalizedVal) * t1 +
					(normalizedVal*normalizedVal*normalizedVal - normalizedVal*normalizedVal) * t2;

			return val;
		}

		#endregion CALCULATIONS
	}
}
