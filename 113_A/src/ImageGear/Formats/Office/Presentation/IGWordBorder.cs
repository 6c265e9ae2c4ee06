/*
 * Reads one border edge from an Open XML BorderType (line style, stroke size, spacing offset and
 * colour) and draws it as line-shape paths beside a bordered element. Create gathers the brush and
 * size through GetFromTag and GetBorderSize. The static Process finds or creates a named child
 * line shape, places the edge just outside the element's bounds and lengthens it by the
 * neighbouring borders' CalculatedSize. It then wraps the instance Process, which picks a drawing
 * style by BorderValue, in BeginPath/EndPath. Multi-line styles shift coordinates outward with
 * UpdateCoordForBorderEdge or add a second, suffix-named line shape, and CompareByQuality and Join
 * choose between two competing borders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DocumentFormat.OpenXml.Packaging;
using PresentationDrawing = DocumentFormat.OpenXml.Drawing;
using Word = DocumentFormat.OpenXml.Wordprocessing;
using IGMath = System.Math;
using System.Globalization;

namespace ImageGear.Formats.Office.Presentation
{
    /// <summary>
    /// Holds one edge's style. No member changes the fields after construction, so Clone can share
    /// the same Brush reference.
    /// </summary>
    internal class IGWordBorder : ICloneable
    {
        #region Static fields

        const string _split = "_split";
        const int MinBorderAngleVisibleSize = 6;

        #endregion

        #region Instance fields

        /// <summary>
        /// Solid colour from the theme or the Color attribute, or null when the tag gives neither;
        /// Process casts it to SolidColorBrush.
        /// </summary>
        System.Windows.Media.Brush _brush;
        /// <summary>
        /// Stroke width of one line: the tag's Size, clamped and scaled by
        /// IGDocumentMetrics.PixelsPerPoint in GetBorderSize; zero for Nil/None or when Size is
        /// absent.
        /// </summary>
        double _size;
        /// <summary>
        /// The tag's Space value scaled by PixelsPerPoint. The drawing code here does not read it;
        /// it is exposed as CoordDelta.
        /// </summary>
        double _shapeCoordDelta;
        /// <summary>
        /// Line style. It drives CalculatedSize, the drawing switch in Process and the first
        /// ordering key in CompareByQuality.
        /// </summary>
        Word.BorderValues _borderValue;

        #endregion

        /// <summary>
        /// Private, so instances come only from Create and Clone.
        /// </summary>
        private IGWordBorder(Brush brush, double size, double shapeCoordDelta, Word.BorderValues borderValues)
        {
            this._brush = brush;
            this._size = size;
            this._shapeCoordDelta = shapeCoordDelta;
            this._borderValue = borderValues;

        }

        #region Properties

        public Brush Brush
        {
            get { return _brush; }
        }

        public double Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Full thickness the style takes across the edge, used by the static Process to lengthen
        /// the two neighbouring edges so corners meet. With _size 3: Double gives 9, Triple 15,
        /// small gap 5, medium gap 6, large gap 3+1.5+1 = 5.5, Wave 6+3/√2 ≈ 8.12.
        /// </summary>
        public double CalculatedSize
        {
            get
            {
                switch (BorderValue)
                {
                    // Double line border: two lines and a gap.
                    case Word.BorderValues.Double:
                        // Matches the drawing: two strokes of _size whose centres are 2*_size
                        // apart, which spans 3*_size.
                        return _size * 3.0;

                    // Triple line border: three lines and two gaps.
                    case Word.BorderValues.Triple:
                        // Three strokes with centres 2*_size apart span 5*_size, matching the two
                        // extra lines drawn for Triple.
                        return _size * 5.0;

                    // Thin-thick borders with small gap.
                    case Word.BorderValues.ThinThickSmallGap:
                    case Word.BorderValues.ThickThinSmallGap:
                        // A thin-thick pair with a small gap: with _size 3 this gives 3 + 2 = 5.
                        return _size + _size / 3.0 * 2;

                    // Thin-thick borders with medium gap.
                    case Word.BorderValues.ThinThickMediumGap:
                    case Word.BorderValues.ThickThinMediumGap:
                        return _size * 2;

                    // Thin-thick borders with large gap.
                    case Word.BorderValues.ThinThickLargeGap:
                    case Word.BorderValues.ThickThinLargeGap:
                        // With _size 6 this gives 6 + 3 + 2 = 11.
                        return _size + _size / 2.0 + _size / 3.0;

                    // Zigzag borders.
                    case Word.BorderValues.Wave:
                    case Word.BorderValues.DoubleWave:
                        // A fixed 6.0 plus the stroke's diagonal extent. With _size 2 this gives 6
                        // + 1.414 ≈ 7.41.
                        return 6.0 + _size / IGMath.Sqrt(2);

                    // Every other style, including the thin-thick-thin and 3D styles, counts as a
                    // single stroke of _size.
                    default:
                        return _size;
                }
            }
        }

        public double CoordDelta
        {
            get { return _shapeCoordDelta; }
        }

        public Word.BorderValues BorderValue
        {
            get { return _borderValue; }
        }

        /// <summary>
        /// Nil and None are both treated as "no border" throughout the class.
        /// </summary>
        public bool IsNone
        {
            get
            {
                return _borderValue == Word.BorderValues.Nil ||
                    _borderValue == Word.BorderValues.None;
            }
        }

        #endregion

        /// <summary>
        /// Treats a null border the same as Nil/None, so callers can pass a missing edge directly.
        /// </summary>
        public static bool IsNoBorder(IGWordBorder border)
        {
            if (border != null)
            {
                return border.IsNone;
            }
            return true;
        }

        /// <summary>
        /// Creates an IGWordBorder object from the Word_BorderType object.
        /// </summary>
        /// <param name="tagBorder">Word_BorderType reference</param>
        /// <param name="reader">document reader.</param>
        /// <returns>IGWordBorder object from the Word_BorderType object.</returns>
        public static IGWordBorder Create(Word.BorderType tagBorder, IGDocumentReader reader)
        {
            // A missing or valueless Val attribute becomes Nil, so the tag yields an empty border.
            Word.BorderValues borderValue = (tagBorder.Val == null || !tagBorder.Val.HasValue)
                ? Word.BorderValues.Nil
                : tagBorder.Val.Value;

            if (borderValue == Word.BorderValues.Nil ||
                borderValue == Word.BorderValues.None)
            {
                // Empty borders skip colour and size parsing and carry a null brush with zero size
                // and offset.
                return new IGWordBorder(null, 0.0, 0.0, borderValue);
            }

            double size;
            double shapeCoordDelta;
            // Size and offset come back through out parameters; the brush may be null if the tag
            // has no usable colour.
            Brush brush = GetFromTag(tagBorder, reader, out size, out shapeCoordDelta);
            return new IGWordBorder(brush, size, shapeCoordDelta, borderValue);
        }

        /// <summary>
        /// Adds border by BorderedElement on specified edge.
        /// </summary>
        /// <param name="border">border to draw.</param>
        /// <param name="borderEdgeType">edge of the bordered element.</param>
        /// <param name="currentNode">shape node source.</param>
        /// <param name="borderedElement">Shape or Table or TableRow</param>
        /// <param name="borderedCoords">coordinates of the bordered element.</param>
        /// <param name="namePrefix">уникальный префикс имени вложенной рамки.</param>
        /// <param name="elements"></param>
        /// <param name="currentBorder">left border if horizontal, else top border.</param>
        /// <param name="nextBorder">right border if horizontal, else bottom border.</param>
        public static void Process(
            IGWordBorder border,
            IGBorderEdgeType borderEdgeType, IGXmlElement currentNode, IGXmlElement borderedElement,
            IGElementBounds borderedCoords, string namePrefix,
            List<IGShapeElement> elements, 
            IGWordBorder currentBorder, IGWordBorder nextBorder)
        {
            // The child shape name is the prefix plus the edge name, so each edge of one element
            // gets its own reusable line shape under the same node.
            string elementName = namePrefix + borderEdgeType.ToString();
            if (borderedElement != null)
            {
                // When a bordered element is given, the lookup, removal and creation all work
                // under its parent, among the element's siblings.
                currentNode = borderedElement.ParentNode as IGXmlElement;
            }

            // Border is many times use cache for optimized memory using.
            IGLineShape nestedBorder = IGShapeElement.FindChild<IGLineShape>(
                currentNode, EncodedStrings.Get(680), elementName);

            // Delete border.
            if (IGWordBorder.IsNoBorder(border))
            {
                // Remove previously founded border.
                if (nestedBorder != null)
                {
                    // Removes the stale line from the XML tree and from the caller's element list
                    // so both stay in step.
                    currentNode.RemoveChild(nestedBorder.BindingElement);
                    if (elements != null)
                    {
                        bool isRemoved = elements.Remove(nestedBorder);
                    }

                    // Also removes the companion line that DrawThickThin and DrawThinThick create
                    // under the suffixed name. It is looked up only after the main line was found.
                    nestedBorder = IGShapeElement.FindChild<IGLineShape>(
                         currentNode, EncodedStrings.Get(680), elementName + EncodedStrings.Get(1808));
                    if (nestedBorder != null)
                    {
                        currentNode.RemoveChild(nestedBorder.BindingElement);
                        if (elements != null)
                        {
                            bool isRemoved = elements.Remove(nestedBorder);
                        }
                    }
                }
                // Nothing is drawn for an empty border; the method ends after any cleanup.
                return;
            }

            // Border line coordinates.
            double left, top, right, bottom;
            // The line's centre sits half a stroke outside the bounds, so the stroke lies fully
            // outside. Example: Left 100 and Size 4 put the line at x = 98, covering 96 to 100.
            double halfBorderSize = border.Size / 2.0;
            switch (borderEdgeType)
            {
                case IGBorderEdgeType.Left:
                    // A vertical line runs the element's full height before it is extended toward
                    // the neighbouring corners.
                    left = right = borderedCoords.Left - halfBorderSize;
                    top = borderedCoords.Top;
                    bottom = borderedCoords.Top + borderedCoords.Height;
                    if (currentBorder != null)
                    {
                        // Extends the edge past the corner by the neighbour's full thickness.
                        // Example: Top 50 with a Double top border of size 2 starts the left line
                        // at 50 − 6 = 44.
                        top -= currentBorder.CalculatedSize;
                    }
                    if (nextBorder != null)
                    {
                        bottom += nextBorder.CalculatedSize;
                    }
                    break;

                case IGBorderEdgeType.Top:
                    left = borderedCoords.Left;
                    top = bottom = borderedCoords.Top - halfBorderSize;
                    right = borderedCoords.Left + borderedCoords.Width;
                    if (currentBorder != null)
                    {
                        left -= currentBorder.CalculatedSize;
                    }
                    if (nextBorder != null)
                    {
                        right += nextBorder.CalculatedSize;
                    }
                    break;

                case IGBorderEdgeType.Right:
                    left = right = borderedCoords.Left + borderedCoords.Width + halfBorderSize;
                    top = borderedCoords.Top;
                    bottom = borderedCoords.Top + borderedCoords.Height;
                    if (currentBorder != null)
                    {
                        top -= currentBorder.CalculatedSize;
                    }
                    if (nextBorder != null)
                    {
                        bottom += nextBorder.CalculatedSize;
                    }
                    break;

                // Any edge value other than Left, Top or Right is drawn as the bottom edge.
                default:
                    left = borderedCoords.Left;
                    top = bottom = borderedCoords.Top + borderedCoords.Height + halfBorderSize;
                    right = borderedCoords.Left + borderedCoords.Width;
                    if (currentBorder != null)
                    {
                        left -= currentBorder.CalculatedSize;
                    }
                    if (nextBorder != null)
                    {
                        right += nextBorder.CalculatedSize;
                    }
                    break;
            }

            // A missing line shape is created once and added to the caller's list, so later calls
            // find and reuse it by name.
            if (nestedBorder == null)
            {
                nestedBorder = borderedElement != null ? IGLineShape.Create(borderedElement, elementName, true) :
                    IGLineShape.Create(currentNode, elementName);

                if (elements != null)
                {
                    elements.Add(nestedBorder);
                }
            }

            // The instance Process only sets stroke properties and path commands, so it must run
            // between this BeginPath and EndPath.
            nestedBorder.BeginPath();
            border.Process(left, top, right, bottom, nestedBorder, borderEdgeType);
            nestedBorder.EndPath();
        }

        /// <summary>
        /// Сравнение границ по качеству узоров.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static int CompareByQuality(IGWordBorder left, IGWordBorder right)
        {
            // A real border ranks before an absent one: the result is +1 when only left is none,
            // −1 when only right is none, and 0 when both are.
            if (left.IsNone || right.IsNone)
            {
                return left.IsNone && right.IsNone ? 0 : left.IsNone ? +1 : -1;
            }

            // The enum order of the style is the first key, so different styles never reach the
            // colour comparison.
            if (left._borderValue < right._borderValue) return -1;
            if (left._borderValue > right._borderValue) return 1;

            var leftSolidBrush = left.Brush as SolidColorBrush;
            // A left brush that is not a SolidColorBrush, null included, returns 1 before the
            // right brush is checked.
            if (leftSolidBrush == null) return 1;

            var rightSolidBrush = right.Brush as SolidColorBrush;
            if (rightSolidBrush == null) return -1;

            if (leftSolidBrush.Color == rightSolidBrush.Color) return 0;

            // Colour weight is R + B + 2G. Example: pure red (255,0,0) and pure blue (0,0,255)
            // both weigh 255 and fall through to the next key.
            int leftWeight = leftSolidBrush.Color.R + leftSolidBrush.Color.B + 2 * leftSolidBrush.Color.G;
            int rightWeight = rightSolidBrush.Color.R + rightSolidBrush.Color.B + 2 * rightSolidBrush.Color.G;
            if (leftWeight < rightWeight) return -1;
            if (leftWeight > rightWeight) return 1;

            // Ties are broken by B + 2G; in the red/blue example red gives 0 and blue 255, so red
            // compares as −1.
            leftWeight = leftSolidBrush.Color.B + 2 * leftSolidBrush.Color.G;
            rightWeight = rightSolidBrush.Color.B + 2 * rightSolidBrush.Color.G;
            if (leftWeight < rightWeight) return -1;
            if (leftWeight > rightWeight) return 1;

            // The last key is green alone; colours equal on all three keys but not identical still
            // return 0.
            leftWeight = leftSolidBrush.Color.G;
            rightWeight = rightSolidBrush.Color.G;
            if (leftWeight < rightWeight) return -1;
            if (leftWeight > rightWeight) return 1;

            return 0;
        }

        /// <summary>
        /// Возвращает не пустую рамку.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static IGWordBorder Join(IGWordBorder left, IGWordBorder right)
        {
            // Right wins when it is a real border; otherwise left is kept. If left is null, right
            // is returned as-is, even when it is null or none.
            if (left != null)
            {
                return !IGWordBorder.IsNoBorder(right) ? right : left;
            }
            return right;
        }

        /// <summary>
        /// Creates copy of this border.
        /// </summary>
        /// <returns>copy of this border.</returns>
        public IGWordBorder Clone()
        {
            // Brush, size, offset and style are passed straight through, so the copy shares the
            // brush object.
            return new IGWordBorder(
                this.Brush, this.Size, this.CoordDelta, this.BorderValue);
        }

        #region Implementation of ICloneable

        /// <summary>
        /// The explicit ICloneable member forwards to the typed Clone so both return the same kind
        /// of copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region Private Functions

        static Brush GetFromTag(Word.BorderType tagBorder, IGDocumentReader reader,
            out double size, out double coordShift)
        {
            // Both outputs default to zero when the tag lacks Val or Space.
            size = 0;
            coordShift = 0;

            bool colorHasSetted = false;
            Color color = new Color();
            if (tagBorder.Val != null)
            {
                if (tagBorder.Val.HasValue)
                {
                    // Size is read only when Val has a value, which GetBorderSize needs because it
                    // switches on Val.Value.
                    size = IGWordBorder.GetBorderSize(tagBorder);
                }
            }
            if (tagBorder.Space != null)
            {
                if (tagBorder.Space.HasValue)
                {
                    // Space is scaled by the same PixelsPerPoint factor as the stroke size.
                    coordShift = tagBorder.Space.Value * IGDocumentMetrics.PixelsPerPoint;
                }
            }
            // A theme colour takes priority over the Color attribute; each level of the theme
            // chain is null-checked, and a gap anywhere leaves the colour unset.
            if (tagBorder.ThemeColor != null)
            {
                if (tagBorder.ThemeColor.HasValue)
                {
                    ThemePart thPart = reader.PresentationDocument.PresentationPart.ThemePart;
                    if (thPart != null)
                    {
                        if (thPart.Theme != null)
                        {
                            if (thPart.Theme.ThemeElements != null)
                            {
                                if (thPart.Theme.ThemeElements.ColorScheme != null)
                                {
                                    // The tag's theme colour value is mapped by the reader first,
                                    // then compared with each scheme entry's type derived from its
                                    // element name.
                                    Word.ThemeColorValues targetColorType = reader.MapThemeColor(tagBorder.ThemeColor.Value);
                                    foreach (var item in thPart.Theme.ThemeElements.ColorScheme.Elements())
                                    {
                                        var element = item as PresentationDrawing.Color2Type;
                                        if (element != null)
                                        {
                                            if (IGThemeColorHelper.GetThemeColorType(element.LocalName) == targetColorType)
                                            {
                                                // A matching entry without an RGB value stops the
                                                // search with no colour set, so the Color attribute
                                                // below becomes the fallback.
                                                if (element.RgbColorModelHex == null ||
                                                    element.RgbColorModelHex.Val == null ||
                                                    !element.RgbColorModelHex.Val.HasValue)
                                                {
                                                    break;
                                                }
                                                colorHasSetted = true;
                                                // The scheme's RGB value is adjusted by the tag's
                                                // ThemeShade and ThemeTint to give the final colour.
                                                color = IGThemeColorHelper.GetColor(element.RgbColorModelHex.Val, tagBorder.ThemeShade, tagBorder.ThemeTint);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Used only when the theme did not supply a colour.
            if (!colorHasSetted && tagBorder.Color != null && tagBorder.Color.HasValue)
            {
                // Any value other than IGConsts.AutoColorValue is parsed as a colour.
                if (string.CompareOrdinal(tagBorder.Color.Value, IGConsts.AutoColorValue) != 0)
                {
                    color = IGDocumentMetrics.ParseColor(tagBorder.Color.Value);
                }
                else
                {
                    // The auto value is handed to ParseColor as null, leaving the default colour
                    // choice to that method.
                    color = IGDocumentMetrics.ParseColor(null);
                }
                colorHasSetted = true;
            }

            // With no colour from either source the brush stays null, and drawing then leaves the
            // line shape's stroke colour unchanged.
            Brush bkgClr = null;
            if (colorHasSetted)
            {
                bkgClr = new SolidColorBrush(color);
            }
            return bkgClr;
        }

        /// <summary>
        /// Converts the tag's Size to a stroke width whose scale depends on the style.
        /// </summary>
        private static double GetBorderSize(Word.BorderType tagBorder)
        {
            double size = 0.0;
            // Callers reach this only when Val has a value.
            switch (tagBorder.Val.Value)
            {
                case Word.BorderValues.Single:
                case Word.BorderValues.Thick:
                case Word.BorderValues.Double:
                case Word.BorderValues.Dotted:
                case Word.BorderValues.Dashed:
                case Word.BorderValues.DotDash:
                case Word.BorderValues.DotDotDash:
                case Word.BorderValues.Triple:
                case Word.BorderValues.ThinThickSmallGap:
                case Word.BorderValues.ThickThinSmallGap:
                case Word.BorderValues.ThinThickThinSmallGap:
                case Word.BorderValues.ThinThickMediumGap:
                case Word.BorderValues.ThickThinMediumGap:
                case Word.BorderValues.ThinThickThinMediumGap:
                case Word.BorderValues.ThinThickLargeGap:
                case Word.BorderValues.ThickThinLargeGap:
                case Word.BorderValues.ThinThickThinLargeGap:
                case Word.BorderValues.Wave:
                case Word.BorderValues.DoubleWave:
                case Word.BorderValues.DashSmallGap:
                case Word.BorderValues.DashDotStroked:
                case Word.BorderValues.ThreeDEmboss:
                case Word.BorderValues.ThreeDEngrave:
                    // For line styles Size is in eighths of a point, as in Open XML's sz
                    // attribute.
                    if (tagBorder.Size != null)
                    {
                        if (tagBorder.Size.HasValue)
                        {
                            // Clamped to 2..96 eighths before scaling. Example: 4 gives 0.5 pt, 1
                            // is raised to 2 for 0.25 pt, and 200 is capped at 96 for 12 pt, each
                            // then multiplied by PixelsPerPoint.
                            size = IGDocumentMetrics.Clamp(2.0, tagBorder.Size.Value, 96.0)
                                / 8.0
                                * IGDocumentMetrics.PixelsPerPoint;
                        }
                    }
                    break;

                // Empty styles keep size 0.
                case Word.BorderValues.Nil:
                case Word.BorderValues.None:
                    break;

                // Other styles clamp Size to 1..31 and skip the division by eight.
                default:
                    if (tagBorder.Size != null)
                    {
                        if (tagBorder.Size.HasValue)
                        {
                            size = IGDocumentMetrics.Clamp(
                                1.0, tagBorder.Size.Value, 31.0) * IGDocumentMetrics.PixelsPerPoint;
                        }
                    }
                    break;
            }
            return size;
        }

        /// <summary>
        /// Обновляет (смещением определённого размера) указанные координаты для требуемой границы.
        /// </summary>
        /// <param name="left">X-координата левого края элемента</param>
        /// <param name="top">Y-координата верхнего края элемента</param>
        /// <param name="right">X-координата правого края элемента</param>
        /// <param name="bottom">Y-координата нижнего края элемента</param>
        /// <param name="size">Дистанция смещения.</param>
        /// <param name="borderEdgeType">Граница требующая смещения координаты (left, top, right или bottom).</param>
        private static void UpdateCoordForBorderEdge(ref double left, ref double top, ref double right, ref double bottom,
            double size, IGBorderEdgeType borderEdgeType)
        {
            // Moves a collapsed edge line outward by size, leaving it zero-length across the edge.
            switch (borderEdgeType)
            {
                // Left and Top move toward smaller coordinates. Example: left 98 and size 4 give
                // left = right = 94.
                case IGBorderEdgeType.Left:
                    left -= size;
                    right = left;
                    break;

                case IGBorderEdgeType.Top:
                    top -= size;
                    bottom = top;
                    break;

                case IGBorderEdgeType.Right:
                    left += size;
                    right = left;
                    break;

                // The bottom edge, like Right, moves toward larger coordinates.
                default:
                    top += size;
                    bottom = top;
                    break;
            }
        }

        /// <summary>
        /// Draws one edge into the given line shape. The static Process supplies the path bracket
        /// and the line's endpoints.
        /// </summary>
        private void Process(double left, double top, double right, double bottom,
            IGLineShape drawTarget, IGBorderEdgeType borderEdgeType)
        {
            // Applies the border colour only when one was resolved.
            if (_brush != null)
            {
                var solidBrush = _brush as System.Windows.Media.SolidColorBrush;
                drawTarget.StrokeColor = solidBrush.Color;
            }
            // A zero size leaves the line shape's existing stroke weight in place.
            if (_size > 0)
            {
                drawTarget.StrokeWeight = _size;
            }
            // Every style starts at the first endpoint; unhandled styles draw nothing after this
            // move.
            drawTarget.MoveTo(left, top, true);

            switch (_borderValue)
            {
                default:
                    break;

                // Single line border.
                case Word.BorderValues.Single:
                case Word.BorderValues.Thick:
                    drawTarget.LineTo(right, bottom, true);
                    break;

                // DashDotStroked is drawn as a solid line.
                case Word.BorderValues.DashDotStroked:
                    drawTarget.LineTo(right, bottom, true);
                    break;

                // Dashed border.
                case Word.BorderValues.Dashed:
                    {
                        drawTarget.LineTo(right, bottom, true);

                        // Dash and gap lengths are four times the size rounded away from zero.
                        // Example: size 2.5 rounds to 3, so 12 and 12 are formatted into the dash
                        // style.
                        double fontSize = IGMath.Round(_size, MidpointRounding.AwayFromZero);
                        drawTarget.DashStyle = string.Format(CultureInfo.InvariantCulture,
                            EncodedStrings.Get(1821), fontSize * 4, fontSize * 4);
                    }
                    break;

                // Dashed border with small gaps.
                case Word.BorderValues.DashSmallGap:
                    {
                        drawTarget.LineTo(right, bottom, true);

                        // Long dashes with short gaps: size 2 gives a dash length of 8 and a gap
                        // of 2.
                        double fontSize = IGMath.Round(_size, MidpointRounding.AwayFromZero);
                        drawTarget.DashStyle = string.Format(CultureInfo.InvariantCulture,
                            EncodedStrings.Get(1821), fontSize * 4, fontSize);
                    }
                    break;

                // Dash-dotted border.
                case Word.BorderValues.DotDash:
                    {
                        drawTarget.LineTo(right, bottom, true);

                        // The base unit is three times the rounded size. Example: size 2 gives 6,
                        // so the values 6, 6, 13.2 and 6 are formatted.
                        double fontSize = IGMath.Round(_size, MidpointRounding.AwayFromZero) * 3;
                        drawTarget.DashStyle = string.Format(CultureInfo.InvariantCulture,
                            EncodedStrings.Get(1838), fontSize, fontSize, fontSize * 2.2, fontSize);
                    }
                    break;

                // Dash-dot-dotted border.
                case Word.BorderValues.DotDotDash:
                    {
                        drawTarget.LineTo(right, bottom, true);

                        // The base unit is twice the rounded size; the fifth value is three units.
                        double fontSize = IGMath.Round(_size, MidpointRounding.AwayFromZero) * 2;
                        drawTarget.DashStyle = string.Format(CultureInfo.InvariantCulture,
                            EncodedStrings.Get(1875),
                            fontSize, fontSize, fontSize, fontSize, fontSize * 3, fontSize);
                    }
                    break;

                // Dotted-style border.
                case Word.BorderValues.Dotted:
                    {
                        drawTarget.LineTo(right, bottom, true);

                        // Dots and gaps are each the rounded size long.
                        double fontSize = IGMath.Round(_size, MidpointRounding.AwayFromZero);
                        drawTarget.DashStyle = string.Format(CultureInfo.InvariantCulture,
                            EncodedStrings.Get(1821), fontSize, fontSize);
                    }
                    break;

                // Double line border.
                case Word.BorderValues.Double:
                    drawTarget.LineTo(right, bottom, true);

                    // The second line sits 2*_size further out, leaving a gap of one stroke width
                    // between the two. Example: a left edge at 98 with size 2 draws lines at 98
                    // and 94.
                    UpdateCoordForBorderEdge(ref left, ref top, ref right, ref bottom, _size * 2.0, borderEdgeType);
                    drawTarget.MoveTo(left, top, true);
                    drawTarget.LineTo(right, bottom, true);
                    break;

                // Double zigzag border.
                case Word.BorderValues.DoubleWave:
                    // Two zigzags of step 1, the second three units further out.
                    drawTarget.BeginPath();
                    DrawZigzag(left, top, right, bottom, 1.0, drawTarget, borderEdgeType);
                    UpdateCoordForBorderEdge(ref left, ref top, ref right, ref bottom, 3.0, borderEdgeType);
                    DrawZigzag(left, top, right, bottom, 1.0, drawTarget, borderEdgeType);
                    break;

                // Thick-thin borders.
                case Word.BorderValues.ThickThinLargeGap:
                    // Large gap passes the full size; DrawThickThin and DrawThinThick recognise
                    // this case by gapSize equal to _size.
                    DrawThickThin(left, top, right, bottom, _size, drawTarget, borderEdgeType);
                    break;

                // Medium gaps are half the size and small gaps are a third.
                case Word.BorderValues.ThickThinMediumGap:
                    DrawThickThin(left, top, right, bottom, _size / 2.0, drawTarget, borderEdgeType);
                    break;

                case Word.BorderValues.ThickThinSmallGap:
                    DrawThickThin(left, top, right, bottom, _size / 3.0, drawTarget, borderEdgeType);
                    break;

                // Thin-thick borders.
                case Word.BorderValues.ThinThickLargeGap:
                    DrawThinThick(left, top, right, bottom, _size, drawTarget, borderEdgeType);
                    break;

                case Word.BorderValues.ThinThickMediumGap:
                    DrawThinThick(left, top, right, bottom, _size / 2.0, drawTarget, borderEdgeType);
                    break;

                case Word.BorderValues.ThinThickSmallGap:
                    DrawThinThick(left, top, right, bottom, _size / 3.0, drawTarget, borderEdgeType);
                    break;

                // The thin-thick-thin styles are drawn as one solid line.
                case Word.BorderValues.ThinThickThinSmallGap:
                case Word.BorderValues.ThinThickThinMediumGap:
                case Word.BorderValues.ThinThickThinLargeGap:
                    drawTarget.LineTo(right, bottom, true);
                    break;

                // The 3D styles are likewise drawn as one solid line.
                case Word.BorderValues.ThreeDEmboss:
                case Word.BorderValues.ThreeDEngrave:
                    drawTarget.LineTo(right, bottom, true);
                    break;

                // Triple line border.
                case Word.BorderValues.Triple:
                    drawTarget.LineTo(right, bottom, true);

                    // Two more lines, each 2*_size further out. Size 2 on a left edge at 98 gives
                    // lines at 98, 94 and 90.
                    for (int lineIndex = 0; lineIndex < 2; lineIndex++)
                    {
                        UpdateCoordForBorderEdge(ref left, ref top, ref right, ref bottom, _size * 2.0, borderEdgeType);
                        drawTarget.MoveTo(left, top, true);
                        drawTarget.LineTo(right, bottom, true);
                    }
                    break;

                // Zigzag border.
                case Word.BorderValues.Wave:
                    // A single zigzag of step 3.
                    drawTarget.BeginPath();
                    DrawZigzag(left, top, right, bottom, 3.0, drawTarget, borderEdgeType);
                    break;
            }
        }

        /// <summary>
        /// Draws a thick line with a thin line beside it on the outer side.
        /// </summary>
        private void DrawThickThin(double left, double top, double right, double bottom, double gapSize,
            IGLineShape drawTarget, IGBorderEdgeType borderEdgeType)
        {
            // Creates the second line as its own shape, named with the same suffix that the static
            // Process removes when the border is cleared.
            IGLineShape innerShape = IGLineShape.Create(
                drawTarget.OwnerElement, drawTarget.FinalName + EncodedStrings.Get(1808), true);

            // Large-gap layout: the main line is drawn at half thickness and the companion at a
            // third of the size.
            if (gapSize == _size)
            {
                double smallPart = _size / 2.0;// 1/2 size of small parts.
                double gapPart = _size / 3.0; // 1/3 gap between small parts.
                drawTarget.BeginPath();
                // The main line is restarted at half weight and drawn nudged half its own weight
                // toward the element.
                drawTarget.StrokeWeight = smallPart;

                switch (borderEdgeType)
                {
                    case IGBorderEdgeType.Left:
                        left += smallPart / 2.0;
                        right = left;
                        drawTarget.MoveTo(left, top, true);
                        drawTarget.LineTo(right, bottom, true);
                        // The companion moves outward by gapPart/2 + gapSize + smallPart/2.
                        // Example: size 6 gives smallPart 3 and gapPart 2; the main line sits at
                        // left+1.5 and the companion at left−7.
                        left -= gapPart + gapSize - gapPart / 2.0 + smallPart / 2.0;
                        right = left;
                        break;

                    case IGBorderEdgeType.Top:
                        top += smallPart / 2.0;
                        bottom = top;
                        drawTarget.MoveTo(left, top, true);
                        drawTarget.LineTo(right, bottom, true);
                        top -= gapPart + gapSize - gapPart / 2.0 + smallPart / 2.0;
                        bottom = top;
                        break;

                    case IGBorderEdgeType.Right:
                        left -= smallPart / 2.0;
                        right = left;
                        drawTarget.MoveTo(left, top, true);
                        drawTarget.LineTo(right, bottom, true);
                        left += gapPart + gapSize - gapPart / 2.0 + smallPart / 2.0;
                        right = left;
                        break;

                    default:
                        top -= smallPart / 2.0;
                        bottom = top;
                        drawTarget.MoveTo(left, top, true);
                        drawTarget.LineTo(right, bottom, true);
                        top += gapPart + gapSize - gapPart / 2.0 + smallPart / 2.0;
                        bottom = top;
                        break;
                }
                // The companion's stroke weight becomes the one-third part set below.
                gapSize = gapPart;
            }
            else
            {
                // Other gaps keep the main line at full weight from the start point Process
                // already moved to.
                drawTarget.LineTo(right, bottom, true);

                switch (borderEdgeType)
                {
                    case IGBorderEdgeType.Left:
                        // The companion sits 1.5 gaps plus half a stroke outward. Example: size 6
                        // with a medium gap of 3 places it 7.5 out, with weight 3.
                        left -= gapSize * 2.0 - gapSize / 2.0 + _size / 2.0;
                        right = left;
                        break;

                    case IGBorderEdgeType.Top:
                        top -= gapSize * 2.0 - gapSize / 2.0 + _size / 2.0;
                        bottom = top;
                        break;

                    case IGBorderEdgeType.Right:
                        left += gapSize * 2.0 - gapSize / 2.0 + _size / 2.0;
                        right = left;
                        break;

                    default:
                        top += gapSize * 2.0 - gapSize / 2.0 + _size / 2.0;
                        bottom = top;
                        break;
                }
            }

            // The companion gets its own path bracket because it is a separate shape from
            // drawTarget.
            innerShape.BeginPath();

            innerShape.MoveTo(left, top, true);
            innerShape.LineTo(right, bottom, true);

            if (_brush != null)
            {
                var solidBrush = _brush as System.Windows.Media.SolidColorBrush;
                innerShape.StrokeColor = solidBrush.Color;
            }
            // The companion's weight equals the gap value, the one-third part in the large-gap
            // case.
            innerShape.StrokeWeight = gapSize;
            innerShape.EndPath();
        }

        /// <summary>
        /// Draws a thin line with a thick line beside it on the outer side.
        /// </summary>
        private void DrawThinThick(double left, double top, double right, double bottom, double gapSize,
            IGLineShape drawTarget, IGBorderEdgeType borderEdgeType)
        {
            // Here the companion is the line nearer the element, and drawTarget is moved outward
            // for the outer line.
            IGLineShape innerShape = IGLineShape.Create(
                drawTarget.OwnerElement, drawTarget.FinalName + EncodedStrings.Get(1808), true);

            double lineLeft, lineTop, lineRight, lineBottom;
            // Large-gap layout, as in DrawThickThin: a half-size outer stroke and a third-size
            // inner one.
            if (gapSize == _size)
            {
                double smallPart = _size / 2.0;// 1/2 size of small parts.
                double gapPart = _size / 3.0; // 1/3 gap between small parts.

                switch (borderEdgeType)
                {
                    case IGBorderEdgeType.Left:
                        // Inner line for a left edge: size 6 and gapPart 2 put it at left+2.
                        lineLeft = lineRight = left + _size / 2.0 - gapPart / 2.0;
                        lineTop = top;
                        lineBottom = bottom;
                        // The outer line moves to left + 3 − 2 − 6 − 1.5 = left − 6.5 for size 6.
                        left += _size / 2.0 - gapPart - gapSize - smallPart / 2.0;
                        right = left;
                        break;

                    case IGBorderEdgeType.Top:
                        lineLeft = left;
                        lineRight = right;
                        lineTop = lineBottom = top + _size / 2.0 - gapPart / 2.0;
                        top += _size / 2.0 - gapPart - gapSize - smallPart / 2.0;
                        bottom = top;
                        break;

                    case IGBorderEdgeType.Right:
                        lineLeft = lineRight = left - _size / 2.0 + gapPart / 2.0;
                        lineTop = top;
                        lineBottom = bottom;
                        left += -(_size / 2.0) + gapPart + gapSize + smallPart / 2.0;
                        right = left;
                        break;

                    default:
                        lineLeft = left;
                        lineRight = right;
                        lineTop = lineBottom = top - _size / 2.0 + gapPart / 2.0;
                        top += -(_size / 2.0) + gapPart + gapSize + smallPart / 2.0;
                        bottom = top;
                        break;
                }
                // The outer line is drawn at half size and the inner one at a third.
                drawTarget.StrokeWeight = smallPart;
                gapSize = gapPart;
            }
            else
            {
                switch (borderEdgeType)
                {
                    case IGBorderEdgeType.Left:
                        // Other gaps: with size 6 and gap 3, the inner line is at left+1.5 with
                        // weight 3.
                        lineLeft = lineRight = left + _size / 2.0 - gapSize / 2.0;
                        lineTop = top;
                        lineBottom = bottom;
                        // The outer line moves two gaps out, to left−6 in that example, at full
                        // stroke weight.
                        left -= gapSize * 2.0;
                        right = left;
                        break;

                    case IGBorderEdgeType.Top:
                        lineLeft = left;
                        lineRight = right;
                        lineTop = lineBottom = top + _size / 2.0 - gapSize / 2.0;
                        top -= gapSize * 2.0;
                        bottom = top;
                        break;

                    case IGBorderEdgeType.Right:
                        lineLeft = lineRight = left - _size / 2.0 + gapSize / 2.0;
                        lineTop = top;
                        lineBottom = bottom;
                        left += gapSize * 2.0;
                        right = left;
                        break;

                    default:
                        lineLeft = left;
                        lineRight = right;
                        lineTop = lineBottom = top - _size / 2.0 + gapSize / 2.0;
                        top += gapSize * 2.0;
                        bottom = top;
                        break;
                }
            }

            // The inner line is finished first, in its own path bracket.
            innerShape.BeginPath();
            innerShape.MoveTo(lineLeft, lineTop, true);
            innerShape.LineTo(lineRight, lineBottom, true);

            if (_brush != null)
            {
                var solidBrush = _brush as System.Windows.Media.SolidColorBrush;
                innerShape.StrokeColor = solidBrush.Color;
            }
            innerShape.StrokeWeight = gapSize;
            innerShape.EndPath();

            // Restarts the main path so the outer line begins at the shifted coordinates.
            drawTarget.BeginPath();
            drawTarget.MoveTo(left, top, true);
            drawTarget.LineTo(right, bottom, true);
        }

        /// <summary>
        /// Draws a zigzag line along the border edge.
        /// </summary>
        private void DrawZigzag(double left, double top, double right, double bottom, double step,
            IGLineShape drawTarget, IGBorderEdgeType borderEdgeType)
        {
            // Moves the baseline one step outward and sets the first vertex one step along the
            // edge. It returns without drawing when the edge is shorter than one step.
            double x, y;
            switch (borderEdgeType)
            {
                case IGBorderEdgeType.Left:
                    // Example for a left edge at 98 with step 3: the baseline moves to 95 and the
                    // first vertex is at (98, top+3).
                    left -= step;
                    right = left;
                    x = left + step;
                    y = top + step;
                    if (y > bottom)
                    {
                        return;
                    }
                    break;

                case IGBorderEdgeType.Top:
                    top -= step;
                    bottom = top;
                    x = left + step;
                    y = top + step;
                    if (x > right)
                    {
                        return;
                    }
                    break;

                case IGBorderEdgeType.Right:
                    left += step;
                    right = left;
                    x = left - step;
                    y = top + step;
                    if (y > bottom)
                    {
                        return;
                    }
                    break;

                default:
                    top += step;
                    bottom = top;
                    x = left + step;
                    y = top - step;
                    if (x > right)
                    {
                        return;
                    }
                    break;
            }

            // The zigzag stroke is half the border size, and each leg advances two steps along the
            // edge.
            double lineWidth = _size / 2.0;
            double segment = step * 2.0;
            // Every vertex is offset by lineWidth/(2√2); size 4 gives about 0.707.
            double capShift = lineWidth / (2.0 * IGMath.Sqrt(2.0));
            bool forward = true;
            bool proceed = true;

            // Sets the stroke weight and clears the arrowhead before the first leg, starting from
            // the baseline.
            drawTarget.StrokeWeight = lineWidth;
            drawTarget.Arrowhead = null;
            drawTarget.MoveTo(left, top, true);
            drawTarget.LineTo(x + capShift, y + capShift, true);

            // Each pass advances one leg along the edge and flips across it. The last leg is
            // clipped to end exactly at the edge's end, which stops the loop.
            while (proceed)
            {
                switch (borderEdgeType)
                {
                    case IGBorderEdgeType.Left:
                        // Example for a top edge from x 0 to 10 at y 20 with step 3: start (0,17),
                        // vertex (3,20), then (9,14), then a leg clipped to length 1 ending at
                        // (10,15).
                        y += segment;
                        if (y > bottom)
                        {
                            // On overshoot the step is undone and the remaining length becomes the
                            // last leg, so the cross-axis move shrinks with it.
                            y -= segment;
                            segment = bottom - y;
                            y = bottom;
                            proceed = false;
                        }
                        // On left edges the first full leg goes outward to smaller x, then
                        // alternates.
                        x += forward ? -segment : segment;
                        break;

                    case IGBorderEdgeType.Top:
                        x += segment;
                        if (x > right)
                        {
                            x -= segment;
                            segment = right - x;
                            x = right;
                            proceed = false;
                        }
                        y += forward ? -segment : segment;
                        break;

                    case IGBorderEdgeType.Right:
                        y += segment;
                        if (y > bottom)
                        {
                            y -= segment;
                            segment = bottom - y;
                            y = bottom;
                            proceed = false;
                        }
                        x += forward ? segment : -segment;
                        break;

                    // Bottom edges, like the default case elsewhere, start by moving down.
                    default:
                        x += segment;
                        if (x > right)
                        {
                            x -= segment;
                            segment = right - x;
                            x = right;
                            proceed = false;
                        }
                        y += forward ? segment : -segment;
                        break;
                }
                // Each vertex gets the same cap offset as the first leg so the legs join.
                drawTarget.LineTo(x + capShift, y + capShift, true);

                // Alternates direction so successive legs form the zigzag.
                forward = !forward;
            }
        }

        #endregion
    }
}
