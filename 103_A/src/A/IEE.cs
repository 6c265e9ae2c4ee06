/*
 * Renders a text element and its children into one DrawingGroup over three calls that must run in
 * order: CB, DB, then EB. CB resets per-pass state, returns early on a few attribute checks, then
 * builds the group with its name, transform, clip and opacity mask, opens a DrawingContext on it
 * and hands that context to three sub-renderers. DB walks the element's child nodes and sends each
 * text, whitespace, tref, altGlyph or tspan child to a horizontal or vertical run renderer, all
 * advancing one shared current point by ref. EB closes the context, releases the sub-renderers,
 * strips guidelines and attaches the group to the parent unless CB already did. DB does nothing
 * unless CB left both _textDrawing and _textDC set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SharpVectors.Runtime;
using System.Text.RegularExpressions;
using System.Xml;

namespace A
{
    /// <summary>
    /// Represents a Text element in the Rendering Tree.
    /// </summary>
    internal sealed class IEE : WRD
    {
        private const string PixelSeparator = " ";

        /// <summary>
        /// True only while DB runs its WCE.C pass; callers read it through RC.
        /// </summary>
        private bool _inVertical;
        /// <summary>
        /// Set by CB once the group has already been added to the parent drawing; EB reads it to
        /// choose between attaching the group itself and checking that the attached group is still
        /// current.
        /// </summary>
        private bool _addedDrawing;
        /// <summary>
        /// Written from outside through SC and reset by CB; when true, EB attaches the group to the
        /// parent even without a transform or clip.
        /// </summary>
        private bool _isVertical;
        /// <summary>
        /// Reset to 0 by CB, set by VC and increased by WC; after the WCE.C pass DB moves X back by
        /// half of it.
        /// </summary>
        private double _textOffset;

        private CAE _currSvgDoc;
        /// <summary>
        /// Group built in CB and filled through _textDC; EB attaches it or drops it, then clears
        /// this field.
        /// </summary>
        private DrawingGroup _textDrawing;
        /// <summary>
        /// Stays open from the end of CB until EB closes it, because content drawn through a
        /// DrawingContext is written into the DrawingGroup only when the context is closed.
        /// </summary>
        private DrawingContext _textDC;

        /// <summary>
        /// The ctx.O context saved in CB so DB and EB can reach the parent drawing through FB; EB
        /// sets it back to null.
        /// </summary>
        private UCE _textContext;
        private WGE _subTextRenderer;
        private GKE _hSubTextRenderer;
        private FLE _tspanRenderer;

        private static readonly Regex re_FunctionRgbColor = new Regex(YOE.B(12616));
        private static readonly Regex re_ValueAndUnit = new Regex(YOE.B(12633));

        public IEE(LSD node)
            : base(node)
        {
            // Any node that is not a CAE throws here, so _currSvgDoc is never null once the
            // constructor returns.
            _currSvgDoc  = node as CAE;

            if (_currSvgDoc == null)
            {
                throw new InvalidOperationException();
            }

            // Each sub-renderer gets the same document and this element; CB later gives all three
            // the same DrawingContext.
            _subTextRenderer  = new WGE(_currSvgDoc, this);
            _hSubTextRenderer = new GKE(_currSvgDoc, this);
            _tspanRenderer    = new FLE(_currSvgDoc, this);
        }

        #region Public Instance Properties

        public override bool AB
        {
            get { return true; }
        }

        public bool RC
        {
            get
            {
                return _inVertical;
            }
        }

        public bool SC
        {
            get
            {
                return _isVertical;
            }
            set
            {
                _isVertical = value;
            }
        }

        /// <summary>
        /// Gets the amount that you want to move the y-axis of the current 
        /// rendering position for vertical drawing. 
        /// </summary>
        public double TC
        {
            get
            {
                return _textOffset;
            }
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Prepares the drawing for one render pass. It returns without creating _textDrawing when
        /// rendering is skipped, and DB then does nothing.
        /// </summary>
        public override void CB(ASD ctx)
        {
            // These fields keep their values between passes, so they are cleared first; without
            // this a vertical flag or offset from an earlier pass would carry over.
            _isVertical    = false;
            _addedDrawing  = false;
            _textOffset    = 0.0d;
            _inVertical    = false;

            UCE textCtx = ctx.O;
            CEE textElement = base.A.JF;

            // When JF equals CEE.E nothing is set up, so DB and EB find _textDrawing null.
            if (textElement == CEE.E)
            {
                return;
            }

            // When the parent's local name matches this fixed string, the element is rendered only
            // if textCtx.N is true.
            if (string.Equals(A.ParentNode.LocalName, YOE.B(4874)))
            {
                if (!textCtx.N)
                {
                    return;
                }
            }
                
            string display    = _currSvgDoc.DQ(YOE.B(1211));
            string visibility = _currSvgDoc.DQ(YOE.B(1));

            // Returns when the display or visibility value equals its fixed string; no group is
            // created, so DB draws nothing.
            if (string.Equals(display, YOE.B(249)) ||
                string.Equals(visibility, YOE.B(16)))
            {
                return;
            }

            // _textContext and textCtx are the same ctx.O value; the field keeps it for DB and EB.
            _textContext = ctx.O;

            VB(textCtx);

            WB(textCtx);

            RB(_textContext);

            SB(_textContext);

            _textDrawing = new DrawingGroup();

            string drawName = HB();

            // The name is applied only when it is non-empty and textCtx.OB returns false for it.
            // If SetValue throws ArgumentException, PB is never reached and the group stays
            // unnamed while rendering goes on.
            if (!string.IsNullOrEmpty(drawName) && !textCtx.OB(drawName))
            {
                try
                {
                    _textDrawing.SetValue(FrameworkElement.NameProperty, drawName);
                    textCtx.PB(drawName);

                    if(textCtx.Y)
                    {
                        QGE.SetId(_textDrawing, drawName);
                    }
                }
                catch (ArgumentException)
                {
                }
            }

            // An identity transform is replaced by null, so it neither gets set on the group nor
            // forces the early attach below.
            Transform transform = IB;

            if ( (null != transform) 
              && !transform.Value.IsIdentity )
            {

                _textDrawing.Transform = transform;
            }
            else
            {
                transform = null;
            }

            // An empty clip geometry is dropped in the same way, so only a real clip counts toward
            // the early attach.
            Geometry clipGeo = JB;

            if ( (null != clipGeo) 
              && !clipGeo.IsEmpty() )
            {
                _textDrawing.ClipGeometry = clipGeo;
            }
            else
            {
                clipGeo = null;
            }

            Brush opacity_mask = LB;

            if (null != opacity_mask)
            {
                _textDrawing.OpacityMask = opacity_mask;
            }

            // Any transform, clip or mask makes CB add the group to the parent right away and pass
            // it to textCtx.HB. If FB returns null, _addedDrawing stays false and EB decides
            // later.
            if ((null != transform) 
             || (null != clipGeo) 
             || (null != opacity_mask))
            {
                DrawingGroup parentDrawing = _textContext.FB();
                if (null != parentDrawing)
                {
                    parentDrawing.Children.Add(_textDrawing);
                    textCtx.HB(_textDrawing);
                    _addedDrawing = true;
                }
            }

            // Opened only after the group's properties are set; EB closes it.
            _textDC = _textDrawing.Open();

            _subTextRenderer.I(_textDC, _textContext);
            _hSubTextRenderer.I(_textDC, _textContext);
            _tspanRenderer.I(_textDC, _textContext);
        }

        /// <summary>
        /// Lays out the children starting at (0,0). currLoc is passed by ref to every renderer, so
        /// each run begins where the previous one ended.
        /// </summary>
        public override void DB(ASD ctx)
        {
            if ( (_textDrawing == null)
              || (_textDC == null) )
            {
                return;
            }

            // XZD.W gives the starting point (F) and dy (G) for this element. When its E flag is
            // false the context is replaced by null, and the render helpers then skip their
            // textCtx.J call.
            Point currLoc = new Point(0, 0);
            ELE textTSpanCtx = XZD.W(_currSvgDoc, currLoc);
            currLoc    = textTSpanCtx.F;
            double dy  = textTSpanCtx.G;

            if (!textTSpanCtx.E)
            {
                textTSpanCtx = null;
            }

            // Shift applied across the text, in user units. An empty value leaves it 0.
            string textOffset = _currSvgDoc.DQ(YOE.B(12771)).Trim();
            double offsetValue = 0.0;
            double wid;

            if (textOffset.Length > 0)
            {
                wid = XZD.X(_currSvgDoc);

                if (textOffset.EndsWith(YOE.B(1346)))
                {
                    // Value ending in the suffix: the number before the suffix is a percentage of
                    // wid. Example: a number of 50 with wid 20 gives 50 / 100 * 20 = 10.
                    offsetValue = YFE.H(textOffset.Substring(0, textOffset.Length - 1)) / 100.0 * wid;
                }
                else if (textOffset == YOE.B(17080)) 
                {
                    // These two fixed keywords shift by a constant fraction of wid in opposite
                    // directions; the third gives no shift.
                    offsetValue = -0.6000000238418579 * wid;      
                }
                else if (textOffset == YOE.B(17087))
                {
                    offsetValue = 0.6000000238418579 * wid;      
                }
                else if (textOffset == YOE.B(17098))
                {
                    offsetValue = 0.0;
                }
                else 
                {
                    // Any other text is converted by YFE.H as given.
                    offsetValue = YFE.H(textOffset);
                }
            }

            XmlNodeType nodeType = XmlNodeType.None;
            bool vertical = false;
            // Vertical layout is chosen only when this attribute equals the fixed string, ignoring
            // case. A missing or empty value keeps horizontal layout.
            string wmode = _currSvgDoc.DQ(YOE.B(12709));

            if (!string.IsNullOrEmpty(wmode))
            {
                if (string.Equals(wmode, YOE.B(17115), StringComparison.OrdinalIgnoreCase))
                {
                    vertical = true;
                }
            }

            // A single child uses the single-line renderers (K) and passes isDy true to tref and
            // altGlyph. More than one child uses the run renderers (L) with isDy false.
            if (A.ChildNodes.Count == 1)
            {
                XmlNode child = A.ChildNodes[0];

                nodeType = child.NodeType;
                if (nodeType == XmlNodeType.Text)
                {
                    if (vertical)
                    {
                        currLoc.X = currLoc.X - offsetValue;
                        // Vertical text is shifted on X and horizontal text on Y. Only the offset
                        // is added back after the call, so the advance made by the renderer stays.
                        // Example: Y 30 with offset 5 draws at Y 25, and Y is 30 again afterward.
                        RenderSingleLineTextV(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                        currLoc.X = currLoc.X + offsetValue;
                    }
                    else
                    {
                        currLoc.Y = currLoc.Y - offsetValue;
                        RenderSingleLineText(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                        currLoc.Y += offsetValue;
                    }
                }
                else if (nodeType == XmlNodeType.Element)
                {
                    string tagName = child.Name;

                    // The child is cast to GLE, YGE or YME according to its tag name; elements
                    // with any other tag are ignored.
                    if (string.Equals(tagName, YOE.B(5060)))
                    {
                        RenderTRefPath((GLE)child, ref currLoc, vertical, true);
                    }
                    else if (string.Equals(tagName, YOE.B(5069)))
                    {
                        RenderAltGlyphPath((YGE)child, ref currLoc, vertical, true);
                    }
                    else if (string.Equals(tagName, YOE.B(5043)))
                    {
                        RenderTSpanPath(_currSvgDoc, (YME)child, ref currLoc, dy, textTSpanCtx);
                    }
                }
                else if (nodeType == XmlNodeType.Whitespace)
                {
                    // A lone whitespace child renders its own text. In the multi-child path
                    // whitespace is replaced by the fixed YOE.B(7880) string.
                    if (vertical)
                    {
                        currLoc.X = currLoc.X - offsetValue;
                        RenderSingleLineTextV(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                        currLoc.X += offsetValue;
                    }
                    else
                    {
                        currLoc.Y = currLoc.Y - offsetValue;
                        RenderSingleLineText(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                        currLoc.Y += offsetValue;
                    }
                }
            }
            else
            {
                // The alignment starts at WCE.A and becomes WCE.C or WCE.D only on an exact match
                // of one of two fixed strings.
                string writingMode = _currSvgDoc.DQ(YOE.B(12199));
                WCE alignment = WCE.A;

                if (writingMode == YOE.B(12222))
                {
                    alignment = WCE.C;
                }
                else if (writingMode == YOE.B(12235))
                {
                    alignment = WCE.D;
                }

                XmlNodeList childNodes = A.ChildNodes;

                // WCE.C runs one extra pass over all children with _inVertical set, so RC reports
                // true to anything called during it.
                if (alignment == WCE.C)
                {
                    _inVertical = true;
                    foreach (XmlNode child in childNodes)
                    {
                        nodeType = child.NodeType;
                        if (nodeType == XmlNodeType.Text)
                        {
                            if (vertical)
                            {
                                currLoc.X -= offsetValue;
                                RenderTextRunV(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                                currLoc.X = currLoc.X + offsetValue;
                            }
                            else
                            {
                                currLoc.Y -= offsetValue;
                                RenderTextRun(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                                currLoc.Y += offsetValue;
                            }
                        }
                        else if (nodeType == XmlNodeType.Element)
                        {
                            string tagName = child.Name;

                            if (string.Equals(tagName, YOE.B(5060)))
                            {
                                RenderTRefPath((GLE)child, ref currLoc, vertical, false);
                            }
                            else if (string.Equals(tagName, YOE.B(5069)))
                            {
                                RenderAltGlyphPath((YGE)child, ref currLoc, vertical, false);
                            }
                            else if (string.Equals(tagName, YOE.B(5043)))
                            {
                                RenderTSpanPath(_currSvgDoc, (YME)child, ref currLoc, dy, textTSpanCtx);
                            }
                        }
                        else if (nodeType == XmlNodeType.Whitespace)
                        {
                            if (vertical)
                            {
                                currLoc.X -= offsetValue;
                                RenderTextRunV(_currSvgDoc, ref currLoc, YOE.B(7880), dy, textTSpanCtx);
                                currLoc.X = currLoc.X + offsetValue;
                            }
                            else
                            {
                                currLoc.Y -= offsetValue;
                                RenderTextRun(_currSvgDoc, ref currLoc, YOE.B(7880), dy, textTSpanCtx);
                                currLoc.Y += offsetValue;
                            }
                        }
                    }

                    // X moves back by half of _textOffset as it stands after the pass; VC and WC
                    // may change it while the pass runs. Example: an offset of 14 moves X back by
                    // 7.
                    currLoc.X = currLoc.X - (_textOffset / 2);
                    _inVertical = false;
                }

                {
                    // This loop runs for every alignment, including after the WCE.C pass, and
                    // starts from the currLoc that pass left. hasTextData lets a whitespace node
                    // add one separator only right after text, tref or altGlyph.
                    bool hasTextData = false;
                    for (int n = 0; n < childNodes.Count; n++)
                    {
                        XmlNode child = childNodes[n];

                        nodeType = child.NodeType;
                        if (nodeType == XmlNodeType.Text)
                        {
                            if (vertical)
                            {
                                currLoc.X -= offsetValue;
                                RenderTextRunV(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                                currLoc.X += offsetValue;
                            }
                            else
                            {
                                currLoc.Y = currLoc.Y - offsetValue;
                                RenderTextRun(_currSvgDoc, ref currLoc, XZD.U(_currSvgDoc, child), dy, textTSpanCtx);
                                currLoc.Y = currLoc.Y + offsetValue;
                            }
                            hasTextData = true;
                        }
                        else if (nodeType == XmlNodeType.Element)
                        {
                            string tagName = child.Name;

                            if (string.Equals(tagName, YOE.B(5060)))
                            {
                                RenderTRefPath((GLE)child, ref currLoc, vertical, false);
                                hasTextData = true;
                            }
                            else if (string.Equals(tagName, YOE.B(5069)))
                            {
                                RenderAltGlyphPath((YGE)child, ref currLoc, vertical, false);
                                hasTextData = true;
                            }
                            else if (string.Equals(tagName, YOE.B(5043)))
                            {
                                RenderTSpanPath(_currSvgDoc, (YME)child, ref currLoc, dy, textTSpanCtx);
                                // A tspan clears the flag, so whitespace right after it adds
                                // nothing. Example: text, whitespace, whitespace, tspan,
                                // whitespace gives one separator, after the text.
                                hasTextData = false;
                            }
                        }
                        else if (nodeType == XmlNodeType.Whitespace)
                        {
                            // Leading whitespace, and whitespace after a separator that was just
                            // added, is skipped.
                            if (hasTextData)
                            {
                                if (vertical)
                                {
                                    currLoc.X -= offsetValue;
                                    RenderTextRunV(_currSvgDoc, ref currLoc, YOE.B(7880), dy, textTSpanCtx);
                                    currLoc.X += offsetValue;
                                }
                                else
                                {
                                    currLoc.Y = currLoc.Y - offsetValue;
                                    RenderTextRun(_currSvgDoc, ref currLoc, YOE.B(7880), dy, textTSpanCtx);
                                    currLoc.Y += offsetValue;
                                }
                                hasTextData = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears GuidelineSet on every nested DrawingGroup, recursing down; the group passed in
        /// keeps its own guidelines, and children that are not groups are left as they are.
        /// </summary>
        private static void TurnOffGuidelines(DrawingGroup group)
        {
            DrawingCollection childrenCollection = group.Children;

            int childrenCount = childrenCollection.Count;

            for (int index=0; index < childrenCount; index++)
            {
                DrawingGroup childGroup = childrenCollection[index] as DrawingGroup;

                if (childGroup != null)
                {
                    childGroup.GuidelineSet = null;

                    TurnOffGuidelines(childGroup);
                }
            }
        }

        /// <summary>
        /// Ends the pass. The steps run in order: sub-renderers released, context closed so the
        /// content is committed, guidelines removed, metadata set, group attached, fields cleared,
        /// then the base EB.
        /// </summary>
        public override void EB(ASD ctx)
        {
            // Each sub-renderer is released once and set to null, so a repeated EB skips it. DB
            // and the render helpers also check for null.
            if (_subTextRenderer != null)
            {
                _subTextRenderer.J();
                _subTextRenderer = null;
            }

            if (_hSubTextRenderer != null)
            {
                _hSubTextRenderer.J();
                _hSubTextRenderer = null;
            }

            if (_tspanRenderer != null)
            {
                _tspanRenderer.J();
                _tspanRenderer = null;
            }

            // The context has to be closed before the group is examined, because its children
            // appear only then.
            if (_textDC != null)
            {
                _textDC.Close();
                _textDC = null;
            }

            UCE currCtx = ctx.O;

            if (_textDrawing != null)
            {
                TurnOffGuidelines(_textDrawing);
            }

            // Metadata is set only when currCtx.Y is true. The title comes from the first node
            // matching the select string, and only when that node is an EME with non-empty text.
            if (currCtx.Y && (_textDrawing != null))
            {
                QGE.SetType(_textDrawing, SvgObjectType.Text);

                if (A.SelectSingleNode(YOE.B(212)) is EME element)
                {
                    string strTitle = element.InnerText;

                    if (!string.IsNullOrEmpty(strTitle))
                    {
                        QGE.SetTitle(_textDrawing, strTitle);
                    }
                }
            }

            // The group was not attached in CB. A vertical flag, transform or clip attaches it
            // whole. Otherwise it is attached only when its first child is a DrawingGroup with at
            // least one child, so text that produced nothing is dropped.
            if (!_addedDrawing)
            {
                if (_textDrawing != null)
                {
                    if( (true == _isVertical)
                      || (_textDrawing.Transform != null)
                      || (_textDrawing.ClipGeometry != null)
                      )
                    {
                        Drawing parentGroup = _textContext.FB();
                        if (null != parentGroup)
                        {
                            ((DrawingGroup)parentGroup).Children.Add(_textDrawing);
                        }
                    }
                    else if (_textDrawing.Children.Count > 0)
                    {
                        // Only the first child is checked, and it has to be a DrawingGroup; any
                        // other drawing type leaves the group unattached.
                        DrawingGroup textGroup = _textDrawing.Children[0] as DrawingGroup;

                        if (textGroup != null)
                        {
                            if (textGroup.Children.Count > 0)
                            {
                                Drawing parentGroup = _textContext.FB();
                                if (null != parentGroup)
                                {
                                    ((DrawingGroup)parentGroup).Children.Add(_textDrawing);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (_textDrawing != null)
                {
                    // Double check that the stuff the element added maches
                    // what we think it should.  If there was an exception
                    // it might not have.

                    DrawingGroup group = currCtx.FB();
                    // The parent context has to report this same group from FB, or EB throws.
                    if( (null == group) || (group != _textDrawing) )
                    {
                        throw new InvalidOperationException(YOE.B(580));
                    }

                    DrawingGroup oldGroup = currCtx.GB();
                }
            }

            // _textDC is already null here; clearing these two makes a later DB return at its null
            // check until CB runs again.
            _textContext  = null;
            _textDrawing  = null;

            base.EB(ctx);
        }

        /// <summary>
        /// Sets _textOffset outright, while WC adds to it. Example: VC(10) then WC(4) leaves 14.
        /// </summary>
        public void VC(double sizeInit)
        {
            this._textOffset = sizeInit;
        }

        public void WC(double sizeValue)
        {
            this._textOffset += sizeValue;
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Horizontal single-line helper. Null or empty content, or a released renderer, draws
        /// nothing and leaves xy unchanged.
        /// </summary>
        private void RenderSingleLineText(YZD ctx, ref Point xy, string strContent, double dy, ELE textCtx)
        {
            if ( string.IsNullOrEmpty(strContent) 
              || (_subTextRenderer == null) )
            {
                return;
            }

            string translatedText = strContent;

            // The context gets the string through J before the renderer draws it; with a null
            // context this step is skipped.
            if (null != textCtx)
            {
                textCtx.J(translatedText);
            }

            // The single-line variant calls K; RenderTextRun calls L on the same renderer. The
            // vertical helpers below use _hSubTextRenderer in the same way.
            _subTextRenderer.K(ctx, ref xy, translatedText, dy, textCtx);
        }

        private void RenderTextRun(YZD ctx, ref Point xy, string strContent, double dy, ELE textCtx)
        {
            if (string.IsNullOrEmpty(strContent) 
             || (_subTextRenderer == null) )
            {
                return;
            }

            if (null != textCtx)
            {
                textCtx.J(strContent);
            }

            _subTextRenderer.L(ctx, ref xy, strContent, dy, textCtx);
        }

        private void RenderSingleLineTextV(YZD ctx, ref Point xy, string strContent, double dy, ELE textCtx)
        {
            if (string.IsNullOrEmpty(strContent) 
             || (_hSubTextRenderer == null) )
            {
                return;
            }

            string translatedText = strContent;

            if (null != textCtx)
            {
                textCtx.J(translatedText);
            }

            _hSubTextRenderer.K(ctx, ref xy, translatedText, dy, textCtx);
        }

        private void RenderTextRunV(YZD ctx, ref Point xy, string strContent, double dy, ELE textCtx)
        {
            if (string.IsNullOrEmpty(strContent) 
             || (_hSubTextRenderer == null) )
            {
                return;
            }

            if (null != textCtx)
            {
                textCtx.J(strContent);
            }

            _hSubTextRenderer.L(ctx, ref xy, strContent, dy, textCtx);
        }

        /// <summary>
        /// Passes the tspan node with an empty string, leaving its content to _tspanRenderer; dy
        /// and textCtx come from the enclosing text.
        /// </summary>
        private void RenderTSpanPath(CAE ctx, YME tspanNode, ref Point xy, double dy, ELE textCtx)
        {
            if (_tspanRenderer == null)
            {
                return;
            }

            _tspanRenderer.K(tspanNode, ref xy, string.Empty, dy, textCtx);
        }

        private void RenderTRefPath(GLE trefNode, ref Point xy, bool isVertical, bool isDy)
        {
            // A tref gets its own context computed from the current point, which overwrites xy and
            // dy before drawing. Its content comes from XZD.V, not from its child nodes.
            ELE textTSpanCtx = XZD.W(trefNode, xy);
            xy = textTSpanCtx.F;
            double dy = textTSpanCtx.G;

            if (!textTSpanCtx.E)
            {
                textTSpanCtx = null;
            }

            if (isVertical)
            {
                if (isDy)
                {
                    RenderSingleLineTextV(trefNode, ref xy, XZD.V(trefNode), dy, textTSpanCtx);
                }
                else
                {
                    RenderTextRunV(trefNode, ref xy, XZD.V(trefNode), dy, textTSpanCtx);
                }
            }
            else
            {
                if (isDy)
                {
                    RenderSingleLineText(trefNode, ref xy, XZD.V(trefNode), dy, textTSpanCtx);
                }
                else
                {
                    RenderTextRun(trefNode, ref xy, XZD.V(trefNode), dy, textTSpanCtx);
                }
            }
        }

        private void RenderAltGlyphPath(YGE altGlyphNode, ref Point xy, bool isVertical, bool isDy)
        {
            ELE textTSpanCtx = XZD.W(altGlyphNode, xy);
            xy = textTSpanCtx.F;
            double dy = textTSpanCtx.G;
            if (!textTSpanCtx.E)
            {
                textTSpanCtx = null;
            }

            // Uses the same offset rules as DB, reading the attribute from the altGlyph node while
            // wid still comes from the text element.
            string textOffset = altGlyphNode.DQ(YOE.B(12771)).Trim();
            double offsetValue = 0.0;
            double wid;

            if (textOffset.Length > 0)
            {
                wid = XZD.X(_currSvgDoc);

                if (textOffset.EndsWith(YOE.B(1346)))
                {
                    offsetValue = YFE.H(textOffset.Substring(0, textOffset.Length - 1)) / 100.0 * wid;
                }
                else if (textOffset == YOE.B(17080)) 
                {
                    offsetValue = -0.6000000238418579 * wid;      
                }
                else if (textOffset == YOE.B(17087))
                {
                    offsetValue = 0.6000000238418579 * wid;      
                }
                else if (textOffset == YOE.B(17098))
                {
                    offsetValue = 0.0;
                }
                else
                {
                    offsetValue = YFE.H(textOffset);
                }
            }

            // Only text children and nested tref or altGlyph elements are drawn, and the nested
            // ones always use run mode. Whitespace and tspan children are skipped.
            foreach (XmlNode child in altGlyphNode.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Text)
                {
                    if (isVertical)
                    {
                        xy.X = xy.X - offsetValue;
                        if (isDy)
                        {
                            RenderSingleLineTextV(altGlyphNode, ref xy, XZD.U(altGlyphNode, child), dy, textTSpanCtx);
                        }
                        else
                        {
                            RenderTextRunV(altGlyphNode, ref xy, XZD.U(altGlyphNode, child), dy, textTSpanCtx);
                        }
                        xy.X += offsetValue;
                    }
                    else
                    {
                        xy.Y = xy.Y - offsetValue;
                        if (isDy)
                        {
                            RenderSingleLineText(altGlyphNode, ref xy, XZD.U(altGlyphNode, child), dy, textTSpanCtx);
                        }
                        else
                        {
                            RenderTextRun(altGlyphNode, ref xy, XZD.U(altGlyphNode, child), dy, textTSpanCtx);
                        }
                        xy.Y = xy.Y + offsetValue;
                    }
                }
                else if (child.NodeType == XmlNodeType.Element)
                {
                    string tagName = child.Name;

                    if (string.Equals(tagName, YOE.B(5060)))
                    {
                        RenderTRefPath((GLE)child, ref xy, isVertical, false);
                    }

                    if (string.Equals(tagName, YOE.B(5069)))
                    {
                        RenderAltGlyphPath((YGE)child, ref xy, isVertical, false);
                    }
                }
            }
        }
        #endregion
    }
}
