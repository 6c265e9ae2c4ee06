using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.TextFormatting;
using DW = DocumentFormat.OpenXml.Wordprocessing;

namespace A {
	/// <summary>
	/// Represents a tab character.
	/// </summary>
	internal class TZC : FQC {
		/// <summary>
		/// Sentinel meaning no leader. GetLeaderChar returns it for every leader value it does not
		/// map.
		/// </summary>
		private const char NoLeader = '!';
		private URC textRun;
		private FQC leaderBlock;

		/// <summary>
		/// Default width of the tabulation (positioning) stop, in millimeters.
		/// </summary>
		[ThreadStatic]
		private static double defaultTabWidth;

		/// <summary>
		/// Gets or sets the default width of the tabulation (positioning) stop, in millimeters.
		/// </summary>
		public static double KK {//>>
			// ThreadStatic: each thread has its own value, and it starts at 0 on a new thread. The
			// stepping loops in NK and ComputeNewTabStop only end if this is set positive on the
			// layout thread first.
			get { return defaultTabWidth; }
			set { defaultTabWidth = value; }
		}//>> end-of TabWidth


		/// <summary>
		/// Represents a tab character.
		/// </summary>
		public TZC(DGD style) : this(style, true) {}

		/// <summary>
		/// Represents a tab character.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "By design overriden method cannot be called in the constructor.")]
		private TZC(DGD style, bool initializeTextRun) : base(null) {
			Style = style;
			// The private path passes false so that GE can assign a run copied from the original
			// tab.
			if (initializeTextRun) {
				textRun = new URC(this);
			}
		}


		/// <summary>
		/// Gets the underlying data binding element.
		/// </summary>
		public override JSD BindingElement {
			// While a leader block exists, bindings go to the leader's element instead of the
			// tab's own.
			get { return (leaderBlock == null) ? base.BindingElement : leaderBlock.BindingElement; }
		}


		public override int UE {//>> end-of LastCharOffset
			// A tab always counts as exactly one character.
			get { return 1; }
		}//<<LastCharOffset

		/// <summary>
		/// When overridden in derived classes returns value indicating if the
		/// current <see cref="YYB"/> object represents a paragraph break.
		/// </summary>
		public override bool WE {//>>Paragraph
			// Always false for a tab, whatever its position or stops.
			get { return false; }
		}//<<Paragraph

		/// <summary>
		/// Gets or sets line's custom tab stops.
		/// </summary>
		public VZC CustomTabStops {
			get { return customTabStops; }
			set { customTabStops = value; }
		}
		private VZC customTabStops;

		/// <summary>
		/// Gets or sets the text spans that form a chain of spans, the longest segments
		/// containing indivisible characters, and the first elements refer to the initial
		/// source line of text.
		/// </summary>
		public IList<TextSpan<TextRun>> RunSpans {
			get { return runSpans; }
			set { runSpans = value; }
		}
		private IList<TextSpan<TextRun>> runSpans;

		/// <summary>
		/// Gets or sets the line of text.
		/// </summary>
		public TextLine TextLine {
			get { return textLine; }
			set { textLine = value; }
		}
		private TextLine textLine;

		/// <summary>
		/// Content paragraph.
		/// </summary>
		public LXC Paragraph {
			get { return paragraph; }
			set { paragraph = value; }
		}
		private LXC paragraph;


		/// <summary>
		/// Builds tab stops from OpenXML-based <see cref="DW.Tabs"/> element.
		/// </summary>
		public static VZC UG(DW.Tabs tabsElement) {
			VZC zoTabStops = new VZC();
			foreach (DocumentFormat.OpenXml.OpenXmlElement xmlElement in tabsElement.Elements()) {
				DW.TabStop tabStopElement = xmlElement as DW.TabStop;
				// Stops without a position are skipped. A missing Val defaults to Left.
				if (tabStopElement != null && tabStopElement.Position != null && tabStopElement.Position.HasValue) {
					DW.TabStopValues tabType = DW.TabStopValues.Left;
					if (tabStopElement.Val != null && tabStopElement.Val.HasValue) {
						tabType = tabStopElement.Val.Value;
						// Clear, Decimal and Bar stops are dropped here and never reach layout.
						if (tabType == DW.TabStopValues.Clear ||
							tabType == DW.TabStopValues.Decimal ||
							tabType == DW.TabStopValues.Bar) {
							continue;
						}
					}
                    // Position is in twentieths of a point, so 720 becomes 36 before scaling by
                    // JDD.B. A missing leader becomes None.
                    zoTabStops.Add(new UZC((int)tabStopElement.Position / 20.0 * JDD.B,
                                           tabType,
                                           (tabStopElement.Leader != null && tabStopElement.Leader.HasValue) ?
                                            tabStopElement.Leader.Value :
                                            DW.TabStopLeaderCharValues.None));
				}
			}
			// An empty result becomes null, so callers read null as "no custom stops". A single
			// stop needs no sort.
			switch (zoTabStops.Count) {
				case 0 : return null;
				case 1 : break;
				default: zoTabStops.Sort(); break;
			}
			return zoTabStops;
		}

