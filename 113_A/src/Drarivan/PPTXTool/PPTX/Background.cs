/*
 * Builds the drawable content of one slide from the slide, its layout and its master.
 * BackgroundHierarchy takes the background from the first of the three that defines one and sets
 * up the colour mapping in master, layout, slide order. It then creates group shapes for the
 * master, layout and slide shape trees and appends each result to the PPTXFileInfo. While the
 * layout and master trees are built, two loading flags steer GetPartById so that relationship ids
 * resolve against the part that owns those shapes. GroupShape reads a group's xfrm into an outer
 * box and a child coordinate box, and rescales child boxes into the outer one. ShapeStyle turns
 * paragraph indentation into three optional values and merges two such styles.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using A = DocumentFormat.OpenXml.Drawing;
using D = DocumentFormat.OpenXml.Office.Drawing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Drarivan.PPTXTool.PPTX
{
    #region Slide

    /// <summary>
    /// Provides hierarchical reference of backgrounds. 
    /// </summary>
    internal class BackgroundHierarchy
    {
        /// <summary>
        /// Slide whose own background and shape tree are read last, after the layout and master
        /// fallbacks.
        /// </summary>
        private readonly DocumentFormat.OpenXml.Presentation.Slide slide;

        private readonly DocumentNode parentNode;

        private readonly PPTXFileInfo info;

        private readonly SlideColorMap map;

        private readonly SlideLayer layout;

        private readonly SlideLayer master;

        /// <summary>
        /// While true, GetPartById resolves ids only against the layout or master part instead of
        /// trying the slide first.
        /// </summary>
        private bool layoutLoading;

        /// <summary>
        /// Only read while layoutLoading is true, where it chooses the master part over the layout
        /// part.
        /// </summary>
        private bool masterLayoutLoading;

        /// <summary>
        /// Stays null when none of slide, layout or master defines a background.
        /// </summary>
        private Background background;

        /// <summary>
        /// True unless the slide explicitly sets ShowMasterShapes to false; it gates both the
        /// master and the layout shape trees.
        /// </summary>
        private readonly bool showMasterShapes = true;

        /// <summary>
        /// Private because CreateBackgroundHierarchy must also run CreateCalculationData, so a bare
        /// constructor call would leave an empty hierarchy. Only parentNode is null-checked; a null
        /// slide fails at the ShowMasterShapes read below.
        /// </summary>
        private BackgroundHierarchy(DocumentFormat.OpenXml.Presentation.Slide slide, SlideColorMap map, 
            SlideLayer layoutEntry, SlideLayer masterEntry, PPTXFileInfo info, DocumentNode parentNode)
        {
            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            this.slide = slide;
            this.map = map;
            this.layout = layoutEntry;
            this.master = masterEntry;
            this.info = info;
            this.parentNode = parentNode;

            // An absent attribute keeps the default true, so only an explicit false hides the
            // inherited shapes.
            if (this.slide.ShowMasterShapes != null)
            {
                if (!this.slide.ShowMasterShapes.Value)
                    this.showMasterShapes = false;
            }
        }

        internal DocumentNode ParentNode
        {
            get { return this.parentNode; }
        }

        internal SlideColorMap ColorMap
        {
            get { return this.map; }
        }

        internal SlideLayer Layout
        {
            get { return this.layout; }
        }

        internal SlideLayer Master
        {
            get { return this.master; }
        }

        internal PPTXFileInfo FileInfo
        {
            get { return this.info; }
        }

        internal bool IsLayoutLoading
        {
            get { return this.layoutLoading; }
            private set { this.layoutLoading = value; }
        }

        internal bool IsMasterLayoutLoading
        {
            get { return this.masterLayoutLoading; }
            private set { this.masterLayoutLoading = value; }
        }

        internal Background Background
        {
            get { return this.background; }
            private set { this.background = value; }
        }

        /// <summary>
        /// Resolves a relationship id used by the shape currently being built. While layout or
        /// master shapes load, the lookup goes only to that layer's part. Otherwise the slide part
        /// is tried first, then the layout, then the master, moving on whenever a lookup throws. If
        /// all three throw, the master's exception reaches the caller.
        /// </summary>
        public DocumentFormat.OpenXml.Packaging.OpenXmlPart GetPartById(string relationshipId)
        {
            if (this.IsLayoutLoading)
            {
                if (!this.IsMasterLayoutLoading)
                    return this.Layout.Part.GetPartById(relationshipId);
                else return this.Master.Part.GetPartById(relationshipId);
            }
            else
            {
                try
                {
                    return this.slide.SlidePart.GetPartById(relationshipId);
                }
                catch (System.Exception)
                {
                    try
                    {
                        return this.layout.Part.GetPartById(relationshipId);
                    }
                    catch (System.Exception)
                    {
                        return this.master.Part.GetPartById(relationshipId);
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the slide part to its layout part and from there to the master part, so the
        /// slide part must have a layout and the layout a master.
        /// </summary>
        internal static BackgroundHierarchy CreateBackgroundHierarchy(
            DocumentFormat.OpenXml.Packaging.SlidePart slidePart, PPTXFileInfo info, DocumentNode parentNode)
        {
            DocumentFormat.OpenXml.Packaging.SlideMasterPart masterPart = slidePart.SlideLayoutPart.SlideMasterPart;
            DocumentFormat.OpenXml.Presentation.SlideMaster master = masterPart.SlideMaster;

            // The master layer is always created with true for showing master shapes.
            SlideLayer masterLayer = SlideLayer.Create(true, master.CommonSlideData, slidePart.SlideLayoutPart.SlideMasterPart);

            // Mappings are set up in order: the master's map first, then the layout override, then
            // the slide override. Each later call is applied to the same map after the earlier
            // ones.
            SlideColorMap map = new SlideColorMap(parentNode);
            map.SetupColorMapping(masterPart);

            DocumentFormat.OpenXml.Presentation.SlideLayout layout = slidePart.SlideLayoutPart.SlideLayout;

            // A layout without the ShowMasterShapes attribute counts as showing them.
            SlideLayer layoutLayer = SlideLayer.Create(
                layout.ShowMasterShapes != null ? layout.ShowMasterShapes.Value : true,
                layout.CommonSlideData, slidePart.SlideLayoutPart);
            if (layout.ColorMapOverride != null)
                map.SetupColorMapping(layout.ColorMapOverride.OverrideColorMapping);

            DocumentFormat.OpenXml.Presentation.Slide slide = slidePart.Slide;
            if (slide.ColorMapOverride != null)
                map.SetupColorMapping(slide.ColorMapOverride.OverrideColorMapping);


            BackgroundHierarchy bgr1 = new BackgroundHierarchy(slide, map, layoutLayer, masterLayer, info, parentNode);
            // This builds the background and all shape groups, so the returned object is already
            // populated.
            bgr1.CreateCalculationData();
            return bgr1;
        }

        private void CreateCalculationData()
        {
            // A slide without CommonSlideData gets no background and no shapes, not even inherited
            // ones.
            DocumentFormat.OpenXml.Presentation.CommonSlideData cSldEntry
                = this.slide.CommonSlideData;

            // Load Background Properties
            if (cSldEntry != null)
                this.CreateAllObjectContext(cSldEntry);
        }

        //Sets up data context of CommonSlideData.

        private void CreateAllObjectContext(DocumentFormat.OpenXml.Presentation.CommonSlideData cSldEntry)
        {
            // Background fallback goes slide, then layout, then master, and bgSource records which
            // of them supplied it. For example, if only the master has a background, both null
            // checks pass and the source ends as MasterElement.
            BackgroundSource bgSource = BackgroundSource.SlideElement;
            DocumentFormat.OpenXml.Presentation.Background a1bg
                = cSldEntry.Background;

            if (a1bg == null)
            {
                a1bg = this.layout.Background;
                bgSource = BackgroundSource.LayoutElement;
            }

            if (a1bg == null)
            {
                a1bg = this.master.Background;
                bgSource = BackgroundSource.MasterElement;
            }

            // With no background anywhere, nothing is appended for it and the Background property
            // stays null.
            if (a1bg != null)
            {
                this.Background = Background.CreateBackground(a1bg, this, bgSource, null);
                // Everything is appended to FileInfo in the same order: background, master shapes,
                // layout shapes, then the slide's own shapes.
                this.FileInfo.AppendChild(this.Background.PPTXBindingElement.BindingElement);
            }

            DocumentFormat.OpenXml.Presentation.ShapeTree shapeTreeEntry;

            // Master shapes need both the layout and the slide to allow them. Layout shapes,
            // below, only need the slide's permission.
            if (this.layout.ShowMasterShapes && this.showMasterShapes)
            {
                shapeTreeEntry = this.master.ShapeTree;
                if (shapeTreeEntry != null)
                {
                    // Both flags are set before CreateGroupShape because the shape builders call
                    // GetPartById while they are created. Image and other relationship ids in the
                    // master tree must resolve against the master part.
                    this.IsLayoutLoading = true;
                    this.IsMasterLayoutLoading = true;
                    ShapeElement GrfContext = GroupShapeElement.CreateGroupShape(shapeTreeEntry, this, null);
                    GrfContext.Name = "Master Layout";

                    this.FileInfo.AppendChild(GrfContext.BindingElement);
                }
            }

            if (this.showMasterShapes)
            {
                shapeTreeEntry = this.layout.ShapeTree;
                if (shapeTreeEntry != null)
                {
                    this.IsLayoutLoading = true;
                    // The master flag is cleared so that GetPartById now uses the layout part.
                    this.IsMasterLayoutLoading = false;
                    ShapeElement GrfContext = GroupShapeElement.CreateGroupShape(shapeTreeEntry, this, null);
                    GrfContext.Name = "Layout -> Slide";

                    this.FileInfo.AppendChild(GrfContext.BindingElement);
                }
            }
            // Reset before the slide's own tree, so its lookups start at the slide part again.
            // Without this, slide shapes would resolve ids against the layout or master.
            this.IsLayoutLoading = false;
            this.IsMasterLayoutLoading = false;

            shapeTreeEntry = cSldEntry.ShapeTree;
            if (shapeTreeEntry != null)
            {
                ShapeElement rootGShape = GroupShapeElement.CreateGroupShape(shapeTreeEntry, this, null);
                rootGShape.Name = "Root ShapeTree";
                this.FileInfo.AppendChild(rootGShape.BindingElement);
            }
        }
    }
    #endregion

    #region GroupShape
    /// <summary>
    /// Group transform holding two rectangles: BoundingBox is where the group sits on its parent,
    /// and ChildBoundingBox is the coordinate space its children are written in.
    /// </summary>
    internal class GroupShape : CoordinateElement
    {
        /// <summary>
        /// Created as an all-zero box and only filled by LoadTransformInfo; a zero width or height
        /// makes SetUp fall back to a ratio of 1.
        /// </summary>
        private CoordinateMapping bound;

        /// <summary>
        /// Both ratios stay 1 until SetUp runs, so Calc_X and Calc_Y return their input unchanged
        /// before that.
        /// </summary>
        private double ratioX = 1d;

        private double ratioY = 1d;

        private GroupShape()
        {
            this.ChildBoundingBox = new CoordinateMapping(0.0, 0.0, 0.0, 0.0);
        }

        public CoordinateMapping ChildBoundingBox
        {
            get { return this.bound; }
            private set { this.bound = value; }
        }

        public static GroupShape CreateGroupShape(DocumentFormat.OpenXml.Drawing.TransformGroup transform)
        {
            GroupShape elm = new GroupShape();
            elm.LoadTransformInfo(transform);
            return elm;
        }

        /// <summary>
        /// Loads the 2d transform information.
        /// </summary>
        /// <param name="transform">The A:xfrm node..</param>
        public void LoadTransformInfo(DocumentFormat.OpenXml.Drawing.TransformGroup transform)
        {
            // A missing xfrm leaves every box, rotation and flip at its current value, and each
            // attribute below is copied only when present. Offsets and extents are passed through
            // PPTXUtil.HundredPercForm before they are stored.
            if (transform == null)
                return;

            if (transform.Offset != null)
            {
                if (transform.Offset.X != null)
                    this.BoundingBox.Left = PPTXUtil.HundredPercForm((long)transform.Offset.X);
                if (transform.Offset.Y != null)
                    this.BoundingBox.Top = PPTXUtil.HundredPercForm((long)transform.Offset.Y);
            }

            if (transform.Extents != null)
            {
                if (transform.Extents.Cx != null)
                    this.BoundingBox.Width = PPTXUtil.HundredPercForm((long)transform.Extents.Cx);
                if (transform.Extents.Cy != null)
                    this.BoundingBox.Height = PPTXUtil.HundredPercForm((long)transform.Extents.Cy);
            }

            if (transform.ChildOffset != null)
            {
                if (transform.ChildOffset.X != null)
                    this.ChildBoundingBox.Left = PPTXUtil.HundredPercForm((long)transform.ChildOffset.X);
                if (transform.ChildOffset.Y != null)
                    this.ChildBoundingBox.Top = PPTXUtil.HundredPercForm((long)transform.ChildOffset.Y);
            }

            if (transform.ChildExtents != null)
            {
                if (transform.ChildExtents.Cx != null)
                    this.ChildBoundingBox.Width = PPTXUtil.HundredPercForm((long)transform.ChildExtents.Cx);
                if (transform.ChildExtents.Cy != null)
                    this.ChildBoundingBox.Height = PPTXUtil.HundredPercForm((long)transform.ChildExtents.Cy);
            }

            if (transform.Rotation != null)
                this.RotationAngle = PPTXUtil.ConvertPPTXRotationAngleToDegree(transform.Rotation.Value);
            if (transform.HorizontalFlip != null)
                this.FlipHorizontal = transform.HorizontalFlip.Value;
            if (transform.VerticalFlip != null)
                this.FlipVertical = transform.VerticalFlip.Value;
        }

        /// <summary>
        /// Maps a child's box from the group's child space into the group's own space: it subtracts
        /// the child offset, scales by outer size over child size, and adds the outer offset.
        /// Example: the group Left is 100 and Width 200, with child Left 0 and Width 400, so ratioX
        /// is 0.5. A child at Left 40 and Width 80 becomes Left 120 and Width 40. The child's box
        /// is changed in place, so each child should pass through once.
        /// </summary>
        public void SetUp(CoordinateElement grfContext)
        {
            // A child extent of zero or less gives ratio 1 instead of dividing by zero.
            this.ratioX = (this.ChildBoundingBox.Width > 0)
                ? this.BoundingBox.Width / this.ChildBoundingBox.Width : 1.0;

            this.ratioY = (this.ChildBoundingBox.Height > 0)
                ? this.BoundingBox.Height / this.ChildBoundingBox.Height : 1.0;

            grfContext.BoundingBox.Left =
                (grfContext.BoundingBox.Left - this.ChildBoundingBox.Left) * this.ratioX + this.BoundingBox.Left;

            grfContext.BoundingBox.Top =
                (grfContext.BoundingBox.Top - this.ChildBoundingBox.Top) * this.ratioY + this.BoundingBox.Top;

            grfContext.BoundingBox.Width *= this.ratioX;
            grfContext.BoundingBox.Height *= this.ratioY;
        }

        /// <summary>
        /// Scales only, with no offset, so it suits lengths such as widths or radii rather than
        /// positions.
        /// </summary>
        public double Calc_X(double x)
        {
            return x * this.ratioX;
        }

        public double Calc_Y(double y)
        {
            return y * this.ratioY;
        }
    }
    #endregion

    #region ShapeStyle
    /// <summary>
    /// Paragraph indentation with three optional parts; a null part means the indentation does not
    /// set that value.
    /// </summary>
    internal class ShapeStyle
    {
        public ShapeStyle()
        {
            this.Left = null;
            this.Right = null;
            this.FirstLine = null;
        }

        public QEDStyle Left { get; set; }

        public QEDStyle Right { get; set; }

        public QEDStyle FirstLine { get; set; }

        /// <summary>
        /// Reads a Wordprocessing Indentation, whose values are in twentieths of a point. Each
        /// value is divided by 20 and multiplied by PPTXUtil.ScaleFactor, so 720 becomes 36 times
        /// ScaleFactor. The result is added to markerStyle as one Indentation binding.
        /// </summary>
        public static void Convert(MarkerStyle markerStyle, DocumentFormat.OpenXml.Wordprocessing.Indentation spIndentation
            , System.Windows.FlowDirection dir, bool alsoSetOriginalValue)
        {
            ShapeStyle indent = new ShapeStyle();
            if (spIndentation.Left != null)
            {
                if (spIndentation.Left.HasValue)
                {
                    indent.Left = new QEDStyle(PPTXUtil.Convert(spIndentation.Left.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                }
            }

            if (spIndentation.Right != null)
            {
                if (spIndentation.Right.HasValue)
                {
                    indent.Right = new QEDStyle(PPTXUtil.Convert(spIndentation.Right.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                }
            }

            // Start and End are read after Left and Right, so they overwrite them. Their side
            // depends on direction: in right-to-left text Start fills Right and End fills Left.
            if (spIndentation.Start != null)
            {
                if (spIndentation.Start.HasValue)
                {
                    if (dir == FlowDirection.RightToLeft)
                    {
                        indent.Right = new QEDStyle(PPTXUtil.Convert(spIndentation.Start.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                    }
                    else
                    {
                        indent.Left = new QEDStyle(PPTXUtil.Convert(spIndentation.Start.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                    }
                }
            }

            if (spIndentation.End != null)
            {
                if (spIndentation.End.HasValue)
                {
                    if (dir == FlowDirection.RightToLeft)
                    {
                        indent.Left = new QEDStyle(PPTXUtil.Convert(spIndentation.End.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                    }
                    else
                    {
                        indent.Right = new QEDStyle(PPTXUtil.Convert(spIndentation.End.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                    }
                }
            }

            // Hanging takes precedence over FirstLine and is stored negated. For example, a
            // hanging value of 360 becomes -18 times ScaleFactor.
            if (spIndentation.Hanging != null && spIndentation.Hanging.HasValue)
            {
                indent.FirstLine = new QEDStyle(-(PPTXUtil.Convert(spIndentation.Hanging.Value) / 20.0) * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
            }
            else if (spIndentation.FirstLine != null)
            {
                if (spIndentation.FirstLine.HasValue)
                {
                    indent.FirstLine = new QEDStyle(PPTXUtil.Convert(spIndentation.FirstLine.Value) / 20.0 * PPTXUtil.ScaleFactor, alsoSetOriginalValue);
                }
            }

            // The setter is added even when no attribute was present, carrying a style whose three
            // parts are all null.
            markerStyle.Setters.Add(BindStyle.CreateBindingContainer(BindingObject.Indentation, indent, false, alsoSetOriginalValue));
        }

        /// <summary>
        /// When either value is not a ShapeStyle, a clone of the other style is returned unchanged.
        /// Otherwise each of the three parts is merged by QEDStyle.CustomizeNewValueType.
        /// </summary>
        public static BindStyle Combine(BindStyle bStyle_1, BindStyle bStyle_2)
        {
            ShapeStyle first = bStyle_1.Value as ShapeStyle;
            if (first == null)
                return bStyle_2.Clone();

            ShapeStyle second = bStyle_2.Value as ShapeStyle;
            if (second == null)
                return bStyle_1.Clone();

            ShapeStyle combined = new ShapeStyle();
            combined.Left = QEDStyle.CustomizeNewValueType(first.Left, second.Left);
            combined.Right = QEDStyle.CustomizeNewValueType(first.Right, second.Right);
            combined.FirstLine = QEDStyle.CustomizeNewValueType(first.FirstLine, second.FirstLine);
            return BindStyle.CreateBindingContainer(BindingObject.Indentation, iF);
        }
    }
    #endregion
}
