/*
 * Converts a paragraph's frame properties into layout units and uses them to place a laid-out
 * paragraph box as a floating frame. The public constructor overlays each attribute that is
 * present on the defaults set by the private constructor. P compares all fourteen properties. Q
 * uses P to decide whether a box joins the floater of the previous frame or starts a new anchor
 * box. For a new anchor, Q gets horizontal and vertical positions from GetPositionX and
 * GetPositionY, can clip the frame to an exact height, and appends the anchor's element to the
 * container.
 */
using System;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Drarivan.ImageGearKnowledgebase {
	/// <summary>
	/// Every property has a private setter, so values come only from the two constructors and
	/// cannot change after construction.
	/// </summary>
	internal class BJD {
		private const string FramePrefix = "frm";

		/// <summary>
		/// An attribute is copied only when it is both non-null and has a value, so absent
		/// attributes keep the defaults from this(). X, Y, Width, SpaceX and SpaceY go through
		/// JDD.E before division by 20 and scaling by JDD.B. Height is divided and scaled directly,
		/// so a raw 2880 becomes 144 times JDD.B.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		public BJD(W.FrameProperties frameProperties) : this() {
			if (frameProperties.DropCap != null && frameProperties.DropCap.HasValue) {
				this.DropCap = frameProperties.DropCap.Value;
			}
			if (frameProperties.Lines != null && frameProperties.Lines.HasValue) {
				this.DropCapLines = frameProperties.Lines.Value;
			}
			if (frameProperties.Width != null && frameProperties.Width.HasValue) {
				this.Width = (JDD.E(frameProperties.Width.Value) / 20.0) * JDD.B; // Width is in twentieths of a point
			}
			if (frameProperties.Height != null && frameProperties.Height.HasValue) {
				this.Height = (frameProperties.Height.Value / 20.0) * JDD.B; // Height is in twentieths of a point
			}
			if (frameProperties.HeightType != null && frameProperties.HeightType.HasValue) {
				this.HeightRule = frameProperties.HeightType.Value;
			}
			if (frameProperties.HorizontalPosition != null && frameProperties.HorizontalPosition.HasValue) {
				this.AnchorX = frameProperties.HorizontalPosition.Value;
			}
			if (frameProperties.VerticalPosition != null && frameProperties.VerticalPosition.HasValue) {
				this.AnchorY = frameProperties.VerticalPosition.Value;
			}
			if (frameProperties.XAlign != null && frameProperties.XAlign.HasValue) {
				// An XAlign value outside these five cases leaves AlignX at its Auto default.
				switch (frameProperties.XAlign.Value) {
				case W.HorizontalAlignmentValues.Left: this.AlignX = FramePosition.HorizontalAlignment.Left; break;
				case W.HorizontalAlignmentValues.Center: this.AlignX = FramePosition.HorizontalAlignment.Center; break;
				case W.HorizontalAlignmentValues.Right: this.AlignX = FramePosition.HorizontalAlignment.Right; break;
				case W.HorizontalAlignmentValues.Inside: this.AlignX = FramePosition.HorizontalAlignment.Inside; break;
				case W.HorizontalAlignmentValues.Outside: this.AlignX = FramePosition.HorizontalAlignment.Outside; break;
				}
			}
			if (frameProperties.YAlign != null && frameProperties.YAlign.HasValue) {
				// A YAlign value outside these five cases leaves AlignY at its Auto default.
				switch (frameProperties.YAlign.Value) {
				case W.VerticalAlignmentValues.Top: this.AlignY = FramePosition.VerticalAlignment.Top; break;
				case W.VerticalAlignmentValues.Center: this.AlignY = FramePosition.VerticalAlignment.Center; break;
				case W.VerticalAlignmentValues.Bottom: this.AlignY = FramePosition.VerticalAlignment.Bottom; break;
				case W.VerticalAlignmentValues.Inside: this.AlignY = FramePosition.VerticalAlignment.Inside; break;
				case W.VerticalAlignmentValues.Outside: this.AlignY = FramePosition.VerticalAlignment.Outside; break;
				}
			}
			if (frameProperties.X != null && frameProperties.X.HasValue) {
				this.X = (JDD.E(frameProperties.X.Value) / 20.0) * JDD.B; // X is in twentieths of a point
			}
			if (frameProperties.Y != null && frameProperties.Y.HasValue) {
				this.Y = (JDD.E(frameProperties.Y.Value) / 20.0) * JDD.B; // Y is in twentieths of a point
				// This check reads AnchorY and AlignY, so it must run after both have been set
				// above. For example, Y below zero, AnchorY Margin and no YAlign turns AlignY into
				// Outside. GetPositionY then replaces Y with the margin top.
				if (this.Y < 0) {
					if (this.AnchorY != W.VerticalAnchorValues.Text && this.AlignY == FramePosition.VerticalAlignment.Auto) {
						this.AlignY = FramePosition.VerticalAlignment.Outside;
					}
				}
			}
			if (frameProperties.HorizontalSpace != null && frameProperties.HorizontalSpace.HasValue) {
				this.SpaceX = (JDD.E(frameProperties.HorizontalSpace.Value) / 20.0) * JDD.B; // SpaceX is in twentieths of a point
			}
			if (frameProperties.VerticalSpace != null && frameProperties.VerticalSpace.HasValue) {
				this.SpaceY = (JDD.E(frameProperties.VerticalSpace.Value) / 20.0) * JDD.B; // SpaceY is in twentieths of a point
			}
			if (frameProperties.Wrap != null && frameProperties.Wrap.HasValue) {
				this.WrapType = frameProperties.Wrap.Value;
			}
		}

		/// <summary>
		/// These defaults are: no drop cap, one line, zero sizes and offsets, Auto height rule,
		/// page and margin anchors, Auto alignment and Around wrapping. Q treats a Width left at 0
		/// as auto width.
		/// </summary>
		private BJD() {
			this.DropCap = W.DropCapLocationValues.None;
			this.DropCapLines = 1;
			this.X = 0;
			this.Y = 0;
			this.Width = 0;
			this.Height = 0;
			this.HeightRule = W.HeightRuleValues.Auto;
			this.AnchorX = W.HorizontalAnchorValues.Page;
			this.AnchorY = W.VerticalAnchorValues.Margin;
			this.AlignX = FramePosition.HorizontalAlignment.Auto;
			this.AlignY = FramePosition.VerticalAlignment.Auto;
			this.SpaceX = 0;
			this.SpaceY = 0;
			this.WrapType = W.TextWrappingValues.Around;
		}

		public W.DropCapLocationValues DropCap { get; private set; }
		public int DropCapLines { get; private set; }
		public double X { get; private set; }
		public double Y { get; private set; }
		public double Width { get; private set; }
		public double Height { get; private set; }
		public W.HeightRuleValues HeightRule { get; private set; }
		public W.HorizontalAnchorValues AnchorX { get; private set; }
		public W.VerticalAnchorValues AnchorY { get; private set; }
		public FramePosition.HorizontalAlignment AlignX { get; private set; }
		public FramePosition.VerticalAlignment AlignY { get; private set; }
		public double SpaceX { get; private set; }
		public double SpaceY { get; private set; }
		public W.TextWrappingValues WrapType { get; private set; }

		/// <summary>
		/// Returns true only when all fourteen properties match, and false for null. The doubles
		/// are compared with exact equality.
		/// </summary>
		public bool P(BJD other) {
			if (other == null) {
				return false;
			}
			if (this.DropCap != other.DropCap) {
				return false;
			}
			if (this.DropCapLines != other.DropCapLines) {
				return false;
			}
			if (this.X != other.X) {
				return false;
			}
			if (this.Y != other.Y) {
				return false;
			}
			if (this.Width != other.Width) {
				return false;
			}
			if (this.Height != other.Height) {
				return false;
			}
			if (this.HeightRule != other.HeightRule) {
				return false;
			}
			if (this.AnchorX != other.AnchorX) {
				return false;
			}
			if (this.AnchorY != other.AnchorY) {
				return false;
			}
			if (this.AlignX != other.AlignX) {
				return false;
			}
			if (this.AlignY != other.AlignY) {
				return false;
			}
			if (this.SpaceX != other.SpaceX) {
				return false;
			}
			if (this.SpaceY != other.SpaceY) {
				return false;
			}
			if (this.WrapType != other.WrapType) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Q formats the box at the frame width, applies numbering and height rules, and then
		/// places it. If the previous box carries an equal frame and ends in a non-empty floater,
		/// the box is stacked into that floater and previous is returned. Otherwise a new floater
		/// and anchor box are built, the anchor is appended to container, and the anchor is
		/// returned.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        public LXC Q(JSD container, LXC previous, LXC box, DGD style, MKD numbering, W.Paragraph paragraph, double spacing, WordCore layout) {
			bool autoWidth = false;
			double width = this.Width;
			// These hold the box's width and position before anything below changes them. The new
			// anchor reuses them.
			double originalWidth = box.BoundingBox.Width;
			double x = box.BoundingBox.X;
			double y = box.BoundingBox.Y;
			OTD textArea = null;
			// A zero Width means auto width. Layout first gets the full text-area width H and may
			// be narrowed after formatting.
			if (width == 0) {
				autoWidth = true;
				textArea = box.BindingElement.SP.TN.O;
				width = textArea.H;
			}
			box.BoundingBox.Width = width;
			layout.Formatter.I(box);
			if (style != null) {
				layout.Numberer.H(box, style, layout);
			}
			// The auto-width box shrinks to its ActualWidth only when the frame read from
			// paragraph differs from this one. This includes a paragraph with no frame, since
			// P(null) is false.
			if (autoWidth) {
				if (!this.P(BJD.GetFrame(paragraph))) {
					box.BoundingBox.Width = width = box.ActualWidth;
				}
			}
			if (box.Style != null) {
				EID paragraphSpacing = null;
				// A bottom spacing of 0 or less, or of another type, leaves the height unchanged.
				if (box.Style.Y<EID>(LXC.UC, ref paragraphSpacing)) {
					// Only a bottom spacing of type ZGD.B that is greater than 0 adds to the box
					// height.
					if (paragraphSpacing.Bottom.SpacingType == ZGD.B) {
						if (paragraphSpacing.Bottom.Value > 0) {
							box.BoundingBox.Height += paragraphSpacing.Bottom.Value;
						}
					}
				}
			}
			bool clip = false;
			// AtLeast and Exact both raise a shorter box to Height and then subtract a nonzero gap
			// smaller than that height. For example, Height 100, box 60 and gap 10 give 90. Only
			// Exact marks a taller box for clipping, and other rules keep the laid-out height.
			switch (this.HeightRule) {
			case W.HeightRuleValues.AtLeast:
				if (box.BoundingBox.Height < this.Height) {
					box.BoundingBox.Height = this.Height;
					double gap = BorderState.N(box.Style, true, true); // Removing extra bottom gap if present
					if (gap != 0.0) {
						if (gap < box.BoundingBox.Height) {
							box.BoundingBox.Height -= gap;
						}
					}
				}
				break;
			case W.HeightRuleValues.Exact:
				if (box.BoundingBox.Height < this.Height) {
					box.BoundingBox.Height = this.Height;
					double gap2 = BorderState.N(box.Style, true, true); // Removing extra bottom gap if present
					if (gap2 != 0.0) {
						if (gap2 < box.BoundingBox.Height) {
							box.BoundingBox.Height -= gap2;
						}
					}
				} else if (box.BoundingBox.Height > this.Height) {
					clip = true;
				}
				break;
			}
			box.HE();

			if (numbering != null) {
				box.SJ(numbering);
			}
			IQC floater;
			if (previous != null) {
				// Merging needs a previous box with PE false whose PJ frame equals this one and
				// whose last inline is a non-empty IQC. Any other case falls through to a new
				// floater.
				if (!previous.PE && this.P(previous.PJ)) {
					floater = (previous.Inlines[previous.Inlines.Count - 1] as IQC);
					if (floater != null && floater.Count != 0) {
						// When the two SP values differ, the box is replaced by the result of GE
						// on the floater's SP before it joins the floater.
						if (box.BindingElement.SP != floater.BindingElement.SP) {
							box = (box.GE(floater.BindingElement.SP) as LXC);
						}
						bool lastChanged = false;
						bool boxChanged = false;
						CQC last = floater[floater.Count - 1];
						LXC lastBox = last as LXC;
						RZC lastBounds = last.DE;
						RZC bounds = box.DE;
						// Under auto width, the narrower side is widened to match. For example,
						// box 120 and last 100 widen the floater and last box by 20, while box 90
						// and last 100 widen the box by 10. If last is not an LXC, only the
						// floater grows and lastChanged stays false.
						if (autoWidth) {
							if (bounds.Width != lastBounds.Width) {
								if (bounds.Width > lastBounds.Width) {
									double delta = bounds.Width - lastBounds.Width;
									floater.BoundingBox.Width += delta;
									if (lastBox != null) {
										lastBox.BoundingBox.Width += delta;
										lastChanged = true;
									}
								} else {
									double delta = lastBounds.Width - bounds.Width;
									box.BoundingBox.Width += delta;
									boxChanged = true;
								}
							}
						}
						x = last.BoundingBox.X;
						// The box is stacked directly under the last item, one spacing below its
						// bottom edge.
						y = last.BoundingBox.Y + last.BoundingBox.Height + spacing;
						if (last.Style != null) {
							if (box.Style != null) {
								if (last.Style.Id == box.Style.Id) {
									BorderState lastBorders = null;
									BorderState borders = null;
									bool cr = last.Style.Y<BorderState>(LXC.VB, ref lastBorders);
									bool ct = box.Style.Y<BorderState>(LXC.VB, ref borders);
									// For two boxes with the same style id whose borders
									// BorderState.M accepts, the spacing is removed so they touch.
									// A top border shared by both is dropped from the new box, and
									// a bottom border on both is dropped from the last. When
									// neither border then remains, the Between border becomes the
									// top border unless PKD.P reports true for it.
									if (BorderState.M(lastBorders, borders)) {
										y -= spacing;
										if (lastBorders.Top != null && borders.Top != null) {
											borders.Top = null;
											boxChanged = true;
										}
										if (lastBox != null) {
											if (lastBorders.Bottom != null) {
												if (borders.Bottom != null) {
													lastBorders.Bottom = null;
													lastChanged = true;
												}
											}
										}
										if (lastBorders.Bottom == null && borders.Top == null && !PKD.P(borders.Between)) {
											borders.Top = borders.Between;
											boxChanged = true;
										}
									}
								}
							}
						}
						// Moves the box by the difference from its current corner to the computed
						// x and y. Only the boxes whose width or borders changed are then passed
						// to HE.
						box.LE(x - box.BoundingBox.X, y - box.BoundingBox.Y);
						if (lastChanged) {
							lastBox.HE();
						}
						if (boxChanged) {
							box.HE();
						}
						floater.Add(box);
						// Returning previous keeps the existing anchor as the current box, and
						// nothing new is appended to container.
						return previous;
					}
				}
			}
			floater = IQC.GH(box.BindingElement.SP);
			floater.HasFixedSize = true;
			floater.IsFloater = true;
			floater.Add(box);
			// The wrap distances come only from SpaceX and SpaceY.
			floater.Wrapping = new YZC(XZC.B, this.SpaceX, this.SpaceY, this.SpaceX, this.SpaceY);
			// For NotBeside and None, both horizontal wrapping margins are set to the text-area
			// width H. textArea is fetched here when the auto-width path did not already load it.
			switch (this.WrapType) {
			case W.TextWrappingValues.NotBeside:
			case W.TextWrappingValues.None:
				if (textArea == null) {
					textArea = box.BindingElement.SP.TN.O;
				}
				floater.Wrapping.Margin.Left = textArea.H;
				floater.Wrapping.Margin.Right = textArea.H;
				break;
			}
			LXC anchor = LXC.JF(box.BindingElement.SP);
			anchor.OF = anchor.OF.Insert(0, WLD.B(31836));
			// The anchor keeps the box's original width and position, taken before formatting and
			// any width change.
			anchor.BoundingBox.Width = originalWidth;
			anchor.BoundingBox.X = x;
			anchor.BoundingBox.Y = y;
			anchor.Style = ((box.Style == null) ? null : box.Style.S());
			// GetPositionY reads the floater height after the box has been added. It can also move
			// the anchor down by spacing, so it runs after GetPositionX.
			floater.PositionX = this.GetPositionX(width, anchor, box.Style, layout);
			floater.PositionY = this.GetPositionY(floater.BoundingBox.Height, spacing, anchor, box.Style, layout);
			anchor.QJ(floater);
			if (anchor.Style != null) {
				anchor.Style.V(anchor.Style.X(LXC.VB), false);
			}
			layout.Formatter.I(anchor);
			anchor.TextFlags |= OWC.I;
			// The anchor's FloaterGaps are combined with those of the previous box through GCD.R.
			if (previous != null) {
				anchor.FloaterGaps = GCD.R(previous.FloaterGaps, anchor.FloaterGaps);
			}
			// Clipping starts from P() of the box bounds, adjusted by the box's borders when it
			// has them. Both the clip rectangle and the box are then forced to the exact Height,
			// and an HJD holding one FJD is applied to the anchor and box.
			if (clip) {
				RZC clipBounds = box.BoundingBox.P();
				if (box.Style != null) {
					BorderState clipBorders = null;
					if (box.Style.Y<BorderState>(LXC.VB, ref clipBorders)) {
						clipBorders.O(clipBounds, true);
					}
				}
				double height = this.Height;
				clipBounds.Height = height;
				box.BoundingBox.Height = height;
				HJD clipper = HJD.GH(box.BindingElement.SP);
				clipper.Add(FJD.GH(box.BindingElement.SP, null, clipBounds, null));
				clipper.EF(anchor, box);
				floater.IE();
			}
			container.AppendChild(anchor.BindingElement);
			return anchor;
		}

		/// <summary>
		/// Returns null when the paragraph, its properties or a FrameProperties child is missing.
		/// Only the first FrameProperties child is read.
		/// </summary>
		private static BJD GetFrame(W.Paragraph paragraph) {
			if (paragraph == null) {
				return null;
			}
			W.ParagraphProperties paragraphProperties = paragraph.ParagraphProperties;
			if (paragraphProperties == null) {
				return null;
			}
			W.FrameProperties firstChild = paragraphProperties.GetFirstChild<W.FrameProperties>();
			if (firstChild != null) {
				return new BJD(firstChild);
			}
			return null;
		}

        /// <summary>
        /// GetPositionX adds an offset to a start position that is X unless an explicit alignment
        /// resets it. Text anchors keep type XRC.B, while Margin and Page anchors use XRC.D.
        /// Unlisted alignments such as Inside add no offset.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		private FramePosition GetPositionX(double frameWidth, LXC anchor, DGD style, WordCore layout) {
            double position = X;
            double offset = 0;
            XRC type = XRC.B;
            bool leftToRight = layout.EB(style) == System.Windows.FlowDirection.LeftToRight;
            GIE sectionProperties = anchor.BindingElement.SP.TN;
            switch (AnchorX) {
			case W.HorizontalAnchorValues.Text: {
				// With an explicit alignment on a Text anchor, X is dropped and the offset is
				// measured against the anchor width. For example, anchor 400 and frame 100 give
				// 150 for Center, 300 for Right and Outside, and 0 for Left.
				if (AlignX != FramePosition.HorizontalAlignment.Auto) {
					position = 0d;
					switch (AlignX) {
					case FramePosition.HorizontalAlignment.Left:
						break;
					case FramePosition.HorizontalAlignment.Center:
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth) / 2;
						break;
					case FramePosition.HorizontalAlignment.Right:
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth);
						break;
					case FramePosition.HorizontalAlignment.Outside:
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth);
						break;
					}
				} else {
					// With Auto alignment, X is negated for right-to-left flow and shifted back by
					// the left indent of the style. When the style has a numbering style, that
					// numbering variant is used instead. For example, X 20 with indent 36 gives
					// -16.
					if (!leftToRight) {
						position = -position;
					}
					if (style != null) {
						DGD effectiveStyle = style;
						if (effectiveStyle.NumberingStyle != null) {
							effectiveStyle = effectiveStyle.NumberingStyle.NumberingStyleWithSelectedFix(style.S(), layout);
						}
						MWC indentation = null;
						if (effectiveStyle.Y<MWC>(LXC.SC, ref indentation)) {
							if (indentation.Left != null) {
								offset = -indentation.Left.Value;
							}
						}
					}
				}
				break;
			}
			// Margin alignments start at the left margin M.Left and add a difference measured
			// against the anchor width. For example, M.Left 72, anchor 468, frame 100 and Center
			// give 72 + 184 = 256. With Auto alignment, X plus M.Left is used, and both are
			// negated for right-to-left flow.
			case W.HorizontalAnchorValues.Margin:
				type = XRC.D;
				if (AlignX != FramePosition.HorizontalAlignment.Auto) {
					switch (AlignX) {
					case FramePosition.HorizontalAlignment.Left:
						position = 0d;
						offset = sectionProperties.M.Left;
						break;
					case FramePosition.HorizontalAlignment.Center:
						position = sectionProperties.M.Left;
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth) / 2;
						break;
					case FramePosition.HorizontalAlignment.Right:
						position = sectionProperties.M.Left;
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth);
						break;
					case FramePosition.HorizontalAlignment.Inside:
						position = sectionProperties.M.Left;
						break;
					case FramePosition.HorizontalAlignment.Outside:
						position = sectionProperties.M.Left;
						offset = Math.Abs(anchor.BoundingBox.Width - frameWidth);
						break;
					}
				} else {
					offset = sectionProperties.M.Left;
					if (!leftToRight) {
						position = -position;
						offset = -offset;
					}
				}
				break;
			// Page alignments measure against the page width L. For example, L 612 and frame 100
			// give 256 for Center, 512 for Right and Outside, and 0 for Left. Auto alignment keeps
			// X unchanged.
			case W.HorizontalAnchorValues.Page:
				type = XRC.D;
				if (AlignX != FramePosition.HorizontalAlignment.Auto) {
					position = 0d;
					switch (AlignX) {
					case FramePosition.HorizontalAlignment.Left:
						break;
					case FramePosition.HorizontalAlignment.Center:
						offset = (sectionProperties.L - frameWidth) / 2;
						break;
					case FramePosition.HorizontalAlignment.Right:
						offset = sectionProperties.L - frameWidth;
						break;
					case FramePosition.HorizontalAlignment.Outside:
						offset = sectionProperties.L - frameWidth;
						break;
					}
				}
				break;
			}
			position += offset;
			FramePosition result = new FramePosition(position, type);
			return result;
		}

        /// <summary>
        /// GetPositionY starts at Y and adds an offset chosen by AnchorY and AlignY. For Margin and
        /// Page anchors, the result is then pulled up so the frame fits within page height K.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		private FramePosition GetPositionY(double frameHeight, double spacing, LXC anchor, DGD style, WordCore layout) {
            double position = Y;
            double offset = 0;
            XRC type = XRC.B;
            GIE sectionProperties = anchor.BindingElement.SP.TN;
            OTD textArea = sectionProperties.O;
            switch (AnchorY) {
			case W.VerticalAnchorValues.Text:
				// This moves the anchor box itself down by a positive spacing. The offset then
				// subtracts the value EID.F returns for this style and the previous box's style.
				if (spacing > 0) {
					anchor.BoundingBox.Y += spacing;
				}
				LXC previousBox = anchor.Previous as LXC;
				offset = -EID.F(style, (previousBox == null) ? null : previousBox.Style, layout);
				break;
			case W.VerticalAnchorValues.Margin:
				type = XRC.D;
				// Margin alignments use the top margin M.Top and the text-area height I. Top and
				// Inside give M.Top, and Bottom and Outside give M.Top + I - height. Auto
				// alignment gives Y + M.Top.
				if (AlignY != FramePosition.VerticalAlignment.Auto) {
					switch (AlignY) {
					case FramePosition.VerticalAlignment.Top:
						position = 0d;
						offset = sectionProperties.M.Top;
						break;
					case FramePosition.VerticalAlignment.Center:
						position = sectionProperties.M.Top;
						offset = (textArea.I - frameHeight) / 2;
						break;
					case FramePosition.VerticalAlignment.Bottom:
						position = sectionProperties.M.Top;
						offset = textArea.I - frameHeight;
						break;
					case FramePosition.VerticalAlignment.Inside:
						position = 0d;
						offset = sectionProperties.M.Top;
						break;
					case FramePosition.VerticalAlignment.Outside:
						position = sectionProperties.M.Top;
						offset = textArea.I - frameHeight;
						break;
					}
				} else {
					offset = sectionProperties.M.Top;
				}
				break;
			case W.VerticalAnchorValues.Page:
				type = XRC.D;
				// Page alignments use page height K with a fixed 24 inset for Inside and Outside.
				// For example, K 792 and height 100 give 346 for Center, 692 for Bottom, 24 for
				// Inside and 668 for Outside. Auto alignment with a style adds the top border's J
				// value unless PKD.P reports true for that border.
				if (AlignY != FramePosition.VerticalAlignment.Auto) {
					position = 0d;
					switch (AlignY) {
					case FramePosition.VerticalAlignment.Top:
						break;
					case FramePosition.VerticalAlignment.Center:
						offset = (sectionProperties.K - frameHeight) / 2;
						break;
					case FramePosition.VerticalAlignment.Bottom:
						offset = sectionProperties.K - frameHeight;
						break;
					case FramePosition.VerticalAlignment.Inside:
						offset = 24;
						break;
					case FramePosition.VerticalAlignment.Outside:
						offset = (sectionProperties.K - frameHeight) - 24;
						break;
					}
				} else if (style != null) {
					BorderState borders = null;
					if (style.Y<BorderState>(LXC.VB, ref borders)) {
						if (!PKD.P(borders.Top)) {
							offset = borders.Top.J;
						}
					}
				}
				break;
			}
			position += offset;
			// For XRC.D positions, a frame whose bottom passes K is shifted up by the overflow,
			// but never above 0. For example, K 792, position 750 and height 100 give 650, while a
			// height of 900 gives 0.
			if (type == XRC.D) {
				double bottom = position + frameHeight;
				if (bottom > sectionProperties.K) {
					position = Math.Max(0, position - (bottom - sectionProperties.K));
				}
			}
			FramePosition result = new FramePosition(position, type);
			return result;
		}
	}
}