		/// <summary>
		/// Adds stops from one <see cref="VZC"/> collection into another.
		/// </summary>
		/// <param name="existingStops">Existing set of tab stops.</param>
		/// <param name="newStops">New stops.</param>
		/// <returns></returns>
		public static VZC LK(VZC existingStops, VZC newStops) {//>>
			if (existingStops == null) {
				// When only one side is present, the result is a new list that still refers to the
				// same stop objects.
				return (newStops == null || newStops.Count == 0) ? null : new VZC(newStops);
			}
			if (newStops == null) {
				return existingStops.Count == 0 ? null : new VZC(existingStops);
			}

			// The existing stops are cloned, so later shifting of the merged list does not move
			// them.
			VZC combinedStops = existingStops.D();
			combinedStops.AddRange(newStops);
			// Sorting orders stops by position only (see UZC.CompareTo).
			combinedStops.Sort();

			for(int i = 0; i < combinedStops.Count - 1; i++) {
				if (combinedStops[i].Position == combinedStops[i + 1].Position) {
					combinedStops.RemoveAt(i + 1);
					i--;
				}
			}
			return combinedStops;
		}//>> end-of MergeTabStops

		/// <summary>
		/// Assumption: tab stops are sorted in ascending order.
		/// </summary>
		public static void MK(VZC tabStops, double position,
							  					  bool limitedTabStops) {
			// Null means no custom stops. C shifts a collection only once; later calls do nothing.
			if (tabStops != null) {
				tabStops.C(position, limitedTabStops);
			}
		}//<<ShiftTabStops

		/// <summary>
		/// Calculates the position of the tab stop.
		/// </summary>
		/// <param name="position">Source position.</param>
		/// <param name="nextPosition">Next desired (implicit) position.</param>
		public static double NK(double position, double nextPosition, FlowDirection flowDirection) {
			if (flowDirection == FlowDirection.LeftToRight) {
				// The step is by the default width until the stop lies strictly past the position
				// by at least 1. For example, position 10, next 10.5 and width 12.5 give 23.
				while (nextPosition <= position || Math.Abs(nextPosition - position) < 1.0f) {
					nextPosition += KK;
				}
			} else {
				// Right-to-left mirrors this: the stop moves down until it lies at least 1 before
				// the position.
				while (nextPosition >= position || Math.Abs(nextPosition - position) < 1.0f) {
					nextPosition -= KK;
				}
			}
			return nextPosition;
		}

		#region overriden YYB members
		/// <summary>
		/// When overridden, perform any tasks that should be done after <see cref="QYC"/>'s
		/// properties are computed.
		/// </summary>
		public override void HE() {//>>PostOnPaperComputations
			// Nothing to decorate without a style or a paragraph.
			if (Style == null || Paragraph == null) {
				return;
			}

			TextDecorationCollection textDecorations = null;
			if (Style.Y<TextDecorationCollection>(FQC.T, ref textDecorations)) {
				// If no leader block exists, a temporary "\t" block is appended only for the
				// decoration calls and then removed. An existing leader block is kept.
				bool requiresVMLElement = leaderBlock == null;

				if (requiresVMLElement) {//>> create and initialize
					leaderBlock = MKD.GH(Paragraph, "\t", Style);
					Paragraph.BindingElement.AppendChild(leaderBlock.BindingElement);
				}//<<create and initialize

				//>> initialize
				foreach (TextDecoration textDecoration in textDecorations) {
					switch (textDecoration.Location) {
						case TextDecorationLocation.Strikethrough: {
							FCD.E(this);
						} break;
						case TextDecorationLocation.Underline: {
							FCD.D(this, textDecoration);
						} break;
					}//>> end-of switch on textDecoration.Location
				}
				//<< initialize

				if (requiresVMLElement) {//>> clean
					Paragraph.BindingElement.RemoveChild(leaderBlock.BindingElement);
					leaderBlock = null;
				}//<< clean
			}
		}//<<PostOnPaperComputations
		#endregion overriden YYB members

