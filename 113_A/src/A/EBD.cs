/*
 * Tracks Word field characters and field codes while runs are read, and turns each finished field
 * into rendered inline content. At a Begin character, TI adds a hidden one-character EBD marker to
 * the parent block. SG then parses the field code text into the shared state record
 * `wc.CurrentFieldCode`, which holds BeginFound, FieldType, FieldData and NestedLevel. At End, TI
 * calls ApplyField, which dispatches on FieldType. Most Apply* methods remove the marker and every
 * inline after it through RemoveField, then append new content with `parent.UG`. For type J,
 * nested Begins tag their markers with a level, FindNestedBlock searches back through earlier
 * blocks for them, and ClearFieldFormatting walks forward from there.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Documents;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.Windows.Media.TextFormatting;
	using System.Xml;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Packaging;
	using DocumentFormat.OpenXml.Wordprocessing;
	using Color = System.Windows.Media.Color;

	// https://support.office.com/en-us/article/Field-codes-List-of-field-names-bdf54c34-ed23-43fb-8c91-4d065581b4a2?CorrelationId=d3c2fb34-6272-45ea-9bad-a0a5f0ad0a43&ui=en-US&rs=en-US&ad=US
	internal class EBD: XPC {
		/// <summary>
		/// XC supplies the quoted format group for ApplyDateTimeField, YC the format and size-unit
		/// groups for ApplyFileSizeField, and ZC the format group for ApplyPageField; all three
		/// ignore case.
		/// </summary>
		static internal readonly Regex XC = new Regex(WFD.B(26297), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		static internal readonly Regex YC = new Regex(WFD.B(26483), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		static internal readonly Regex ZC = new Regex(WFD.B(26675), RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Builds the reset state: no field open, FieldType DBD.A, empty data and level 0, with a
		/// null base argument.
		/// </summary>
		public EBD()
			: base(null) {
			this.BeginFound = false;
			this.FieldType = DBD.A;
			this.FieldData = string.Empty;
			this.NestedLevel = 0;
		}
		/// <summary>
		/// Marker constructor; it keeps the Begin FieldChar so RemoveField can later return it and
		/// ApplyFormField can read its FormFieldData.
		/// </summary>
		EBD(FieldChar fieldChar)
			: this() {
			this.FieldChar = fieldChar;
		}

		/// <summary>
		/// Returns the constant 1, the same count that ZD passes to TextHidden.
		/// </summary>
		public override Int32 YD {
			get {
				return 1;
			}
		}
		public override Boolean SE {
			get {
				return true;
			}
		}

		/// <summary>
		/// On the state record, Begin sets this and End or an unknown character type clears it; SG
		/// ignores field code text while it is false.
		/// </summary>
		bool BeginFound {
			get;
			set;
		}
		/// <summary>
		/// ApplyField switches on this value; DBD.A has no case there and is the value every reset
		/// uses.
		/// </summary>
		DBD FieldType {
			get;
			set;
		}
		/// <summary>
		/// Holds the field code text after the first space, with trailing blanks trimmed; it is
		/// read by the Apply* methods and copied onto nested markers.
		/// </summary>
		string FieldData {
			get;
			set;
		}
		/// <summary>
		/// Set only on markers created at Begin; on the state record it stays null unless assigned
		/// elsewhere.
		/// </summary>
		FieldChar FieldChar {
			get;
			set;
		}
		/// <summary>
		/// On the state record this counts the open nested J fields; on a marker it is the level it
		/// was tagged with, and 0 means untagged.
		/// </summary>
		int NestedLevel {
			get;
			set;
		}

		// ******************************************************************
		public static void SG(FieldCode fieldCode, WQC wc) {
			// Splits the field code at the first space: the first word selects FieldType and the
			// remainder becomes FieldData. For example, " X a b " trims to "X a b ", giving type
			// "X" and data "a b". Text with no space after trimming changes nothing. An
			// unrecognised first word still overwrites FieldData but leaves FieldType as Begin set
			// it.
			Contract.Requires<ArgumentNullException>(fieldCode != null);
			Contract.Requires<ArgumentNullException>(wc != null);

			if (!wc.CurrentFieldCode.BeginFound) {
				return;
			}

			if (string.IsNullOrEmpty(fieldCode.Text)) {
				return;
			}
			var data = fieldCode.Text.TrimStart();
			var k = data.IndexOf(' ', 0);
			if (k == -1) {
				return;
			}

			string type = data.Substring(0, k);
			wc.CurrentFieldCode.FieldData = data.Substring(k + 1, data.Length - k - 1).TrimEnd();
			if (type == WFD.B(26168)) {
				wc.CurrentFieldCode.FieldType = DBD.B;
			} else if (type == WFD.B(14257)) {
				wc.CurrentFieldCode.FieldType = DBD.C;
			} else if (type == WFD.B(14266)) {
				wc.CurrentFieldCode.FieldType = DBD.D;
			} else if (type == WFD.B(14240)) {
				wc.CurrentFieldCode.FieldType = DBD.E;
			} else if (type == WFD.B(26187)) {
				wc.CurrentFieldCode.FieldType = DBD.F;
			} else if (type == WFD.B(26212)) {
				wc.CurrentFieldCode.FieldType = DBD.G;
			} else if (type == WFD.B(26237)) {
				wc.CurrentFieldCode.FieldType = DBD.H;
			} else if (type == WFD.B(7942)) {
				wc.CurrentFieldCode.FieldType = DBD.I;
			} else if (type == WFD.B(26254)) {
				wc.CurrentFieldCode.FieldType = DBD.J;
			}
		}

		/// <summary>
		/// Reacts to Begin, Separate and End field characters, in document order, and keeps
		/// `wc.CurrentFieldCode` consistent across them.
		/// </summary>
		public static void TI(FieldChar fieldChar, SQC parent, WQC wc, NRC nrc) {
			Contract.Requires<ArgumentNullException>(fieldChar != null);
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);

			switch (fieldChar.FieldCharType.Value) {
				case FieldCharValues.Begin:
					// A Begin arriving while another field is still open. When the open field is
					// type J, its untagged marker is tagged with the next level and given the open
					// field's type and data. TakeFieldBegin only takes level-0 markers, so the
					// tagged marker survives until its End finds it again. Otherwise the open
					// field's marker alone is removed, and its inlines stay.
					if (wc.CurrentFieldCode.BeginFound) {
						var type = wc.CurrentFieldCode.FieldType;
						if (type == DBD.J) {
							// With 0 only the untagged Begin marker of the open field is taken.
							var fieldField = FindFieldBegin(parent, 0);
							if (fieldField == null) {
								FieldChar prevFieldChar = TakeFieldBegin(parent).Second;
							} else {
								// Example: with the state level at 0, the marker is tagged 1 and
								// the state level becomes 1.
								fieldField.NestedLevel = ++wc.CurrentFieldCode.NestedLevel;
								fieldField.FieldType = wc.CurrentFieldCode.FieldType;
								fieldField.FieldData = wc.CurrentFieldCode.FieldData;
							}
						} else {
							FieldChar prevFieldChar = TakeFieldBegin(parent).Second;
						}
					}

					// The new field starts untyped until SG sees its code; FieldData is not
					// cleared here and keeps its previous value until SG or ApplyField replaces
					// it.
					wc.CurrentFieldCode.BeginFound = true;
					wc.CurrentFieldCode.FieldType = DBD.A;

					// The marker records where the field's inlines begin, so RemoveField knows
					// where to start removing.
					var fieldStart = new EBD(fieldChar);
					parent.Inlines.Add(fieldStart);
					break;

				case FieldCharValues.End:
					SQC formattingParent = null;
					bool isCommand = true;

					// An End with no open field can only belong to a tagged J field. The current
					// level is searched in this block and then in earlier blocks. On a match, that
					// marker's type and data are restored, the level drops by one, and the search
					// result becomes the starting block for ClearFieldFormatting.
					if (!wc.CurrentFieldCode.BeginFound) {
						if (wc.CurrentFieldCode.NestedLevel > 0) {
							EBD nFieldBegin;
							formattingParent = FindNestedBlock(parent, wc.CurrentFieldCode.NestedLevel, out nFieldBegin);
							if (formattingParent != null) {
								wc.CurrentFieldCode.NestedLevel--;
								wc.CurrentFieldCode.FieldType = nFieldBegin.FieldType;
								wc.CurrentFieldCode.FieldData = nFieldBegin.FieldData;
								formattingParent.WG(nFieldBegin);
								isCommand = false;
							}
						}

						// A stray End that matches no tagged marker only resets the type.
						if (isCommand) {
							wc.CurrentFieldCode.FieldType = DBD.A;
							return;
						}
					}

					wc.CurrentFieldCode.BeginFound = false;
					
					// For an untyped field only the marker is removed; the inlines collected since
					// Begin stay as they are.
					if (wc.CurrentFieldCode.FieldType == DBD.A) {
						FieldChar lastFieldChar = TakeFieldBegin(parent).Second;
						return;
					}

					// Without a nested match, formatting work starts and ends in the current
					// block.
					formattingParent = formattingParent ?? parent;
					ApplyField(parent, wc, nrc, formattingParent);
					break;

				// Separate needs no action, because the result runs after it are still removed or
				// moved as part of the field at End.
				case FieldCharValues.Separate:
					break;

				default:
					// Any other character type closes the field without applying it.
					wc.CurrentFieldCode.BeginFound = false;
					break;
			}
		}

		// ******************************************************************
		public override UPC EE(CCE cce) {
			return this;
		}
		public override void JE(double availableWidth, double availableHeight) {
		}
		public override System.Windows.Media.TextFormatting.TextRun ZD() {
			// The marker takes up one hidden character in text formatting and draws nothing.
			return new System.Windows.Media.TextFormatting.TextHidden(1);
		}

		// ******************************************************************
		public void NG() {
			// Returns this instance to the state the parameterless constructor builds, and also
			// drops FieldChar.
			BeginFound = false;
			FieldType = DBD.A;
			FieldData = string.Empty;
			FieldChar = null;
			NestedLevel = 0;
		}

		// ******************************************************************
		static LRC.JRC<int, FieldChar> TakeFieldBegin(SQC parent) {
			// Removes the first untagged Begin marker in parent and returns its former index
			// together with its FieldChar. Tagged markers are skipped so nested J fields keep
			// theirs. Example: for [run, marker, run] it returns (1, fc) and leaves [run, run], so
			// index 1 now points to the first inline after the marker. If there is no such marker,
			// it returns (int.MaxValue, null).
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Ensures(Contract.Result<LRC.JRC<int, FieldChar>>() != null);

			LRC.JRC<int, FieldChar> ret = new LRC.JRC<int, FieldChar>(int.MaxValue, null);

			for (int i = 0; i < parent.Inlines.Count; i++) {
				EBD field = parent.Inlines[i] as EBD;
				if (field != null) {
					if (field.FieldChar != null) {
						if (field.FieldChar.FieldCharType == FieldCharValues.Begin) {
							if (field.NestedLevel == 0) {
								ret.First = i;
								ret.Second = field.FieldChar;
								parent.Inlines.RemoveAt(i);
								break;
							}
						}
					}
				}
			}

			return ret;
		}

		static EBD FindFieldBegin(SQC parent, int nestedLevel) {
			// Returns the first Begin marker whose level equals nestedLevel; -1 matches a marker
			// at any level.
			Contract.Requires<ArgumentNullException>(parent != null);

			foreach (XPC inlines in parent.Inlines) {
				EBD inline = inlines as EBD;
				if (inline != null) {
					if (inline.FieldChar != null && inline.FieldChar.FieldCharType == FieldCharValues.Begin) {
						if (nestedLevel == -1 || nestedLevel == inline.NestedLevel) {
							return inline;
						}
					}
				}
			}
			return null;
		}
		static SQC FindNestedBlock(SQC parent, int nestingLevel, out EBD nestedFieldItem) {
			// Recurses through `Previous` while it is an SQC, returning the first block that holds
			// the marker for that level. Both results are null when the chain ends without a
			// match.
			nestedFieldItem = FindFieldBegin(parent, nestingLevel);
			if (nestedFieldItem != null) {
				return parent;
			}
			SQC prev = parent.Previous as SQC;
			return prev != null ? FindNestedBlock(prev, nestingLevel, out nestedFieldItem) : null;
		}

		// ******************************************************************
		static void ApplyField(SQC parent, WQC wc, NRC nrc, SQC formattingParent) {
			// Only type J uses formattingParent; the other types work on parent alone.
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);
			Contract.Requires<ArgumentNullException>(formattingParent != null);

			switch (wc.CurrentFieldCode.FieldType) {
				case DBD.B: ApplyElementField(parent, wc); break;

				case DBD.C:
				case DBD.D:
					ApplyDateTimeField(parent, wc, nrc);
					break;

				case DBD.E: ApplyFileSizeField(parent, wc, nrc); break;

				case DBD.F:
				case DBD.G:
				case DBD.H:
					ApplyFormField(parent, wc, nrc);
					break;

				case DBD.I: ApplyPageField(parent, wc, nrc); break;
				case DBD.J: ClearFieldFormatting(formattingParent, parent, wc); break;
			}

			// The state is reset after every dispatch, including types with no case, so the next
			// field starts clean.
			wc.CurrentFieldCode.FieldType = DBD.A;
			wc.CurrentFieldCode.FieldData = string.Empty;
		}

		// ******************************************************************
		static void ApplyElementField(SQC parent, WQC wc) {
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);

			// Creates a new element through the parent's SP, then moves the XML of the field's
			// inlines into it.
			JJD fce = parent.BindingElement.SP.CreateElement(string.Empty, WFD.B(11524), WFD.B(2175)) as JJD;

			FieldChar fChar = RemoveField(parent, fce);
			// A null FieldChar means no untagged marker was found, so nothing was moved and the
			// new element is dropped.
			if (fChar == null) {
				return;
			}

			if (!string.IsNullOrEmpty(wc.CurrentFieldCode.FieldData)) {
				CBD.B(fce, wc.CurrentFieldCode.FieldData);
			}

			// The wrapper is appended at the end of the parent's XML, after FieldData has been
			// passed to CBD.B when it is non-empty.
			parent.BindingElement.AppendChild(fce);
		}

		static void ApplyDateTimeField(SQC parent, WQC wc, NRC nrc) {
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);

			// The field's inlines are dropped and replaced by a single formatted timestamp.
			RemoveField(parent, null);
			string timeFormatting = wc.CurrentFieldCode.FieldData;

			Match m = XC.Match(timeFormatting);
			// The captured group, stripped of quotes, is rewritten by a chain of replacements into
			// one common target string. Without a match, the raw FieldData is used as the format.
			if (m.Success) {
				timeFormatting = m.Groups[WFD.B(14275)].Value.Trim('"');
				timeFormatting = timeFormatting.Replace(WFD.B(14309), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14325), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14336), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14347), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14354), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14361), WFD.B(14320));
				timeFormatting = timeFormatting.Replace(WFD.B(14368), WFD.B(14320));
			}

			// An empty format falls back to one of two defaults, chosen by whether the type is D.
			if (string.IsNullOrEmpty(timeFormatting)) {
				if (wc.CurrentFieldCode.FieldType == DBD.D) {
					timeFormatting = WFD.B(13817);
				} else {
					timeFormatting = WFD.B(9987);
				}
			}

			// Uses the current local time, formatted with the invariant culture.
			parent.UG(ZDD.DG(parent, DateTime.Now.ToString(timeFormatting, CultureInfo.InvariantCulture), nrc.S()));
		}

		// ******************************************************************
		static void ApplyFileSizeField(SQC parent, WQC wc, NRC nrc) {
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);

			RemoveField(parent, null);
			// The size comes from `wc.FileInfo.Size`, in the units that value already has.
			long fileSize = wc.FileInfo.Size;
			string pictureFormatting = wc.CurrentFieldCode.FieldData;

			Match m = YC.Match(wc.CurrentFieldCode.FieldData);
			if (m.Success) {
				pictureFormatting = m.Groups[WFD.B(14275)].Value.Trim('"');

				// Leading backslashes are stripped from the unit switch before it is compared.
				// Math.Round rounds halves to even, so 1536/1024 = 1.5 becomes 2 and 2560/1024 =
				// 2.5 also becomes 2.
				string sizeFormat = m.Groups[WFD.B(14288)].Value.TrimStart('\\');
				if (sizeFormat == WFD.B(14303)) { // KBytes
					fileSize = (long)Math.Round(fileSize / 1024.0, 0);
				} else if (sizeFormat == WFD.B(14306)) { // MBytes
					fileSize = (long)Math.Round(fileSize / (1024.0 * 1024.0), 0);
				}
			}

			// Without a match, the whole FieldData is the numeric format; an empty format gives
			// the general format, for example "1536".
			parent.UG(ZDD.DG(parent, fileSize.ToString(pictureFormatting, CultureInfo.InvariantCulture), nrc.S()));
		}

		// ******************************************************************
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
		static void ApplyFormField(SQC parent, WQC wc, NRC nrc) {
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);

			// The form data comes from the removed Begin marker; if that marker is missing or has
			// no form data, nothing is drawn.
			FieldChar fieldChar = RemoveField(parent, null);
			if (fieldChar == null || fieldChar.FormFieldData == null) {
				return;
			}

			FormFieldData formFieldData = fieldChar.FormFieldData;
			// Each CheckBox, DropDownListFormField or TextInput child adds one drawing or text
			// inline; other children are ignored.
			foreach (var element in formFieldData.ChildElements) {
				if (element is CheckBox) {
					Boolean isChecked = false;
					// If several default states appear, the last one wins; without one the box is
					// drawn unchecked.
					foreach (var checkElement in element.ChildElements) {
						var isCheckedCheckStatus = checkElement as DefaultCheckBoxFormFieldState;
						if (isCheckedCheckStatus != null) {
							isChecked = isCheckedCheckStatus.Val.Value;
						}
					}

					// create a square with or without an inner X
					var dlf = wc.Formatter.J(null, WFD.B(1021), nrc);
					// The side length is the measured height divided by WUC.B; Height is assigned
					// afterwards so it copies the reduced Width.
					dlf.Width = dlf.Height / WUC.B;
					dlf.Height = dlf.Width;

					var isLayoutLTR = wc.DB(nrc) == FlowDirection.LeftToRight;
					var tup = parent.BindingElement.SP.XO.O;
					// The start edge is at F for left-to-right layout and at F + H otherwise; the
					// same rule is used for the placeholder boxes below.
					double x = isLayoutLTR ? tup.F : tup.F + tup.H;
					double y = tup.G;

					ZCD border = null;
					YPC gp = YPC.DG(parent.BindingElement.SP);

					// Outline path: gray fill, black stroke of width 1, closed, drawn through the
					// four corners in order.
					var bc = ZCD.DG(parent.BindingElement, WFD.B(26261));
					bc.BoundingBox.X = x;
					bc.JF = Color.FromRgb(0, 0, 0);
					bc.MF = Color.FromRgb(192, 192, 192);
					bc.IF = 1;
					bc.IsClosed = true;

					bc.HJ();
					bc.KE(x, y, true);
					bc.LJ(x + dlf.Width, y, true);
					bc.LJ(x + dlf.Width, y + dlf.Height, true);
					bc.LJ(x, y + dlf.Height, true);
					bc.IJ();
					bc.GE();

					// For a checked box, a second path pairs opposite corners with half-width
					// strokes.
					if (isChecked) {
						border = ZCD.DG(parent.BindingElement, WFD.B(26270));
						border.JF = Color.FromRgb(0, 0, 0);
						border.IF = 0.5;

						border.HJ();
						border.KE(x, y, true);
						border.LJ(x + dlf.Width, y + dlf.Height, true);
						border.KE(x, y + dlf.Height, true);
						border.LJ(x + dlf.Width, y, true);

						border.IJ();
					}

					// The outline and the optional cross go into one group, which becomes the
					// single appended inline.
					gp.Add(bc);
					if (border != null) {
						gp.Add(border);
					}
					parent.UG(gp);
				}
				else if (element is DropDownListFormField) {
					// Entries are kept in document order and the default index starts at 0.
					// Example: entries ["a", "b"] with index 1 show "b".
					Int32 selectedItemIndex = 0;
					var actionItems = new List<string>();
					foreach (var dropDownListElement in element.ChildElements) {
						var dropDownListEntryElement = dropDownListElement as ListEntryFormField;
						if (dropDownListEntryElement != null) {
							actionItems.Add(dropDownListEntryElement.Val);
						} else {
							var dropDownDefaultItemElement = dropDownListElement as DefaultDropDownListItemIndex;
							if (dropDownDefaultItemElement != null) {
								selectedItemIndex = dropDownDefaultItemElement.Val;
							}
						}
					}

					// An index at or past the entry count, or an empty entry, draws a gray
					// placeholder 2.5 times as wide as it is high instead of text.
					var selectedItem = selectedItemIndex < actionItems.Count ? actionItems[selectedItemIndex] : null;
					if (string.IsNullOrEmpty(selectedItem)) {
						var dlf = wc.Formatter.J(null, WFD.B(1021), nrc);
						dlf.Width = dlf.Height * 2.5;

						var isLayoutLTR = wc.DB(nrc) == FlowDirection.LeftToRight;
						var tup = parent.BindingElement.SP.XO.O;
						double x = isLayoutLTR ? tup.F : tup.F + tup.H;
						double y = tup.G;

						var gp = YPC.DG(parent.BindingElement.SP, WFD.B(26281));
						gp.Add(VPC.DG(parent.BindingElement.SP, null, new XDD(x, y, dlf.Width, dlf.Height), new SolidColorBrush(Color.FromRgb(192, 192, 192))));
						parent.UG(gp);
					} else {
						// The entry text gets the GF tag; its WPC.H setter is replaced with a
						// fixed gray brush.
						var te = ZDD.DG(parent, selectedItem, nrc != null ? nrc.S() : new NRC(null));
						te.GF = WFD.B(26281);
						te.Style.V(te.Style.X(WPC.H), false);
						te.Style.Setters.Add(GYC.F<ZDD>(WPC.H, new SolidColorBrush(Color.FromRgb(192, 192, 192))));
						parent.UG(te);
					}
				}
				else if (element is TextInput) {
					String inputValue = null;
					// If several default strings appear, the last one wins; an empty or missing
					// value gives the same placeholder as the drop-down.
					foreach (var textElement in element.ChildElements) {
						var inputValueElement = textElement as DefaultTextBoxFormFieldString;
						if (inputValueElement != null) {
							inputValue = inputValueElement.Val;
						}
					}

					if (string.IsNullOrEmpty(inputValue)) {
						var dlf = wc.Formatter.J(null, WFD.B(1021), nrc);
						dlf.Width = dlf.Height * 2.5;

						var isLayoutLTR = wc.DB(nrc) == FlowDirection.LeftToRight;
						var tup = parent.BindingElement.SP.XO.O;
						double x = isLayoutLTR ? tup.F : tup.F + tup.H;
						double y = tup.G;

						var gp = YPC.DG(parent.BindingElement.SP, WFD.B(26290));
						gp.Add(VPC.DG(parent.BindingElement.SP, null, new XDD(x, y, dlf.Width, dlf.Height), new SolidColorBrush(Color.FromRgb(192, 192, 192))));
						parent.UG(gp);
					} else {
						var te = ZDD.DG(parent, inputValue, nrc != null ? nrc.S() : new NRC(null));
						te.GF = WFD.B(26290);
						te.Style.V(te.Style.X(WPC.H), false);
						te.Style.Setters.Add(GYC.F<ZDD>(WPC.H, new SolidColorBrush(Color.FromRgb(192, 192, 192))));
						parent.UG(te);
					}
				}
			}
		}

		static void ApplyPageField(SQC parent, WQC wc, NRC nrc) {
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);
			Contract.Requires<ArgumentNullException>(nrc != null);

			// The page number comes from `wc.CurrentPageNumber`, and the format from ZC's group
			// with quotes trimmed.
			RemoveField(parent, null);
			Int32 pageNumber = wc.CurrentPageNumber;
			string pageFormatting = string.Empty;
			Match m = ZC.Match(wc.CurrentFieldCode.FieldData);
			if (m.Success) {
				pageFormatting = m.Groups[WFD.B(14375)].Value.Trim('"');
			}

			// Invariant decimal digits are the default, for example "7", and are kept for any
			// switch not listed below.
			var text = pageNumber.ToString(CultureInfo.InvariantCulture);
			if (pageFormatting == WFD.B(14390)) {
				// One switch wraps the decimal number between two fixed strings; the others
				// convert it through UQC.J with a TQC member.
				text = WFD.B(14488) + pageNumber + WFD.B(14493);
			} else if (pageFormatting == WFD.B(14411)) {
				text = UQC.J(pageNumber, TQC.R);
			} else if (pageFormatting == WFD.B(14432)) {
				text = UQC.J(pageNumber, TQC.P);
			} else if (pageFormatting == WFD.B(14453)) {
				text = UQC.J(pageNumber, TQC.S);
			} else if (pageFormatting == WFD.B(14464)) {
				text = UQC.J(pageNumber, TQC.Q);
			} else if (pageFormatting == WFD.B(14475)) {
				text = UQC.J(pageNumber, TQC.O);
			}

			parent.UG(ZDD.DG(parent, text, nrc.S()));
		}

		// ******************************************************************
		static void ClearFieldFormatting(SQC firstInline, SQC parent, WQC wc) {
			Contract.Requires<ArgumentNullException>(firstInline != null);
			Contract.Requires<ArgumentNullException>(parent != null);
			Contract.Requires<ArgumentNullException>(wc != null);

			// Processes firstInline and then each following block, via `Next`, until it has
			// processed parent. In each block, only inlines accepted by CBD.C are processed.
			SQC block = firstInline;
			foreach (var inline in block.Inlines) {
				if (!CBD.C(inline)) {
					continue;
				}

				if (inline.Style != null) {
					Brush backgroundBrush = null;
					// When the inline names a style, `wc.AB` resolves it, and that style's WPC.N
					// value is the reference brush.
					NRC nrc = !string.IsNullOrEmpty(inline.Style.Id) ? wc.AB(inline.Style.Id) : null;
					if (nrc != null) {
						var setter = nrc.X(WPC.N);
						if (setter != null) {
							backgroundBrush = setter.Value as Brush;
						}
					}

					Boolean isUnset = false;
					var setterInstance = inline.Style.X(WPC.N);
					if (setterInstance != null) {
						// The inline's own WPC.N setter is removed when the style has no brush, or
						// when KZC.F returns true for the two brushes.
						if (backgroundBrush == null || KZC.F(backgroundBrush, setterInstance.Value as Brush)) {
							inline.Style.V(setterInstance, false);
							isUnset = true;
						}
					}

					// Takes the first underline in the style's decoration collection as the
					// reference for the check below.
					TextDecoration mergedTextDecoration = null;
					if (nrc != null) {
						var setterInstanceMergedStyle = nrc.X(XPC.S);
						if (setterInstanceMergedStyle != null) {
							var tds = setterInstanceMergedStyle.Value as TextDecorationCollection;
							if (tds != null) {
								foreach (var item in tds) {
									if (item.Location == TextDecorationLocation.Underline) {
										mergedTextDecoration = item;
										break;
									}
								}
							}
						}
					}

					var setterInstanceItemStyle = inline.Style.X(XPC.S);
					if (setterInstanceItemStyle != null) {
						var tds = setterInstanceItemStyle.Value as TextDecorationCollection;
						if (tds != null) {
							// Changes go to a clone, which is then assigned back to the setter, so
							// the original collection object is never edited. Only the first
							// underline is handled. It is removed only when IG returns a value
							// and, if the style has an underline, DTC.F accepts the pair.
							var clonedTds = tds.Clone();
							foreach (var item in clonedTds) {
								if (item.Location == TextDecorationLocation.Underline) {
									var workingRs = inline.IG(WFD.B(10187));
									if (workingRs == null) {
										break;
									}

									if (mergedTextDecoration != null) {
										if (!DTC.F(mergedTextDecoration, item, true)) {
											break;
										}
									}

									clonedTds.Remove(item);
									inline.JG(workingRs);
									setterInstanceItemStyle.Value = clonedTds;
									isUnset = true;
									break;
								}
							}
						}
					}

					// FE runs only for an inline whose background or underline was actually
					// removed.
					if (isUnset) {
						inline.FE();
					}
				}
			}

			// Recursion stops once parent has been processed, or when the next block is not an
			// SQC.
			if (block == parent) {
				return;
			}
			block = block.Next as SQC;
			if (block == null) {
				return;
			}
			ClearFieldFormatting(block, parent, wc);
		}

		// ******************************************************************
		static FieldChar RemoveField(SQC parent, JJD nextElement) {
			Contract.Requires<ArgumentNullException>(parent != null);

			// With no marker, j is int.MaxValue, the loop is skipped and null is returned.
			LRC.JRC<int, FieldChar> fieldInfo = TakeFieldBegin(parent);
			int j = fieldInfo.First;

			while (j < parent.Inlines.Count) {
				// With nextElement set, each inline's XML node is detached and appended to
				// nextElement while the inline list stays as it is, so j advances. Otherwise index
				// j is passed to XG and j is held in place, so the same position is visited again.
				if (nextElement != null) {
					JJD fce = parent.Inlines[j].BindingElement;
					XmlNode removedNode = fce.ParentNode.RemoveChild(fce);

					nextElement.AppendChild(fce);
				} else {
					parent.XG(j--);
				}

				++j;
			}

			return fieldInfo.Second;
		}
	} // EBD
}
