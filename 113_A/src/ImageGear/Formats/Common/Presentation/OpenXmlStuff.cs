/*
 * Indexes the placeholder shapes of a slide layout, and wraps one placeholder shape in a subclass
 * of SlideLayout.SlideLayoutPlaceholders. SlideLayoutData.Create keeps the parent part and the
 * slide data, copies the background, and walks the shape tree's direct children once. It files
 * each placeholder shape under its numeric index and under its placeholder type, so later lookups
 * are dictionary reads that return null on a miss. SlideLayoutPlaceholders.Create wraps one shape
 * and runs its fill steps before handing it back, so callers never get an unfilled instance.
 */
namespace ImageGear.Formats.Common.Presentation {
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Presentation;
	using System;
	using System.Collections.Generic;

	internal class SlideLayoutPlaceholders : SlideLayout.SlideLayoutPlaceholders {
		private readonly Shape m_shape;

		/// <summary>
		/// Private, so instances come only from Create, which fills them before returning.
		/// </summary>
		private SlideLayoutPlaceholders(Shape shape, SwitchableStrokePen pen, DefaultBrush brush) : base(pen, brush) {
			this.m_shape = shape;
		}

		/// <summary>
		/// Each link of the property chain is null-checked in turn, so a shape missing any level
		/// yields false rather than an exception.
		/// </summary>
		public static bool IsPlaceholder(Shape shape) {
			return ((((shape.NonVisualShapeProperties != null) && (shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties != null)) && (shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null)));
		}

		public static SlideLayout.SlideLayoutPlaceholders Create(Shape shape, SwitchableStrokePen pen, DefaultBrush brush) {
			SlideLayoutPlaceholders placeholders = new SlideLayoutPlaceholders(shape, pen, brush);
			placeholders.Fill();
			return placeholders;
		}

		/// <summary>
		/// The shape's name goes into UserInfo.DataContext before either fill step runs; a null or
		/// empty name leaves it unassigned.
		/// </summary>
		private void Fill() {
			if ((this.m_shape.NonVisualShapeProperties != null) && (this.m_shape.NonVisualShapeProperties.NonVisualDrawingProperties != null)) {
				string name = this.m_shape.NonVisualShapeProperties.NonVisualDrawingProperties.Name;
				if (!string.IsNullOrEmpty(name)) {
					UserInfo.DataContext = name;
				}
			}
			this.Fill(this.m_shape.NonVisualShapeProperties);
			base.Fill(this.m_shape, false);
		}
	}

	internal class SlideLayoutData {
		private readonly Dictionary<uint, Shape> m_shapesByIndex = new Dictionary<uint, Shape>();
		private readonly Dictionary<PlaceholderValues, Shape> m_shapesByType = new Dictionary<PlaceholderValues, Shape>();
		private readonly CommonSlideData m_pCommonData;
		private Background M_LAYOUT_BACKGROUND;
		private readonly OpenXmlPart M_LAYOUT_PARENT_PART;
		private bool m_bShowMasterShapes;

		private SlideLayoutData(bool bShowMasterShapes, CommonSlideData pcommonSlideData, OpenXmlPart parentPart) {
			this.ShowMasterShapes = bShowMasterShapes;
			this.m_pCommonData = pcommonSlideData;
			this.M_LAYOUT_PARENT_PART = parentPart;
		}

		public Background Background {
			get {
				return this.M_LAYOUT_BACKGROUND;
			}
			private set {
				this.M_LAYOUT_BACKGROUND = value;
			}
		}

		public OpenXmlPart ParentPart {
			get {
				return this.M_LAYOUT_PARENT_PART;
			}
		}

		public ShapeTree ShapeTree {
			get {
				return this.m_pCommonData.ShapeTree;
			}
		}

		public bool ShowMasterShapes {
			get {
				return this.m_bShowMasterShapes;
			}
			private set {
				this.m_bShowMasterShapes = value;
			}
		}

		public static SlideLayoutData Create(bool bShowMasterShapes, CommonSlideData pcommonSlideData, OpenXmlPart parentPart) {
			SlideLayoutData layoutData = new SlideLayoutData(bShowMasterShapes, pcommonSlideData, parentPart);
			layoutData.Fill();
			return layoutData;
		}

		public Shape GetShape(uint index) {
			Shape shape;
			if (!this.m_shapesByIndex.TryGetValue(index, out shape)) {
				return null;
			}
			return shape;
		}

		public Shape GetShape(PlaceholderValues type) {
			Shape shape;
			if (!this.m_shapesByType.TryGetValue(type, out shape)) {
				return null;
			}
			return shape;
		}

		public OpenXmlPart GetPart(string relId) {
			return this.M_LAYOUT_PARENT_PART.GetPartById(relId);
		}

		/// <summary>
		/// When the slide data has no background, Background keeps its default of null; when it has
		/// no shape tree, both lookup tables stay empty.
		/// </summary>
		private void Fill() {
			Background background = this.m_pCommonData.Background;
			if (null != background) {
				this.Background = background;
			}
			ShapeTree shapeTree = this.m_pCommonData.ShapeTree;
			if (null != shapeTree) {
				this.Fill(shapeTree);
			}
		}

		private void Fill(ShapeTree shapeTree) {
			// Elements() returns direct children only, so shapes nested inside group shapes are
			// not indexed, and elements that are not Shape are skipped.
			foreach (OpenXmlElement element in shapeTree.Elements()) {
				Shape shape = element as Shape;
				if (null != shape) {
					NonVisualShapeProperties nonVisualShapeProperties = shape.NonVisualShapeProperties;
					if (null != nonVisualShapeProperties) {
						PlaceholderShape placeholderShape = nonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape;
						if (null != placeholderShape) {
							if (placeholderShape.Index != null) {
								// Dictionary.Add throws ArgumentException if two placeholders
								// share an index, whereas for types below the first shape wins.
								this.m_shapesByIndex.Add(placeholderShape.Index.Value, shape);
							}
							if (placeholderShape.Type != null) {
								PlaceholderValues key = placeholderShape.Type;
								if (!this.m_shapesByType.ContainsKey(key)) {
									this.m_shapesByType.Add(key, shape);
								}
							}
						}
					}
				}
			}
		}
	}
}