		#region overriden CQC members
		/// <summary>
		/// Slices <see cref="TZC"/> at the desired position.
		/// </summary>
		/// <param name="position">Position where <see cref="TZC"/> should be sliced.</param>
		/// <returns>
		/// Second part of the tab. If the tab has no helper text element,
		/// method returns the current instance.
		/// </returns>
		public override CQC GE(OIE position) {
			// Without a leader block the tab is not split; the whole tab is returned.
			if (leaderBlock == null) {
				return this;
			}

			// The new tab shares the style. Its run is copied through F with the new tab as owner.
			TZC first_tab = new TZC(Style, false);
			first_tab.textRun = textRun.F(first_tab);

			first_tab.leaderBlock = leaderBlock.GE(position) as FQC;

			return first_tab;
		}//>> end-of SliceAt

		/// <summary>
		/// Passes the scaling to the helper text element, if there is one.
		/// </summary>
		public override void LE(double xScale, double dpi) {
			if (leaderBlock != null) {
				leaderBlock.LE(xScale, dpi);
			}
		}
		#endregion overriden CQC members

		#region overriden FQC members
		public override TextRun VE() {
			return textRun;
		}
		#endregion overriden FQC members

		#region overriden IZC members
		/// <summary>
        /// Prepares <see cref="QYC"/> for formatting.
        /// </summary>
        /// <param name="startPositionX">Distance from the beginning of line of text to the
        ///     beginning of text block.</param>
        /// <param name="startPositionY">Distance from the beginning of page to the
        ///     beginning of text block.</param>
        /// <param name="boundary">Distance from the beginning of line of text to the
        ///     right text margin.</param>
        /// <param name="tabPosition">Position from which the next tab stop is searched.</param>
        /// <param name="maxWidth">Maximum width of the tab.</param>
        /// <param name="flowDirection">Direction of flow of text in a top-level paragraph set.</param>
        /// <param name="formatter">Formatter.</param>
        public override void ME(double startPositionX, double startPositionY, double boundary, double tabPosition, double maxWidth, FlowDirection flowDirection, WordCore formatter) {//>>
            base.ME(startPositionX, startPositionY, boundary, tabPosition, maxWidth, flowDirection, formatter);

			// Clear means no aligned custom stop was found. NoLeader means no leader is drawn.
			DW::TabStopValues tabType = DW.TabStopValues.Clear;
			char leader = NoLeader;

			// tabPosition is replaced by the stop that was found.
			ComputeNewTabStop(startPositionX, flowDirection, ref tabPosition, ref tabType, ref leader);

            // Abs keeps right-to-left widths positive, e.g. start 100 and stop 40 give 60, capped
            // at maxWidth.
            BoundingBox.Width = Math.Min(
				Math.Abs(tabPosition - startPositionX),
                maxWidth);

            // Left and Start also get here, but AdjustAlignedWidth leaves their width unchanged.
            if (tabType != DW.TabStopValues.Clear) {
                AdjustAlignedWidth(tabType);
            }

			if (leader != NoLeader) {
				// Falls back to the paragraph style. CB is applied to the result of S, not
				// directly to the tab's style.
				DGD tabStyle = Style ?? Paragraph.Style;
				if (tabStyle != null) {
					tabStyle = tabStyle.S();
					tabStyle.CB();
				}

				string leaderText = new String(leader, 1);
				double leaderWidth = formatter.Formatter.J(null, leaderText, tabStyle).Width;
				// The count of whole leader characters that fit, e.g. width 50 and leader width 4
				// give 12. A count of zero draws nothing.
				int leaderCount = (int)(BoundingBox.Width / leaderWidth);
				if (leaderCount > 0) {//>> create and initialize
					leaderText = new String(leader, leaderCount);
					// Must use separate element otherwise soft return (line break)
					// element placed to separate line will try to inherit tab leader
					leaderBlock = MKD.GH(Paragraph, leaderText, tabStyle);
   					leaderBlock.OF = "LEADER";
					// The leader is laid out with the same arguments as the tab.
					leaderBlock.ME(startPositionX, startPositionY, boundary, tabPosition, maxWidth, flowDirection, formatter);
					Paragraph.BindingElement.AppendChild(leaderBlock.BindingElement);
				}//<< create and initialize
			}
        }//>> end-of ComputeOnPaperLayout
        #endregion overriden IZC members


