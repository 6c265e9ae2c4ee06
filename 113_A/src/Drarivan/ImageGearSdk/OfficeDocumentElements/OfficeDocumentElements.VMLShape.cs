/*
 * Turns WordprocessingML drawings and VML rectangles into layout elements inside a paragraph's
 * layout container. RectangleVMLElement builds one basic shape with fill, stroke and dash taken
 * from the rectangle's attributes and its style map, and may mark it as floating. DWPVMLElements
 * walks a Drawing: an Inline goes in the text flow, while an Anchor's content is first added as
 * ordinary inlines. Those new inlines are then moved into a fixed-size group that gets the
 * anchor's page position and wrapping. Sizes and distances in EMUs are divided by 9525, which
 * turns EMUs into 96-DPI pixels (914400 EMU gives 96).
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Drarivan.ImageGearSdk;
using Drarivan.ImageGearProSdk.Vector;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Rectangle = DocumentFormat.OpenXml.Vml.Rectangle;
using Graphic = DocumentFormat.OpenXml.Drawing.Graphic;
using GraphicData = DocumentFormat.OpenXml.Drawing.GraphicData;
using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;

namespace Drarivan.ImageGearSdk.OfficeDocumentElements
{
    #region Elements

    #region VML
    /// <summary>
    /// Layout element for a VML rectangle; the inherited base computes Attributes, Pos, Size,
    /// Container and StrokeDashArray, and BuildLayoutTree adds the drawn shape on top.
    /// </summary>
    internal class RectangleVMLElement : VMLShapeElementImageQ
    {
        public RectangleVMLElement( Rectangle vmlRectangle, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement, VMLShapeElementImageQ baseElement )
            : base( vmlRectangle, parentLayoutContainer, vmlElementStyleMap, parentImageQElement, baseElement )
        {
            // Kept so BuildLayoutTree and CreateVMLElementStyleMap can read the raw Filled,
            // Stroked, coordinate and colour attributes.
            this.m_vmlRectangle = vmlRectangle;
        }

        /// <summary>
        /// Entry point for a rectangle found in a paragraph: construct with no base element, build,
        /// then append its container to the parent as one inline.
        /// </summary>
        public static void CreateAndAddElement( Rectangle vmlRectangle, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            RectangleVMLElement rectangle = new RectangleVMLElement( vmlRectangle, parentLayoutContainer, vmlElementStyleMap, parentImageQElement, null );
            // Must run before AddInline so the container already holds the shape when the
            // paragraph receives it.
            rectangle.BuildLayoutTree();

            // Add this shape to the parent element (paragraph)
            parentLayoutContainer.AddInline( rectangle.Container );
        }

        public override void BuildLayoutTree()
        {
            // The base build runs first so Attributes, Pos, Size and Container are ready for the
            // code below.
            base.BuildLayoutTree();

            // Missing fill colour defaults to white and missing stroke colour to black; a null
            // brush means the shape is not filled.
            Color fillColor = Attributes.FillColor ?? Colors.White;
            // Filled defaults to true when absent, so only an explicit false gives a null brush.
            SolidColorBrush fillBrush = (this.m_vmlRectangle.Filled == null || this.m_vmlRectangle.Filled.Value) ? new SolidColorBrush( fillColor ) : null;
            Color stroke = Attributes.StrokeColor ?? Colors.Black;
            double strokeWidth = this.Attributes.StrokeWeight;
            // Stroked also defaults to true; a stroked shape gets at least 1 unit of width (a
            // weight of 0.25 becomes 1), and an unstroked one gets 0.
            if (this.m_vmlRectangle.Stroked == null || this.m_vmlRectangle.Stroked.Value)
            {
                if (strokeWidth < 1)
                    strokeWidth = 1;
            }
            else
                strokeWidth = 0;
            
            // The shape uses the element's own position and size, so a rectangle at (10, 20) sized
            // 100 by 50 gets that exact layout rect.
            BasicShapeElement shapeElement = BasicShapeElement.CreateBasicShapeLayout( this.Container.BindingElement.LayoutContext, null, new LayoutRect( this.Pos.X, this.Pos.Y, this.Size.Width, this.Size.Height ), fillBrush );

            // With zero width no stroke colour or width is set, so only the fill is drawn.
            if (strokeWidth != 0)
            {
                shapeElement.LineStroke = stroke;
                shapeElement.LineWidth = strokeWidth;
            }

            this.Container.Add( shapeElement );

            // The stroke is counted twice because it lies on both edges: width 100 with stroke 1
            // gives DecrementCursor(98, 2, 2).
            this.IncrementCursor( shapeElement );

            double offsetWidth = 2.0 * strokeWidth;
            this.DecrementCursor( this.Size.Width - offsetWidth, offsetWidth, offsetWidth );

            // The dash pattern is scaled by the final stroke width, so an unstroked shape passes 0
            // here.
            shapeElement.LineDash = PresentationCommon.GetLineStrokeDash( this.StrokeDashArray, strokeWidth );


            // Only shapes with no text wrapping can float; any other wrap type keeps the shape
            // inline.
            if( this.Attributes.WrapType == VMLElementStyleMap.WrapTypes.None )
            {
                // A nested shape floats only if its base element's container floats, and a
                // top-level shape always floats. The parent paragraph is then flagged to render as
                // a drawing.
                if( this.BaseElement == null || this.BaseElement.Container.IsFloater )
                {
                    this.Container.IsFloater = true;
                    this.ParentParagraph.TextFlags |= OfficeLayoutTextFlags.MustRenderAsDrawing;
                }
            }
            
        }

        /// <summary>
        /// Builds the style map from the style string, then adds the coordinate, fill and stroke
        /// attributes as separate entries under their own keys.
        /// </summary>
        protected override VMLElementStyleMap CreateVMLElementStyleMap()
        {
            VMLElementStyleMap styleMap = new VMLElementStyleMap( (string)this.m_vmlRectangle.Style );
            styleMap.StyleValues.Add( DWStyleSwitches.CoordSize, (string)this.m_vmlRectangle.CoordinateSize );
            styleMap.StyleValues.Add( PAStyleSwitches.coordorigin, (string)this.m_vmlRectangle.CoordinateOrigin );
            styleMap.StyleValues.Add( StyleSwitches.FillColor, (string)this.m_vmlRectangle.FillColor );
            styleMap.StyleValues.Add( DWStyleSwitches.StrokeColor, (string)this.m_vmlRectangle.StrokeColor );
            styleMap.StyleValues.Add( DWStyleSwitches.StrokeWeight, (string)this.m_vmlRectangle.StrokeWeight );

            // Runs after the Add calls, so it overwrites the coordinate entries those calls just
            // made.
            AddCoordSizeAndOrigin( styleMap ) ;

            return styleMap;
        }

        /// <summary>
        /// If either coordinate attribute is present, the missing one is set to its default so both
        /// hold real values. If both are absent, the entries keep the values added in
        /// CreateVMLElementStyleMap.
        /// </summary>
        private void AddCoordSizeAndOrigin( VMLElementStyleMap styleMap )
        {
            if( ( this.m_vmlRectangle.CoordinateSize != null ) || ( this.m_vmlRectangle.CoordinateOrigin != null ) )
            {
                if (this.m_vmlRectangle.CoordinateOrigin != null)
                    styleMap.StyleValues[PAStyleSwitches.coordorigin] = (string)this.m_vmlRectangle.CoordinateOrigin;
                else
                    styleMap.StyleValues[PAStyleSwitches.coordorigin] = DWStyleSwitches.DefaultCoordOrigin;

                if (this.m_vmlRectangle.CoordinateSize != null)
                    styleMap.StyleValues[DWStyleSwitches.CoordSize] = (string)this.m_vmlRectangle.CoordinateSize;
                else
                    styleMap.StyleValues[DWStyleSwitches.CoordSize] = DWStyleSwitches.DefaultCoordSize;
            }
        }
  
        private DocumentFormat.OpenXml.Vml.Rectangle m_vmlRectangle;
    }

    /// <summary>
    /// Static helpers that bring a WordprocessingML Drawing into the layout tree, as inline content
    /// or as a grouped floating block.
    /// </summary>
    internal static class DWPVMLElements
    {
        /// <summary>
        /// Inline takes priority. Anchor is read only when there is no Inline, and a drawing with
        /// neither adds nothing.
        /// </summary>
        public static void BuildLayoutTree( DocumentFormat.OpenXml.Wordprocessing.Drawing drawing, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            Inline inlineData = drawing.Inline;
            if( inlineData != null )
                AddInlineToLayout( inlineData, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
            else
            {
                Anchor anchorData = drawing.Anchor;
                if( anchorData != null )
                    AddAnchorToFloatingLayout( anchorData, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
            }
        }
        
        /// <summary>
        /// Adds each Graphic child of an inline to the flow, using the extent in pixels as the
        /// size.
        /// </summary>
        private static void AddInlineToLayout( Inline inlineData, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            // If there is no Extent, -1 stands for unknown width and height and is passed on.
            int width = -1;
            int height = -1;

            DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent extents = inlineData.Extent;
            if( extents != null )
            {
                // Integer division cuts off fractions, so cx 952500 gives 100 and cx 9524 gives 0.
                width = OfficeUnitHelper.ParseInt32( (string)extents.Cx ) / 9525;
                height = OfficeUnitHelper.ParseInt32( (string)extents.Cy ) / 9525;
            }

            foreach( OpenXmlElement element in inlineData.Elements() )
            {
                Graphic graphicData = element as Graphic;
                if( graphicData != null )
                    AddGraphicDataToLayout( graphicData.GraphicData, width, height, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
            }
        }

        /// <summary>
        /// Loads the anchor's content as inlines, then gathers everything it added into one
        /// fixed-size group and gives that group a position and wrapping.
        /// </summary>
        private static void AddAnchorToFloatingLayout( DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor anchorData, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            PositionAnchor vertAnchor = null;
            PositionAnchor horizAnchor = null;
            OfficeLayoutWrapping wrapping = null;
            int iWidth = -1;
            int iHeight = -1;

            // The inline count taken before loading marks where the anchor's own items start; the
            // grouping below depends on it.
            int iLayoutItems = parentLayoutContainer.Inlines.Count;

            DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent extents = anchorData.Extent;
            if( extents != null )
            {
                iWidth = OfficeUnitHelper.ParseInt32( (string)extents.Cx ) / 9525;
                iHeight = OfficeUnitHelper.ParseInt32( (string)extents.Cy ) / 9525;
            }
            // The anchor's distances from text, converted to pixels. They are the fallbacks for
            // the wrap helpers when a wrap element sets no distance of its own.
            OuterMarginPadding marginPadding = new OuterMarginPadding( null );
            if (anchorData.DistanceFromLeft != null)
            {
                if( anchorData.DistanceFromLeft.HasValue )
                    marginPadding.Left = anchorData.DistanceFromLeft.Value / 9525;
            }
            if( anchorData.DistanceFromTop != null )
            {
                if( anchorData.DistanceFromTop.HasValue )
                    marginPadding.Top = (uint)anchorData.DistanceFromTop / 9525;
            }
            if( anchorData.DistanceFromRight != null )
            {
                if( anchorData.DistanceFromRight.HasValue )
                    marginPadding.Right = (uint)anchorData.DistanceFromRight / 9525;
            }
            if( anchorData.DistanceFromBottom != null )
            {
                if( anchorData.DistanceFromBottom.HasValue )
                    marginPadding.Bottom = (uint)anchorData.DistanceFromBottom / 9525;
            }


            // Fills the position anchors and wrapping through ref parameters and adds graphics as
            // inlines to the parent.
            AddAnchorItemsToFloatingLayout( ref horizAnchor, ref vertAnchor, ref wrapping, anchorData.Elements(), 
                                            anchorData, marginPadding, iWidth, iHeight, parentLayoutContainer, vmlElementStyleMap, parentImageQElement ); 

            //=======================================================================//
            // move the loaded inlines out of the paragraph, group them and add the 
            // anchor positional data (page based).
            if( parentLayoutContainer.Inlines.Count > iLayoutItems )
            {
                // Example: 3 inlines before and 2 added. Index 3 is replaced by the group holding
                // that inline, then index 4 is removed and added to the group, so the parent ends
                // with 4 inlines.
                InlineElement imageLayout = parentLayoutContainer.Inlines[iLayoutItems];
                LayoutContainer groupForShapes = LayoutContainer.CreateLayout( parentLayoutContainer.BindingElement.LayoutContext );
                parentLayoutContainer.ReplaceInline( iLayoutItems++, groupForShapes );
                groupForShapes.Add( imageLayout );
                groupForShapes.HasFixedSize = true;
                // The end is re-read on each pass because RemoveInline shrinks the list while
                // iLayoutItems stays the same.
                while( iLayoutItems < parentLayoutContainer.Inlines.Count )
                {
                    imageLayout = parentLayoutContainer.Inlines[iLayoutItems];
                    parentLayoutContainer.RemoveInline( iLayoutItems );
                    groupForShapes.Add( imageLayout );
                }

                // The group gets a position and floats only when both horizontal and vertical
                // anchors were found; otherwise it stays in the flow as a fixed-size group.
                if( vertAnchor != null && horizAnchor != null )
                {
                    foreach( LayoutElement inlineElement in groupForShapes )
                    {
                        // Text elements in a positioned group are tagged so they are drawn as
                        // formatted text together with the shapes.
                        TextCoreElement textElement = inlineElement as TextCoreElement;
                        if( textElement != null )
                            textElement.SetLayoutNotationAttribute<string>( "VectorMashupType", "FormattedText" );
                    }

                    groupForShapes.PositionX = horizAnchor;
                    groupForShapes.PositionY = vertAnchor;
                    groupForShapes.Wrapping = wrapping;
                    groupForShapes.IsFloater = true;
                    parentLayoutContainer.TextFlags |= OfficeLayoutTextFlags.MustRenderAsDrawing;
                }
                // Set whenever the anchor added anything, even when the group was not positioned.
                parentLayoutContainer.TextFlags |= OfficeLayoutTextFlags.MustRenderAtEnd;
            }
        }

        /// <summary>
        /// Reads the anchor's children in document order, recursing into a chosen AlternateContent
        /// branch. Positions, wrapping and graphics found at any level are written to the shared
        /// ref results and the parent container.
        /// </summary>
        private static void AddAnchorItemsToFloatingLayout( ref PositionAnchor horizAnchor, ref PositionAnchor vertAnchor, ref OfficeLayoutWrapping wrapping, IEnumerable<OpenXmlElement> elements,
                                   Anchor anchorInfo, OuterMarginPadding anchorOffsets, int iWidth, int iHeight, ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            // This flag is set once a position element has loaded wrapping through WrapElement;
            // later wrap elements at this level are then skipped. It is local, so a recursive call
            // starts with it clear.
            bool bHaveWrapping = false;
            foreach( OpenXmlElement element in elements )
            {
                SimplePosition simplePos = element as SimplePosition;
                if( simplePos != null )
                {
                    // A SimplePosition is used only when the anchor's simplePos attribute is true.
                    // It then sets both anchors to absolute page offsets in pixels.
                    if (anchorInfo.SimplePos != null)
                    {
                        if( ( anchorInfo.SimplePos.HasValue ) && anchorInfo.SimplePos.Value )
                        {
                            horizAnchor = new PositionAnchor( (long)simplePos.X / 9525, AnchorRelativity.Page );
                            vertAnchor = new PositionAnchor( (long)simplePos.Y / 9525, AnchorRelativity.Page );
                        }
                    }
                }
                else if( element is DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition )
                {
                    // Wrapping must be known before the position is computed because top/bottom
                    // wrapping changes it. So the first position element scans the sibling list
                    // for a wrap element ahead of time.
                    if( wrapping == null )
                    {
                        wrapping = WrapElement( elements, anchorInfo, anchorOffsets, parentLayoutContainer );
                        bHaveWrapping = true;
                    }

                    // The pixel width, or -1 when no extent was given, goes in so alignment can
                    // take the object's size into account.
                    horizAnchor = PositionAnchor.GetHorizPositionAnchor( (HorizontalPosition)element, iWidth, wrapping != null && wrapping.IsTopOrBottom,
                                                                         parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
                }
                else if (element is VerticalPosition)
                {
                    if (wrapping == null)
                    {
                        wrapping = WrapElement( elements, anchorInfo, anchorOffsets, parentLayoutContainer );
                        bHaveWrapping = true;
                    }

                    vertAnchor = PositionAnchor.GetVertPositionAnchor((VerticalPosition)element, iHeight, wrapping != null && wrapping.IsTopOrBottom,
                                                                      parentLayoutContainer, vmlElementStyleMap, parentImageQElement);
                }
                else if( !bHaveWrapping && element is WrapNone )
                {
                    // A no-wrap object goes above the text unless behindDoc is true, in which case
                    // it goes behind the text. The zero margins mean no text clearance.
                    if( ( (DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone)element != null ) && ( ( anchorInfo.BehindDoc == null ) || ( (bool)anchorInfo.BehindDoc == false ) ) )
                        wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.AboveText, 0, 0, 0, 0 );
                    else
                        wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.BehindText, 0, 0, 0, 0 );
                }
                else if( !bHaveWrapping && element is WrapTopBottom )
                    wrapping = AddWrapAroundTopBottom((WrapTopBottom)element, anchorOffsets, parentLayoutContainer );
                else if( !bHaveWrapping && element is WrapSquare )
                    wrapping = AddWrapAroundSquare((WrapSquare)element, anchorOffsets, parentLayoutContainer );
                else if( !bHaveWrapping && element is WrapTight )
                    wrapping = AddWrapAroundTight((WrapTight)element, anchorOffsets, parentLayoutContainer );
                else if( !bHaveWrapping && element is WrapThrough )
                    wrapping = AddWrapAroundThrough((WrapThrough)element, anchorOffsets, parentLayoutContainer );
                else if (element is AlternateContent )
                {
                    // Only the branch chosen by SelectAlternateContent is searched; if none is
                    // chosen, this element adds nothing.
                    OpenXmlCompositeElement lookFor = LayoutElement.SelectAlternateContent( (AlternateContent)element );
                    if( lookFor != null )
                        AddAnchorItemsToFloatingLayout( ref horizAnchor, ref vertAnchor, ref wrapping, lookFor.Elements(), anchorInfo, anchorOffsets, iWidth, iHeight, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
                }
                else if (element is Graphic)
                    AddGraphicDataToLayout(((Graphic)element).GraphicData, iWidth, iHeight, parentLayoutContainer, vmlElementStyleMap, parentImageQElement);
            }
        }
        /// <summary>
        /// Returns the wrapping for the first wrap element in the list, or null if there is none.
        /// </summary>
        private static OfficeLayoutWrapping WrapElement( IEnumerable<OpenXmlElement> elements, Anchor anchorInfo, OuterMarginPadding anchorOffsets,
                                                         ILayoutContainer parentLayoutContainer )
        {
            OfficeLayoutWrapping wrapping = null;
            foreach( OpenXmlElement element in elements )
            {
                if( element is WrapNone )
                {
                    if( ( (DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone)element != null ) && ( ( anchorInfo.BehindDoc == null ) || ( (bool)anchorInfo.BehindDoc == false ) ) )
                        wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.AboveText, 0, 0, 0, 0 );
                    else
                        wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.BehindText, 0, 0, 0, 0 );
                    // The first wrap element wins; any others in the list are ignored.
                    break;
                }
                else if (element is WrapTopBottom)
                { wrapping = AddWrapAroundTopBottom((WrapTopBottom)element, anchorOffsets, parentLayoutContainer); break; }
                else if (element is WrapSquare)
                { wrapping = AddWrapAroundSquare((WrapSquare)element, anchorOffsets, parentLayoutContainer); break; }
                else if (element is WrapTight)
                { wrapping = AddWrapAroundTight((WrapTight)element, anchorOffsets, parentLayoutContainer); break; }
                else if (element is WrapThrough)
                { wrapping = AddWrapAroundThrough((WrapThrough)element, anchorOffsets, parentLayoutContainer); break; }
            }
            return wrapping;
        }
        /// <summary>
        /// Top and bottom clearances come from the wrap element's own distances when set, and
        /// otherwise from the anchor's distances. Left and right both use the page's horizontal
        /// margin.
        /// </summary>
        private static OfficeLayoutWrapping AddWrapAroundTopBottom(WrapTopBottom wrapType, OuterMarginPadding anchorOffsets, ILayoutContainer parentLayoutContainer )
        {
            double top = anchorOffsets.Top ?? 0;
            if( wrapType.DistanceFromTop != null )
            {
                if( wrapType.DistanceFromTop.HasValue)
                    top = wrapType.DistanceFromTop / 9525;
            }
            double bottom = anchorOffsets.Bottom ?? 0;
            if( wrapType.DistanceFromBottom != null )
            {
                if( wrapType.DistanceFromBottom.HasValue )
                    bottom = wrapType.DistanceFromBottom / 9525;
            }
            OfficeDocumentPageSetup setup = parentLayoutContainer.BindingElement.LayoutContext.LayoutOptions.PageSetup;
            // Example: distT 95250 gives a top of 10 pixels; if distT is missing, the anchor's top
            // distance or 0 is used.
            OfficeLayoutWrapping wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.TopAndBottom, setup.HorizontalMargin, top, setup.HorizontalMargin, bottom );
            return wrapping;
        }
        /// <summary>
        /// Square wrap: every side starts from the anchor's distance, then the wrap element's own
        /// distances override it where the wrap side allows.
        /// </summary>
        private static OfficeLayoutWrapping AddWrapAroundSquare( WrapSquare wrapAround, OuterMarginPadding anchorOffsets, ILayoutContainer parentLayoutContainer )
        {
            // default to both if it doesn't exist
            WrapTextValues side = WrapTextValues.BothSides;

            if( wrapAround.WrapText != null )
            {
                if (wrapAround.WrapText.HasValue)
                    side = wrapAround.WrapText.Value;
            }
            OfficeDocumentPageSetup setup = parentLayoutContainer.BindingElement.LayoutContext.LayoutOptions.PageSetup;
            double left, right, top, bottom;

            left = anchorOffsets.Left ?? 0;
            // Left clearance from the wrap element applies only when text wraps on both sides or
            // on the left. Any other side value uses the page's horizontal margin.
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Left:
                    if( wrapAround.DistanceFromLeft != null )
                    {
                        if( wrapAround.DistanceFromLeft.HasValue)
                            left = wrapAround.DistanceFromLeft / 9525;
                    }
                    break;
                default:
                    left = setup.HorizontalMargin;
                    break;
            }

            // Top and bottom are not affected by the wrap side; the wrap element's distance wins
            // whenever it has a value.
            top = anchorOffsets.Top ?? 0;
            if( wrapAround.DistanceFromTop != null )
            {
                if( wrapAround.DistanceFromTop.HasValue )
                    top = wrapAround.DistanceFromTop / 9525;
            }

            right = anchorOffsets.Right ?? 0;
            // Mirrors the left case: both sides or right use the wrap element's distance, and
            // anything else uses the page margin.
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Right:
                    if( wrapAround.DistanceFromRight != null )
                    {
                        if( wrapAround.DistanceFromRight.HasValue )
                            right = wrapAround.DistanceFromRight / 9525;
                    }
                    break;
                default:
                    right = setup.HorizontalMargin;
                    break;
            }

            bottom = anchorOffsets.Bottom ?? 0;
            if( wrapAround.DistanceFromBottom != null )
            {
                if( wrapAround.DistanceFromBottom.HasValue )
                    bottom = wrapAround.DistanceFromBottom / 9525;
            }

            OfficeLayoutWrapping wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.Square, left, top, right, bottom );
            return wrapping;
        }
        /// <summary>
        /// Tight wrap uses the same side rules as square for left and right. It produces a Square
        /// wrapping value and takes top and bottom only from the anchor.
        /// </summary>
        private static OfficeLayoutWrapping AddWrapAroundTight(WrapTight wrapType, OuterMarginPadding anchorOffsets, ILayoutContainer parentLayoutContainer )
        {
            // default to both if it doesn't exist
            WrapTextValues side = WrapTextValues.BothSides;

            if( wrapType.WrapText != null )
            {
                if (wrapType.WrapText.HasValue)
                    side = wrapType.WrapText.Value;
            }

            OfficeDocumentPageSetup setup = parentLayoutContainer.BindingElement.LayoutContext.LayoutOptions.PageSetup;
            double left, right, top, bottom;

            left = anchorOffsets.Left ?? 0;
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Left:
                    if (wrapType.DistanceFromLeft != null)
                    {
                        if (wrapType.DistanceFromLeft.HasValue)
                            left = wrapType.DistanceFromLeft / 9525;
                    }
                    break;
                default: left = setup.HorizontalMargin; break;
            }

            right = anchorOffsets.Right ?? 0;
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Right:
                {
                    if (wrapType.DistanceFromRight != null)
                    {
                        if (wrapType.DistanceFromRight.HasValue)
                            right = wrapType.DistanceFromRight / 9525;
                    }
                    break;
                }
                default:
                    right = setup.HorizontalMargin;
                    break;
            }
            // This element type's top and bottom distances are not read, so the anchor's
            // distances, or 0, are used.
            top = anchorOffsets.Top ?? 0;
            bottom = anchorOffsets.Bottom ?? 0;

            OfficeLayoutWrapping wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.Square, left, top, right, bottom );
            return wrapping;
        }
        /// <summary>
        /// Through wrap computes its values exactly like tight wrap and also produces a Square
        /// wrapping value.
        /// </summary>
        private static OfficeLayoutWrapping AddWrapAroundThrough(WrapThrough wrapType, OuterMarginPadding anchorOffsets, ILayoutContainer parentLayoutContainer )
        {
            // default to both if it doesn't exist
            WrapTextValues side = WrapTextValues.BothSides;

            if( wrapType.WrapText != null )
            {
                if (wrapType.WrapText.HasValue)
                    side = wrapType.WrapText.Value;
            }

            OfficeDocumentPageSetup setup = parentLayoutContainer.BindingElement.LayoutContext.LayoutOptions.PageSetup;
            double left, right, top, bottom;

            left = anchorOffsets.Left ?? 0;
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Left:
                    if( wrapType.DistanceFromLeft != null )
                    {
                        if(wrapType.DistanceFromLeft.HasValue)
                            left = wrapType.DistanceFromLeft / 9525;
                    }
                    break;
                default: left = setup.HorizontalMargin; break;
            }

            right = anchorOffsets.Right ?? 0;
            switch( side )
            {
                case WrapTextValues.BothSides:
                case WrapTextValues.Right:
                    if( wrapType.DistanceFromRight != null )
                    {
                        if (wrapType.DistanceFromRight.HasValue)
                            right = wrapType.DistanceFromRight / 9525;
                    }
                    break;
                default:
                    right = setup.HorizontalMargin;
                    break;
            }
            // Only the anchor's distances are used for top and bottom here, just as in the tight
            // case.
            top = anchorOffsets.Top ?? 0;
            bottom = anchorOffsets.Bottom ?? 0;

            OfficeLayoutWrapping wrapping = new OfficeLayoutWrapping( OfficeLayoutWrappingValue.Square, left, top, right, bottom );
            return wrapping;
        }

        /// <summary>
        /// Receives the caller's pixel width and height as drawingLayoutDpiX and drawingLayoutDpiY
        /// and passes them unchanged to picture layout and to nested graphics.
        /// </summary>
        private static void AddGraphicDataToLayout( GraphicData graphicData, int drawingLayoutDpiX, int drawingLayoutDpiY,
                                                ILayoutContainer parentLayoutContainer, IHasXmlAttributes vmlElementStyleMap, DocumentElementBase parentImageQElement )
        {
            // A Graphic with no GraphicData child adds nothing.
            if( graphicData == null )
                return;

            foreach( OpenXmlElement element in graphicData )
            {
                Picture picture = element as Picture;
                if( picture != null )
                {
                    // A picture whose layout cannot be built comes back null and is skipped, so
                    // nothing is appended for it.
                    InlineElement pictureElement = PictureLayoutHelper.CreatePictureLayout( picture, drawingLayoutDpiX, drawingLayoutDpiY, parentLayoutContainer.BindingElement.LayoutContext, vmlElementStyleMap, parentImageQElement );
                    if( pictureElement != null )
                        parentLayoutContainer.AddInline( pictureElement );
                }
                else
                {
                    // A nested inline, anchor or graphic inside graphic data is handled by the
                    // same helpers, so drawings nested at any depth reach the same parent
                    // container.
                    DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline inlineInfo = element as Inline;
                    if( inlineInfo != null )
                        AddInlineToLayout( inlineInfo, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
                    else if( element is Anchor )
                        AddAnchorToFloatingLayout( (Anchor)element, parentLayoutContainer, vmlElementStyleMap, parentImageQElement );
                    else if (element is Graphic)
                        AddGraphicDataToLayout(((Graphic)element).GraphicData, drawingLayoutDpiX, drawingLayoutDpiY, parentLayoutContainer, vmlElementStyleMap, parentImageQElement);
                }
            }
        }
    }

    #endregion
    #endregion // Elements
}
