/*
 * Lays out a chart's plot area and its axes for bitmap rendering, and holds the layout settings
 * for a text body. ChartAreaManager's constructor insets the root chart's layout by a fixed margin
 * and keeps that rectangle as the initial rectangle. It also gathers the plot area's shape
 * properties and one manager per category or value axis, keyed by axis id. Update links each axis
 * to its crossing axis and arranges the chart area twice, restoring the plot layout between the
 * passes, then styles the background and border and lays out the axes. DeltaLayout starts from
 * default text insets, anchoring, autofit scale, orientation and rotation, which chart body
 * properties or table cell properties then override.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Drarivan.ImageGearFormatsOfficeSdk
{
	/// <summary>
	/// Class to manage chart layout when rendering bitmap:
	/// setting margins, calculating adaptation to various text lengths etc.
	/// </summary>
	internal class ChartAreaManager : GlobalObject
	{
		#region Private Fields

		private readonly ChartArea _chartArea;
		private readonly ChartObject _rootChart;

		/// <summary>
		/// Keyed by AxisId.Val. The indexer assigns, so a later axis with the same id replaces the
		/// earlier one. The capacity of 2 is only a starting size.
		/// </summary>
		private readonly Dictionary<uint, AxisManager> _axisList = new Dictionary<uint, AxisManager>(2);
		/// <summary>
		/// Holds the last ShapeProperties child of the plot area. It stays null when there is none,
		/// and then StyleLineAndFill keeps its white default fill.
		/// </summary>
		private readonly ShapeProperties _shapeProperties;

		/// <summary>
		/// A snapshot of the plot rectangle that LayoutAxes hands to every axis. Resize overwrites
		/// its fields in place.
		/// </summary>
		private InitialLayout _initialLayout = null;

		#endregion [Private Fields]

		#region Constructor
		/// <summary>
		/// Example: a root layout at 0,0 sized 400x300 gives a plot layout at 16,16 sized 368x268.
		/// A root narrower than 32 gives a negative width.
		/// </summary>
		public ChartAreaManager(PlotArea plotArea, ChartArea chartArea)
			: base(chartArea.Parent.OwnerDocument, chartArea.Parent.Document)
		{
			_chartArea = chartArea;
			_rootChart = chartArea.Parent;

			//Initial layout of plotArea
			SetLayout(
				_rootChart.Layout.X + INITIAL_MARGIN,
				_rootChart.Layout.Y + INITIAL_MARGIN,
				_rootChart.Layout.Width - 2 * INITIAL_MARGIN,
				_rootChart.Layout.Height - 2 * INITIAL_MARGIN);
			// Taken after SetLayout, so it holds the inset rectangle rather than the root chart's.
			_initialLayout = new InitialLayout(Layout.X, Layout.Y, Layout.Width, Layout.Height);

			//Get shape for plotArea with useful info
			foreach (var item in plotArea.Elements())
			{
				// Children that are not shape properties, category axes or value axes are skipped.
				var shapeProperties = item as ShapeProperties;
				if (null != shapeProperties)
				{
					_shapeProperties = shapeProperties;
					continue;
				}
				var catAxis = item as CategoryAxis;
				if (null != catAxis)
				{
					_axisList[catAxis.AxisId.Val] = new CategoryAxisManager(catAxis, this, chartArea);
					continue;
				}
				var valAxis = item as ValueAxis;
				if (null != valAxis)
				{
					_axisList[valAxis.AxisId.Val] = new ValueAxisManager(valAxis, this, chartArea);
					continue;
				}
			}//foreach element
		}//ctor

		#endregion [Constructor]

		#region Properties

		/// <summary>
		/// Initial margin.
		/// </summary>
		public static double INITIAL_MARGIN
		{
			// Applied on every side, so the plot area loses 32 from both its width and its height.
			get { return 16.0; }
		}

		/// <summary>
		/// Get line thickness.
		/// </summary>
		public double LineThickness
		{
			get
			{
				// Scaled the same way as the border width in StyleLineAndFill. It is 0 when no
				// line style is set.
				if (null != LineStyle)
					return LineStyle.Width * EnglishMetricUnitHelper.SCALING_COEFFICIENT;
				else
					return 0.0;
			}
		}

		/// <summary>
		/// Returns the same object as the field. Changing its members, as Resize does, changes what
		/// every axis receives in LayoutAxes.
		/// </summary>
		public InitialLayout InitialRect
		{
			get { return _initialLayout; }
			private set { _initialLayout = value; }
		}

		/// <summary>
		/// Get root chart.
		/// </summary>
		public ChartObject RootChart
		{
			get { return _rootChart; }
		}

		public ICollection<AxisManager> AxisList
		{
			get { return _axisList.Values; }
		}

		#endregion [Properties]

		#region Public, Protected and Internal Methods

		/// <summary>
		/// Get image part with specified ID.
		/// </summary>
		public override DocumentFormat.OpenXml.Packaging.ImagePart GetImageById(string rid)
		{
			return _rootChart.GetImageById(rid);
		}

		/// <summary>
		/// Update size and position of parent container.
		/// </summary>
		/// <param name="left">New left position.</param>
		/// <param name="top">New top position.</param>
		/// <param name="right">Amount to take from the right side.</param>
		/// <param name="bottom">Amount to take from the bottom side.</param>
		public void Resize(double left, double top, double right, double bottom)
		{
			// Left and top are subtracted from the current size along with right and bottom.
			// Example: width 368, left 10 and right 20 give a width of 338.
			SetLayout(
				left,
				top,
				Layout.Width - left - right,
				Layout.Height - top - bottom);
			// Keeps the initial rectangle in step with the new layout, so later axis layout uses
			// the resized area.
			InitialRect.X = Layout.X;
			InitialRect.Y = Layout.Y;
			InitialRect.Width = Layout.Width;
			InitialRect.Height = Layout.Height;

			foreach (AxisManager axis in AxisList)
			{
				// Each axis receives the container's bounding box, not Layout.
				axis.Resize(Container.BoundingBox);
			}
		}

		/// <summary>
		/// Reset all axes.
		/// </summary>
		public void ResetAxes()
		{
			foreach (AxisManager axis in AxisList)
			{
				axis.Reset();
			}
		}

		/// <summary>
		/// Lay out axes, their texts and titles.
		/// </summary>
		public void LayoutAxes()
		{
			foreach (AxisManager axis in AxisList)
			{
				// Each axis starts from a position its crossing axis derives from CrossesAt.
				// CrossingAxis must already be set, which ResetLayout does in Update.
				axis.Initialize(axis.CrossingAxis.InitialForCrossing(axis.CrossesAt, false), InitialRect);
				axis.SizeAdaptation();

				// Deleted axes are still initialized and size-adapted but add nothing to the root
				// container.
				if (!axis.Deleted)
				{
					axis.Update();
					_rootChart.Container.AddChild(axis.Container);
					axis.CreateText();
					if (null != axis.Title)
					{
						axis.Title.Update();
						_rootChart.Container.AddChild(axis.Title.Container);
					}
				}
			}

			// This second loop runs only after every axis has its text and title, so CreateAxis
			// works on fully laid-out axes.
			foreach (AxisManager axis in _axisList.Values)
			{
				if (!axis.Deleted)
				{
					axis.CreateAxis();
				}
			}
		}

		/// <summary>
		/// Pass grid settings to the axis with the specified ID.
		/// </summary>
		/// <param name="axisId">Axis ID.</param>
		/// <param name="grid">Grid settings.</param>
		public void SetGrid(uint axisId, GridLines grid)
		{
			AxisManager value;
			// An unknown axis id is ignored.
			if (_axisList.TryGetValue(axisId, out value))
			{
				value.SetGrid(grid);
			}
		}

		/// <summary>
		/// Lay out and render the plot area with its axes.
		/// </summary>
		public void Update()
		{
			// Must run before Arrange, because it sets every axis's CrossingAxis.
			ResetLayout();
			// The layout after reset, restored below before the second arrangement.
			InitialLayout savedLayout = new InitialLayout(Layout.X, Layout.Y, Layout.Width, Layout.Height);
			_chartArea.Arrange();
			ResetAxes();

			//Restore layout of plotArea
			Layout.X = savedLayout.X;
			Layout.Y = savedLayout.Y;
			Layout.Width = savedLayout.Width;
			Layout.Height = savedLayout.Height;
			// The first Arrange and ResetAxes pass may change the plot layout. Restoring the saved
			// values lets this second pass start from the same rectangle.
			_chartArea.Arrange();
			ResetAxes();

			// Styling follows arrangement, so the container's bounding box is final. The plot
			// container is added to the root before LayoutAxes adds any axis containers.
			StyleLineAndFill();
			_rootChart.Container.AddChild(Container);
			LayoutAxes();
		}

		/// <summary>
		/// Do styling and rendering of borders
		/// </summary>
		private void StyleLineAndFill()
		{
			//Set up styles for plotArea
			FillStyle = new BackgroundFillStyle((DocumentFormat.OpenXml.Drawing.BlipFill)null, (DocumentFormat.OpenXml.Packaging.ImagePart)null);
			// White is only the default. The shape property loop below may replace FillStyle.
			FillStyle.SetReference(new DocumentFormat.OpenXml.Drawing.FillReference()
			{
				PresetColor = new DocumentFormat.OpenXml.Drawing.PresetColor()
				{
					Val = DocumentFormat.OpenXml.Drawing.PresetColorValues.White
				},
			});

			if (null != _shapeProperties)
			{
				foreach (OpenXmlElement item in _shapeProperties.Elements())
				{
					// Each spPr child goes to the inherited SetProperty, which may set FillStyle
					// and LineStyle.
					SetProperty(item);
				}
			}

			// The plot container covers the same bounding box as this manager's container and
			// carries the brush and border.
			ContainerParameters plotContainer = ContainerParameters.CreateBasedOn(
				Container.BindingElement.Shape,
				null,
				Container.BoundingBox,
				null);

			Container.AddChild(plotContainer);

			//Set up background for plotArea
			if (null != FillStyle)
			{
				// A fill of none draws the backdrop instead of a brush.
				if (FillStyle.IsNone)
				{
					Backdrop(plotContainer);
				}
				else
				{
					plotContainer.Brush = FillStyle.Pick(RootChart.Document,
						new Rect(Container.BoundingBox.X, Container.BoundingBox.Y,
						Container.BoundingBox.Width, Container.BoundingBox.Height),
						0
					);
				}
			}

			if (null != LineStyle)
			{
				plotContainer.LineThickness = LineStyle.Width * EnglishMetricUnitHelper.SCALING_COEFFICIENT;
				plotContainer.LinePaint = LineStyle.Pick(RootChart.Document);
				plotContainer.LineDashStyle = LineStyle.GetDashStyle();
			}
		}//StyleLineAndFill method

		private void ResetLayout()
		{
			foreach (AxisManager axis in _axisList.Values)
			{
				axis.ResetLayout();
				// Every axis's CrossingAxisId must name an axis in this plot area, or the
				// dictionary indexer throws KeyNotFoundException.
				axis.CrossingAxis = _axisList[axis.CrossingAxisId];
			}
		}//ResetLayout method

		#endregion [Public, Protected and Internal Methods]
	}


	/// <summary>
	/// Text body layout settings. Only RotationAngle can be set from outside; the rest change
	/// through SetProperty or by copying.
	/// </summary>
	internal class DeltaLayout
	{
		#region Private Fields

		private TextInset _inset;
		private DocumentFormat.OpenXml.Drawing.TextAnchoringTypeValues _anchor;
		private bool _anchorCenter;
		private double _fontScale;
		private double _lineSpaceReduction;
		private double _rotationAngle;
		private DocumentFormat.OpenXml.Drawing.TextVerticalValues _textOrientation;

		#endregion [Private Fields]

		#region Public Constructor

		/// <summary>
		/// A null source leaves the defaults. Inset values are copied one by one into this
		/// instance's own TextInset, so the two objects do not share it.
		/// </summary>
		public DeltaLayout(DeltaLayout source)
			: this()
		{
			if (null == source)
				return;

			Inset.Left = source.Inset.Left;
			Inset.Right = source.Inset.Right;
			Inset.Top = source.Inset.Top;
			Inset.Bottom = source.Inset.Bottom;

			Anchor = source.Anchor;
			AnchorCenter = source.AnchorCenter;
			FontScale = source.FontScale;
			LineSpaceReduction = source.LineSpaceReduction;
			TextOrientation = source.TextOrientation;
			RotationAngle = source.RotationAngle;
		}//DeltaLayout.Ctor

		#endregion [Public Constructor]

		#region Private Constructor

		/// <summary>
		/// The insets are 91440 EMU (0.1 inch) left and right and 45720 EMU (0.05 inch) top and
		/// bottom. FontScale is a percentage, so 100 means full size.
		/// </summary>
		private DeltaLayout()
		{
			Inset = new TextInset();

			//Set default margin given in English Metric Units
			Inset.Left = EnglishMetricUnitHelper.ConvertLength(91440L);
			Inset.Right = EnglishMetricUnitHelper.ConvertLength(91440L);
			Inset.Top = EnglishMetricUnitHelper.ConvertLength(45720L);
			Inset.Bottom = EnglishMetricUnitHelper.ConvertLength(45720L);

			//Set default anchor
			Anchor = DocumentFormat.OpenXml.Drawing.TextAnchoringTypeValues.Top;
			AnchorCenter = false;
			FontScale = 100;
			LineSpaceReduction = 0;
			TextOrientation = DocumentFormat.OpenXml.Drawing.TextVerticalValues.Horizontal;
			RotationAngle = 0;
		}//ctor

		#endregion [Private Ctor]

		#region Properties

		public TextInset Inset
		{
			get { return _inset; }
			private set { _inset = value; }
		}
		public DocumentFormat.OpenXml.Drawing.TextAnchoringTypeValues Anchor
		{
			get { return _anchor; }
			private set { _anchor = value; }
		}

		public bool AnchorCenter
		{
			get { return _anchorCenter; }
			private set { _anchorCenter = value; }
		}
		public double FontScale
		{
			get { return _fontScale; }
			private set { _fontScale = value; }
		}

		public double LineSpaceReduction
		{
			get { return _lineSpaceReduction; }
			private set { _lineSpaceReduction = value; }
		}

		public double RotationAngle
		{
			get { return _rotationAngle; }
			set { _rotationAngle = value; }
		}

		public DocumentFormat.OpenXml.Drawing.TextVerticalValues TextOrientation
		{
			get { return _textOrientation; }
			private set { _textOrientation = value; }
		}

		#endregion [Properties]

		#region Public Methods

		/// <summary>
		/// A null body gives an object with only the defaults.
		/// </summary>
		public static DeltaLayout Factory(DocumentFormat.OpenXml.Drawing.BodyProperties textBodyInChart)
		{
			DeltaLayout retVal = new DeltaLayout();
			retVal.SetProperty(textBodyInChart);
			return retVal;
		}

		public void SetProperty(DocumentFormat.OpenXml.Drawing.BodyProperties textBodyInChart)
		{
			if (null == textBodyInChart)
				return;

			Inset.GetProperty(textBodyInChart);


			//Set anchor
			var anchor = textBodyInChart.Anchor;
			if (null == anchor)
			{
				anchor = this.Anchor;
			}
			this.Anchor = anchor;
			// An AnchorCenter attribute that is missing keeps the current value.
			this.AnchorCenter = (bool)(textBodyInChart.AnchorCenter ?? this.AnchorCenter);

			foreach (OpenXmlElement item in textBodyInChart.Elements())
			{
				// No autofit and shape autofit both put the scale back to full size with no line
				// spacing reduction.
				if (null != item as DocumentFormat.OpenXml.Drawing.NoAutoFit || null != item as DocumentFormat.OpenXml.Drawing.ShapeAutoFit)
				{
					this.FontScale = 100;
					this.LineSpaceReduction = 0;
					continue;
				}

				var autoFit = item as DocumentFormat.OpenXml.Drawing.NormalAutoFit;
				if (null != autoFit)
				{
					// Both attributes are in thousandths of a percent: a fontScale of 62500
					// becomes 62.5. A missing attribute keeps the previous value.
					this.FontScale = (null == autoFit.FontScale) ?
						this.FontScale : ((Int32)autoFit.FontScale) / 1000.0;

					this.LineSpaceReduction = (null == autoFit.LineSpaceReduction) ?
						this.LineSpaceReduction : ((Int32)autoFit.LineSpaceReduction) / 1000.0;
				}
			}//foreach item

			this.TextOrientation = textBodyInChart.Vertical ?? this.TextOrientation;
			if (null != textBodyInChart.Rotation)
			{
				// Rotation is converted by MeasureIntStructure. Without the attribute, the earlier
				// angle stays.
				this.RotationAngle = EnglishMetricUnitHelper.MeasureIntStructure((Int32)textBodyInChart.Rotation);
			}
		}//SetProperty method

		/// <summary>
		/// The table cell variant reads insets, anchor, anchor centering and orientation only. Font
		/// scale, line spacing and rotation stay as they are.
		/// </summary>
		public void SetProperty(DocumentFormat.OpenXml.Drawing.TableCellProperties textBodyInTable)
		{
			//If no property assigned
			if (null == textBodyInTable)
				return;

			//Get property of inset
			Inset.GetProperty(textBodyInTable);

			//Get property of anchor
			var anchor = textBodyInTable.Anchor;
			if (null == anchor)
			{
				anchor = this.Anchor;
			}
			this.Anchor = anchor;

			var anchorCenter = textBodyInTable.AnchorCenter;
			if (null == anchorCenter)
			{
				anchorCenter = this.AnchorCenter;
			}
			// anchorCenter cannot be null here, since a missing value was replaced by the current
			// one above.
			this.AnchorCenter = (bool)anchorCenter;

			var textOrientation = textBodyInTable.Vertical;
			if (null == textOrientation)
			{
				textOrientation = this.TextOrientation;
			}
			this.TextOrientation = textOrientation;
		}//SetProperty method

		#endregion [Public Methods]

	}//DeltaLayout class

}