		#region HELPER METHODS
		/// <summary>
		/// Decimal, Bar and any other type collapse to Clear, which skips the alignment adjustment.
		/// </summary>
		private static DW::TabStopValues NormalizeTabType(DW::TabStopValues tabType) {
			switch (tabType) {
			case DW::TabStopValues.Left:
			case DW::TabStopValues.Start:
			case DW::TabStopValues.Center:
			case DW::TabStopValues.Right:
			case DW::TabStopValues.End: return tabType;
			default: return DW::TabStopValues.Clear;
			}
		}

		/// <summary>
		/// MiddleDot draws as '.', and Heavy as '_'. None and unmapped values give no leader.
		/// </summary>
		private static char GetLeaderChar(DW::TabStopLeaderCharValues leaderValue) {
			switch (leaderValue) {
			case DW::TabStopLeaderCharValues.Dot:
			case DW::TabStopLeaderCharValues.MiddleDot:
			return '.';

			case DW::TabStopLeaderCharValues.Hyphen:
			return '-';

			case DW::TabStopLeaderCharValues.Underscore:
			case DW::TabStopLeaderCharValues.Heavy:
			return '_';

			default:
			return NoLeader;
			}
		}

		/// <summary>
		/// Computes the next tabulation stop after the specified position.
		/// </summary>
		/// <param name="position">X coordinate of the tab being checked.</param>
		/// <param name="tabStop">IMPORT: Initial tabulation stop;
		///     EXPORT: Next tabulation stop.</param>
		/// <param name="newStopType">Type of the custom tabulation stop, if one was found.</param>
		/// <param name="leader">Leader character of the custom tabulation stop, if one was found.</param>
		/// <param name="flowDirection">Direction of flow of text in a top-level paragraph set.</param>
		private void ComputeNewTabStop(double position, FlowDirection flowDirection, ref double tabStop, ref DW::TabStopValues newStopType, ref char leader) {//>>
			bool L2R = flowDirection == FlowDirection.LeftToRight;
			if (CustomTabStops != null) {
				foreach (UZC stop in CustomTabStops) {
					// The nearest stop beyond the position in the flow direction wins.
					// The list is expected to be sorted ascending.
					bool found = L2R ? stop.Position > position : stop.Position < position;
					if (found) {
						tabStop = stop.Position;
						newStopType = NormalizeTabType(stop.TabType);
						leader = GetLeaderChar(stop.Leader);
						if (L2R) {
							break;
						}
					} 
				}
			}
			// Even a custom stop closer than 1 to the position is pushed on by default-width
			// steps. Without a custom stop, stepping starts from the incoming value.
			while ((L2R ? tabStop <= position : tabStop >= position) || Math.Abs(tabStop - position) < 1.0f) {
				tabStop += L2R ? KK : -KK;
			}
		}//>> end-of ComputeNewTabStop

		private void AdjustAlignedWidth(DW::TabStopValues tabType) {
			// Only the span right after this tab's run is measured. If there is none, or it has no
			// rectangle, the width stays as it is.
			for (int i = 0; i != RunSpans.Count; ++i) {
				if (RunSpans[i].Value == textRun) {
					++i;
					if (i >= RunSpans.Count) {
						break;
					}
					RZC rect = PYC.G(RunSpans[i], TextLine);
					if (rect == null) {
						break;
					}
					double pastAlignementWidth = 0;
					switch (tabType) {
					    // Right and End subtract the whole next run, e.g. width 80 with a 30-wide
					    // run gives 50.
					    case DW::TabStopValues.Right: {
						    pastAlignementWidth = rect.Width;
					    } break;
					    case DW::TabStopValues.End: {
						    pastAlignementWidth = rect.Width;
					    } break;
					    case DW::TabStopValues.Center: {
						    // Center subtracts half the run, so the same example gives 65.
						    pastAlignementWidth = rect.Width / 2;
					    } break;
                        default: break;
					}
					// If the run would not fit inside the tab, the width is left unchanged rather
					// than shrunk to zero or below.
					if (pastAlignementWidth == 0 || BoundingBox.Width <= pastAlignementWidth) {
						break;
					}
					BoundingBox.Width -= pastAlignementWidth;
					break;
				}
			}
		}
		#endregion HELPER METHODS
	}//>> end-of TabCharacter
}
