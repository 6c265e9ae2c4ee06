/*
 * Converts annotation pages in both directions between live ART objects and their XML-serializable
 * forms. Loading runs through PageFromXml, which builds groups and asks MarkFromXml to build each
 * mark. Along the way it raises optional handlers from LoadEvents, so a caller can receive secure
 * data, veto marks, groups or the page, or get unreadable marks back as XML text. Saving runs
 * DocumentXmlFromPage, then PageXmlFromPage, then GroupXmlFromGroup, then MarkObjectXmlFromEntry;
 * each step checks the Export right where an access controller is present. Secure object data on
 * mark items is read and written through reflection, and the other static helpers convert
 * geometry, colors, fonts and resolutions, or build default-filled XML shells.
 */
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Core;
using System;
using System.IO;
using System.Xml.Serialization;
using ImageGear.Formats;

namespace AnnotationConversion
{
	/// <summary>
	/// Only the loading path uses instance state, namely the load events. The saving path and the
	/// helpers are static and share nothing.
	/// </summary>
	internal class ArtPageConverter
	{
		/// <summary>
		/// Read by PageFromXml and MarkFromXml with no null check, so it must be set before either
		/// is called. The handlers on it may each be null.
		/// </summary>
		private ImGearARTLoadEvents loadEvents;

		public ArtPageConverter()
		{
		}

		/// <summary>
		/// Returns null for a null icon. Otherwise it saves the icon as page 0 with format code 14
		/// into a memory buffer wrapped by BinaryPageStream, then base64-encodes every byte in that
		/// buffer. PageIconFromBase64 reverses this.
		/// </summary>
		internal static string PageIconToBase64(ImGearRasterPage icon)
		{
			string text = null;
			if (icon != null)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (BinaryPageStream pageStream = BinaryPageStream.FromStream(memoryStream))
					{
						ImGearFileFormats.SavePage(icon, pageStream, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)14);
						long num = pageStream.Seek(0L, StreamSeekOrigin.Begin);
						byte[] inArray = memoryStream.ToArray();
						text = Convert.ToBase64String(inArray);
					}
				}
			}
			return text;
		}

		/// <summary>
		/// The same event set is passed on to every mark built by MarkFromXml, through a
		/// LoadEventsHolder.
		/// </summary>
		public ImGearARTLoadEvents LoadEvents
		{
			get
			{
				return this.loadEvents;
			}
			set
			{
				this.loadEvents = value;
			}
		}

		/// <summary>
		/// Each group is created and added to the page before its marks are processed, so
		/// AddToGroupByName can find the group by name. Every handler is invoked with a null
		/// sender. Returns null when the CreatingPage handler sets IgnorePage.
		/// </summary>
		public ImGearARTPage PageFromXml(ImGearARTPageXML pageXml)
		{
			ImGearARTPage imGearARTPage = new ImGearARTPage();
			// A page with no ARTGroup array gets no groups or marks, but its z-order, orientation,
			// bounds, aspect and icon are still applied.
			if (pageXml.ARTGroup != null)
			{
				foreach (ImGearARTGroupXML imGearARTGroupXML in pageXml.ARTGroup)
				{
					ImGearARTGroup imGearARTGroup = new ImGearARTGroup(imGearARTGroupXML.Name, imGearARTGroupXML.Description);
					imGearARTPage.Groups.Add(imGearARTGroup);
					if (imGearARTGroupXML.Objects != null)
					{
						foreach (ImGearARTMarkObjectXML imGearARTMarkObjectXML in imGearARTGroupXML.Objects)
						{
							// Null entries in the Objects array are skipped silently and do not
							// reach DroppedMark.
							if (imGearARTMarkObjectXML != null)
							{
								MarkEntry entry = this.MarkFromXml(imGearARTMarkObjectXML);
								// MarkFromXml returns null for an element name it has no case for,
								// so such marks take the DroppedMark branch below.
								if (entry != null && entry.Mark != null)
								{
									// The value returned here is used later to fetch the added
									// mark back from the page through MarkGet.
									int num = imGearARTPage.AddToGroupByName(entry, imGearARTGroup.Name);
									ImGearARTMark imGearARTMark = null;
									string text = ArtPageConverter.ReadSecureObjectData(imGearARTMarkObjectXML);
									// The secure-data handler runs before CreatingMark, so a mark
									// can get its secure data even if CreatingMark then removes
									// it.
									if (this.LoadEvents.CreateSecureObjectData != null && !string.IsNullOrEmpty(text))
									{
										imGearARTMark = imGearARTPage.MarkGet(num);
										ImGearARTCreateSecureObjectDataEventArgs imGearARTCreateSecureObjectDataEventArgs = new ImGearARTCreateSecureObjectDataEventArgs(null, null, imGearARTMark, text);
										this.LoadEvents.CreateSecureObjectData(null, imGearARTCreateSecureObjectDataEventArgs);
									}
									if (this.LoadEvents.CreatingMark != null)
									{
										// The mark may already have been fetched by the
										// secure-data step; it is only fetched here when that step
										// did not run.
										if (imGearARTMark == null)
										{
											imGearARTMark = imGearARTPage.MarkGet(num);
										}
										ImGearARTCreatingMarkEventArgs imGearARTCreatingMarkEventArgs = new ImGearARTCreatingMarkEventArgs(imGearARTPage, imGearARTGroup, imGearARTMark);
										this.LoadEvents.CreatingMark(null, imGearARTCreatingMarkEventArgs);
										// A vetoed mark has already been added to the page and
										// group, so it is removed again rather than skipped.
										if (imGearARTCreatingMarkEventArgs.IgnoreMark)
										{
											imGearARTPage.MarkRemove(imGearARTMark);
										}
									}
								}
								else if (this.LoadEvents.DroppedMark != null)
								{
									// The mark is serialized with an XmlSerializer for its runtime
									// type, and the resulting XML text is handed to DroppedMark.
									// If no DroppedMark handler is set, the mark is dropped with
									// no notice.
									StringWriter stringWriter = new StringWriter();
									try
									{
										XmlSerializer xmlSerializer = new XmlSerializer(imGearARTMarkObjectXML.GetType());
										xmlSerializer.Serialize(stringWriter, imGearARTMarkObjectXML);
										this.LoadEvents.DroppedMark(null, new ImGearARTDroppedMarkEventArgs(imGearARTPage, imGearARTGroup, stringWriter.ToString()));
									}
									finally
									{
										if (stringWriter != null)
										{
											((IDisposable)stringWriter).Dispose();
										}
									}
								}
							}
						}
					}
					// Group secure data and the CreatingGroup veto run only after all of the
					// group's marks have been handled.
					if (this.LoadEvents.CreateSecureObjectData != null && !string.IsNullOrEmpty(imGearARTGroupXML.SecureObjectData))
					{
						ImGearARTCreateSecureObjectDataEventArgs imGearARTCreateSecureObjectDataEventArgs2 = new ImGearARTCreateSecureObjectDataEventArgs(null, imGearARTGroup, null, imGearARTGroupXML.SecureObjectData);
						this.LoadEvents.CreateSecureObjectData(null, imGearARTCreateSecureObjectDataEventArgs2);
					}
					if (this.LoadEvents.CreatingGroup != null)
					{
						ImGearARTCreatingGroupEventArgs imGearARTCreatingGroupEventArgs = new ImGearARTCreatingGroupEventArgs(imGearARTPage, imGearARTGroup);
						this.LoadEvents.CreatingGroup(null, imGearARTCreatingGroupEventArgs);
						if (imGearARTCreatingGroupEventArgs.IgnoreGroup)
						{
							// This removes only the group from Groups; the marks already added to
							// it are left as they are.
							imGearARTPage.Groups.Remove(imGearARTGroup);
						}
					}
				}
			}
			// ZOrder is the string that PageXmlFromPage builds: each mark id as four uppercase hex
			// digits, joined together.
			if (pageXml.ZOrder != null)
			{
				imGearARTPage.marks.ApplyOrder(pageXml.ZOrder);
			}
			imGearARTPage.Orientation = new ImGearOrientation((ImGearOrientationModes)pageXml.Orientation);
			if (pageXml.Bounds != null)
			{
				imGearARTPage.Bounds = ArtPageConverter.RectangleFromXml(pageXml.Bounds);
			}
			// Only 0 maps to Relative; any other value, negative ones included, maps to Absolute.
			if (pageXml.AspectKind == 0)
			{
				imGearARTPage.AspectKindNoAccessCheck = ImGearARTAspectKind.Relative;
			}
			else
			{
				imGearARTPage.AspectKindNoAccessCheck = ImGearARTAspectKind.Absolute;
			}
			// A null, empty or unloadable icon string gives a null PopupTextIcon.
			imGearARTPage.PopupTextIcon = ArtPageConverter.PageIconFromBase64(pageXml.PopupTextIcon);
			if (this.LoadEvents.CreateSecureObjectData != null && !string.IsNullOrEmpty(pageXml.SecureObjectData))
			{
				ImGearARTCreateSecureObjectDataEventArgs imGearARTCreateSecureObjectDataEventArgs3 = new ImGearARTCreateSecureObjectDataEventArgs(imGearARTPage, null, null, pageXml.SecureObjectData);
				this.LoadEvents.CreateSecureObjectData(null, imGearARTCreateSecureObjectDataEventArgs3);
			}
			if (this.LoadEvents.CreatingPage != null)
			{
				ImGearARTCreatingPageEventArgs imGearARTCreatingPageEventArgs = new ImGearARTCreatingPageEventArgs(imGearARTPage);
				this.LoadEvents.CreatingPage(null, imGearARTCreatingPageEventArgs);
				if (imGearARTCreatingPageEventArgs.IgnorePage)
				{
					imGearARTPage = null;
				}
			}
			return imGearARTPage;
		}

		/// <summary>
		/// Only ImGearException is caught. A string that is not valid base64 makes
		/// Convert.FromBase64String throw FormatException, which reaches the caller. If the loaded
		/// page is not a raster page, the result is null.
		/// </summary>
		public static ImGearRasterPage PageIconFromBase64(string base64Icon)
		{
			ImGearRasterPage result;
			try
			{
				ImGearRasterPage imGearRasterPage = null;
				if (!string.IsNullOrEmpty(base64Icon))
				{
					byte[] array = Convert.FromBase64String(base64Icon);
					if (array != null && array.Length > 0)
					{
						using (MemoryStream memoryStream = new MemoryStream(array))
						{
							imGearRasterPage = (ImGearFileFormats.LoadPage(memoryStream, 0) as ImGearRasterPage);
						}
					}
				}
				result = imGearRasterPage;
			}
			catch (ImGearException)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Copies the fields straight across. A null rect throws, so the caller checks first, as
		/// PageFromXml does.
		/// </summary>
		public static ImGearRectangle RectangleFromXml(ImGearARTXMLrect rect)
		{
			return new ImGearRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static IImGearRGBQuad RgbQuadFromXml(ImGearARTXMLrgb rgb)
		{
			IImGearRGBQuad result;
			if (rgb != null)
			{
				// Each channel, including Reserved, is cast to int for the quad. A null input
				// gives a null quad rather than black.
				result = new ImGearRGBQuad((int)rgb.Red, (int)rgb.Green, (int)rgb.Blue, (int)rgb.Reserved);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static ImGearPoint PointFromCoords(int x, int y)
		{
			return new ImGearPoint(x, y);
		}

		/// <summary>
		/// A null point gives (0, 0) instead of null.
		/// </summary>
		public static ImGearPoint PointFromXml(ImGearARTXMLpoint point)
		{
			return new ImGearPoint
			{
				X = ((point != null) ? point.X : 0),
				Y = ((point == null) ? 0 : point.Y)
			};
		}

		/// <summary>
		/// These three converters pass the XML object to the matching constructor and map null to
		/// null.
		/// </summary>
		public static ImGearARTBorder BorderFromXml(ImGearARTXMLline line)
		{
			ImGearARTBorder result;
			if (line != null)
			{
				result = new ImGearARTBorder(line);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static ImGearARTPin PinFromXml(ImGearARTXMLpin pin)
		{
			ImGearARTPin result;
			if (pin != null)
			{
				result = new ImGearARTPin(pin);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static ImGearARTCallout CalloutFromXml(ImGearARTXMLcallout callout)
		{
			ImGearARTCallout result;
			if (callout != null)
			{
				result = new ImGearARTCallout(callout);
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// A null input returns the default struct, with zero units and zero numerators and
		/// denominators.
		/// </summary>
		public static ImGearResolution ResolutionFromXml(ImGearARTXMLresolution resolution)
		{
			ImGearResolution result = default(ImGearResolution);
			if (resolution != null)
			{
				result.Units = (ImGearResolutionUnits)resolution.Units;
				result.XDenominator = resolution.XDenominator;
				result.XNumerator = resolution.XNumerator;
				result.YDenominator = resolution.YDenominator;
				result.YNumerator = resolution.YNumerator;
			}
			return result;
		}

		/// <summary>
		/// Picks the ImGearARTMark.Create overload by ItemElementName and casts Item to the
		/// matching XML type, so a name that does not match Item's type throws
		/// InvalidCastException. Names with no case, such as RESERVED, give a null result.
		/// </summary>
		public MarkEntry MarkFromXml(ImGearARTMarkObjectXML markObject)
		{
			ImGearARTMark imGearARTMark = null;
			MarkEntry result = null;
			switch (markObject.ItemElementName)
			{
			case ItemChoiceType.AUDIO:
				imGearARTMark = ImGearARTMark.Create((ImGearARTAudioXML)markObject.Item);
				break;
			case ItemChoiceType.BUTTON:
				imGearARTMark = ImGearARTMark.Create((ImGearARTButtonXML)markObject.Item);
				break;
			case ItemChoiceType.ELLIPSE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTEllipseXML)markObject.Item);
				break;
			case ItemChoiceType.ENCRYPTION:
				imGearARTMark = ImGearARTMark.Create((ImGearARTEncryptionXML)markObject.Item);
				break;
			case ItemChoiceType.HOTSPOT:
				imGearARTMark = ImGearARTMark.Create((ImGearARTHotSpotXML)markObject.Item);
				break;
			case ItemChoiceType.LINE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTLineXML)markObject.Item);
				break;
			case ItemChoiceType.POLYLINE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTPolylineXML)markObject.Item);
				break;
			case ItemChoiceType.POLYGON:
				imGearARTMark = ImGearARTMark.Create((ImGearARTPolygonXML)markObject.Item);
				break;
			case ItemChoiceType.RULER:
				imGearARTMark = ImGearARTMark.Create((ImGearARTRulerXML)markObject.Item);
				break;
			case ItemChoiceType.POLYRULER:
				imGearARTMark = ImGearARTMark.Create((ImGearARTPolyRulerXML)markObject.Item);
				break;
			case ItemChoiceType.PROTRACTOR:
				imGearARTMark = ImGearARTMark.Create((ImGearARTProtractorXML)markObject.Item);
				break;
			case ItemChoiceType.RECTANGLE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTRectangleXML)markObject.Item);
				break;
			case ItemChoiceType.TEXT:
				imGearARTMark = ImGearARTMark.Create((ImGearARTTextXML)markObject.Item);
				break;
			case ItemChoiceType.RICH_TEXT:
				imGearARTMark = ImGearARTMark.Create((ImGearARTRichTextXML)markObject.Item);
				break;
			case ItemChoiceType.IMAGE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTImageXML)markObject.Item);
				break;
			case ItemChoiceType.POINT:
				imGearARTMark = ImGearARTMark.Create((ImGearARTPointXML)markObject.Item);
				break;
			case ItemChoiceType.CURVE:
				imGearARTMark = ImGearARTMark.Create((ImGearARTCurveXML)markObject.Item);
				break;
			case ItemChoiceType.CUSTOM:
				imGearARTMark = ImGearARTMark.Create((ImGearARTCustomMarkXML)markObject.Item);
				break;
			case ItemChoiceType.POPUPTEXT:
				imGearARTMark = ImGearARTMark.Create((ImGearARTPopupTextXML)markObject.Item);
				break;
			}
			if (imGearARTMark != null)
			{
				// The mark keeps a holder that points at this converter's current LoadEvents.
				imGearARTMark.Attach(new LoadEventsHolder
				{
					LoadEvents = this.LoadEvents
				});
				// The raw CoordinatesType byte is cast to the enum and the XML ID is kept, so
				// marks keep their saved ids.
				result = new MarkEntry(imGearARTMark, (ImGearARTCoordinatesType)markObject.CoordinatesType, markObject.ID);
			}
			return result;
		}

		public static ImGearARTXMLrect CreateXmlRect()
		{
			return new ImGearARTXMLrect();
		}

		/// <summary>
		/// Uses Left and Top as the origin and copies Width and Height without change.
		/// </summary>
		public static ImGearARTXMLrect XmlRectFromRectangle(IImGearRectangle rectangle)
		{
			return new ImGearARTXMLrect
			{
				X = rectangle.Left,
				Y = rectangle.Top,
				Width = rectangle.Width,
				Height = rectangle.Height
			};
		}

		/// <summary>
		/// Treats both points as inclusive corners in any order. For example, (10, 20) and (4, 25)
		/// give X = 4, Y = 20, Width = 7, Height = 6. Equal points give a 1 by 1 rect.
		/// </summary>
		public static ImGearARTXMLrect XmlRectFromPoints(IImGearPoint first, IImGearPoint second)
		{
			return new ImGearARTXMLrect
			{
				X = Math.Min(first.X, second.X),
				Y = Math.Min(first.Y, second.Y),
				Width = Math.Abs(second.X - first.X) + 1,
				Height = Math.Abs(second.Y - first.Y) + 1
			};
		}

		public static ImGearARTXMLrgb CreateXmlRgb()
		{
			return new ImGearARTXMLrgb();
		}

		/// <summary>
		/// A null quad gives null, which is how the CreateXml* factories below leave colors unset.
		/// </summary>
		public static ImGearARTXMLrgb XmlRgbFromQuad(IImGearRGBQuad quad)
		{
			ImGearARTXMLrgb result;
			if (quad != null)
			{
				result = new ImGearARTXMLrgb
				{
					Red = quad.Red,
					Green = quad.Green,
					Blue = quad.Blue,
					Reserved = quad.Reserved
				};
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Reserved is always 0 here.
		/// </summary>
		public static ImGearARTXMLrgb XmlRgbFromBytes(byte red, byte green, byte blue)
		{
			return new ImGearARTXMLrgb
			{
				Red = red,
				Green = green,
				Blue = blue,
				Reserved = 0
			};
		}

		public static ImGearARTXMLfont CreateXmlFont()
		{
			return new ImGearARTXMLfont();
		}

		/// <summary>
		/// Builds a System.Drawing.Font from data.X to read its name, size in points and style
		/// flags, then disposes it.
		/// </summary>
		public static ImGearARTXMLfont XmlFontFromLogFont(MarkData data)
		{
			ImGearARTXMLfont imGearARTXMLfont = new ImGearARTXMLfont();
			System.Drawing.Font font = System.Drawing.Font.FromLogFont(data.X);
			imGearARTXMLfont.Name = font.Name;
			imGearARTXMLfont.Size = font.SizeInPoints;
			imGearARTXMLfont.Style = (int)font.Style;
			font.Dispose();
			// DisablePPM is set only when BB[9] equals exactly 1; any other value leaves it false.
			if (data.BB[9] == 1)
			{
				imGearARTXMLfont.DisablePPM = true;
			}
			return imGearARTXMLfont;
		}

		/// <summary>
		/// Mirrors XmlFontFromLogFont. It builds a font from the XML name, size and style and
		/// writes it back through ToLogFont into data.X.
		/// </summary>
		public static void ApplyFontToLogFont(ImGearARTXMLfont fontXml, MarkData data)
		{
			System.Drawing.Font font = new System.Drawing.Font(fontXml.Name, fontXml.Size, (System.Drawing.FontStyle)fontXml.Style);
			font.ToLogFont(data.X);
			font.Dispose();
			// BB[9] is only ever set to 1 here, never cleared, so a false DisablePPM leaves an
			// earlier 1 in place.
			if (fontXml.DisablePPM)
			{
				data.BB[9] = 1;
			}
		}

		public static ImGearARTXMLpoint CreateXmlPoint()
		{
			return new ImGearARTXMLpoint();
		}

		public static ImGearARTXMLpoint XmlPointFromPoint(IImGearPoint point)
		{
			return new ImGearARTXMLpoint
			{
				X = point.X,
				Y = point.Y
			};
		}

		/// <summary>
		/// Unlike most factories, the line gets a default color object instead of null.
		/// </summary>
		public static ImGearARTXMLline CreateXmlLine()
		{
			return new ImGearARTXMLline
			{
				Color = ArtPageConverter.CreateXmlRgb()
			};
		}

		public static ImGearARTXMLline CreateXmlLineStyled(int width, int style, IImGearRGBQuad color)
		{
			return new ImGearARTXMLline
			{
				Width = width,
				Style = style,
				Color = ArtPageConverter.XmlRgbFromQuad(color)
			};
		}

		/// <summary>
		/// A null border gives a null line. The border's color goes through XmlRgbFromQuad, so a
		/// null color stays null.
		/// </summary>
		public static ImGearARTXMLline XmlLineFromBorder(ImGearARTBorder border)
		{
			return (border == null) ? null : new ImGearARTXMLline
			{
				Width = border.Width,
				Style = (int)border.Style,
				Color = ArtPageConverter.XmlRgbFromQuad(border.Color)
			};
		}

		public static ImGearARTXMLpin CreateXmlPin()
		{
			return new ImGearARTXMLpin
			{
				Color = ArtPageConverter.CreateXmlRgb()
			};
		}

		public static ImGearARTXMLpin CreateXmlPinAligned(int alignment, IImGearRGBQuad color)
		{
			return new ImGearARTXMLpin
			{
				Alignment = alignment,
				Color = ArtPageConverter.XmlRgbFromQuad(color)
			};
		}

		public static ImGearARTXMLcallout CreateXmlCallout(int type, int x, int y)
		{
			return new ImGearARTXMLcallout
			{
				Type = type,
				X = x,
				Y = y
			};
		}

		/// <summary>
		/// The callout's Line is null when border is null.
		/// </summary>
		public static ImGearARTXMLcallout CreateXmlCalloutWithLine(int type, int x, int y, ImGearARTBorder border)
		{
			return new ImGearARTXMLcallout
			{
				Type = type,
				X = x,
				Y = y,
				Line = ArtPageConverter.XmlLineFromBorder(border)
			};
		}

		public static ImGearARTXMLhead CreateXmlHead()
		{
			return new ImGearARTXMLhead();
		}

		public static ImGearARTXMLencryption CreateXmlEncryption()
		{
			return new ImGearARTXMLencryption();
		}

		public static ImGearARTXMLresolution XmlResolutionFromResolution(ImGearResolution resolution)
		{
			return new ImGearARTXMLresolution
			{
				Units = (int)resolution.Units,
				XDenominator = resolution.XDenominator,
				XNumerator = resolution.XNumerator,
				YDenominator = resolution.YDenominator,
				YNumerator = resolution.YNumerator
			};
		}

		/// <summary>
		/// PageXmlFromPage never returns null, so ARTPage is always a one-element array that holds
		/// this page.
		/// </summary>
		public static ImGearARTDocumentXML DocumentXmlFromPage(ImGearARTPage page)
		{
			ImGearARTDocumentXML imGearARTDocumentXML = new ImGearARTDocumentXML();
			ImGearARTPageXML imGearARTPageXML = ArtPageConverter.PageXmlFromPage(page);
			if (imGearARTPageXML != null)
			{
				imGearARTDocumentXML.ARTPage = new ImGearARTPageXML[1];
				imGearARTDocumentXML.ARTPage[0] = imGearARTPageXML;
			}
			return imGearARTDocumentXML;
		}

		/// <summary>
		/// Returns one row per mark in enumeration order, with column 0 holding the mark id. Column
		/// 1 holds GetViewBkColor for image marks and stays 0 for all other marks. The row count
		/// comes from MarkCount, so enumeration must yield no more marks than that.
		/// </summary>
		public static int[,] GetMarkBackgroundColors(ImGearARTPage page)
		{
			int[,] array = new int[page.MarkCount, 2];
			int num = 0;
			foreach (object obj in page.marks)
			{
				MarkEntry entry = (MarkEntry)obj;
				array[num, 0] = entry.Id;
				if (entry.Mark is ImGearARTImage)
				{
					ImGearARTImage image = (entry.Mark as ImGearARTImage);
					array[num, 1] = image.GetViewBkColor();
				}
				num++;
			}
			return array;
		}

		/// <summary>
		/// Reads page state through the NoAccessCheck properties, while exporting groups and marks
		/// still goes through GroupXmlFromGroup's access checks.
		/// </summary>
		public static ImGearARTPageXML PageXmlFromPage(ImGearARTPage page)
		{
			ImGearARTPageXML imGearARTPageXML = new ImGearARTPageXML();
			if (page.BoundsNoAccessCheck != null)
			{
				imGearARTPageXML.Bounds = ArtPageConverter.XmlRectFromRectangle(page.BoundsNoAccessCheck);
			}
			imGearARTPageXML.Orientation = (int)page.OrientationNoCheckAccess.Value;
			imGearARTPageXML.AspectKind = (int)page.AspectKindNoAccessCheck;
			foreach (object obj in page.marks)
			{
				MarkEntry entry = (MarkEntry)obj;
				// Each id is appended as four uppercase hex digits; for example, ids 1 and 26 give
				// "0001001A". With no marks, ZOrder stays null.
				imGearARTPageXML.ZOrder = string.Format("{0}{1:X4}", imGearARTPageXML.ZOrder, entry.Id);
			}
			// The array is sized to all groups, but groups refused export are not stored and num
			// does not advance. Refused groups therefore leave null slots at the end.
			imGearARTPageXML.ARTGroup = new ImGearARTGroupXML[page.GroupArray.Count];
			int num = 0;
			foreach (object obj2 in page.GroupArray)
			{
				ImGearARTGroup group = (ImGearARTGroup)obj2;
				ImGearARTGroupXML imGearARTGroupXML = ArtPageConverter.GroupXmlFromGroup(group);
				if (imGearARTGroupXML != null)
				{
					imGearARTPageXML.ARTGroup[num] = imGearARTGroupXML;
					num++;
				}
			}
			imGearARTPageXML.PopupTextIcon = ArtPageConverter.PageIconToBase64(page.PopupTextIcon);
			if (page.SecureObjectData != null)
			{
				imGearARTPageXML.SecureObjectData = page.SecureObjectData.GetSerializationString();
			}
			return imGearARTPageXML;
		}

		/// <summary>
		/// Returns null when the group's controller denies Export. Each mark is then checked twice:
		/// here against the group's controller, and in MarkObjectXmlFromEntry against the mark's
		/// own controller.
		/// </summary>
		public static ImGearARTGroupXML GroupXmlFromGroup(ImGearARTGroup group)
		{
			if (group.AccessController != null && !group.AccessController.IsAccessAllowed(ImGearARTAccessRights.Export, group))
			{
				return null;
			}
			ImGearARTGroupXML imGearARTGroupXML = new ImGearARTGroupXML();
			imGearARTGroupXML.Description = group.RawDescription;
			imGearARTGroupXML.Name = group.RawName;
			if (group.SecureObjectData != null)
			{
				imGearARTGroupXML.SecureObjectData = group.SecureObjectData.GetSerializationString();
			}
			System.Collections.Generic.List<ImGearARTMarkObjectXML> list = new System.Collections.Generic.List<ImGearARTMarkObjectXML>();
			for (int i = 0; i < group.entries.Count; i++)
			{
				MarkEntry entry = group.GetEntry(i);
				if (group.AccessController == null || group.AccessController.IsAccessAllowed(ImGearARTAccessRights.Export, entry.Mark))
				{
					ImGearARTMarkObjectXML imGearARTMarkObjectXML = ArtPageConverter.MarkObjectXmlFromEntry(entry);
					if (imGearARTMarkObjectXML != null)
					{
						list.Add(imGearARTMarkObjectXML);
					}
				}
			}
			// When no mark is exported, Objects stays null rather than becoming an empty array,
			// and PageFromXml accepts either.
			if (list.Count > 0)
			{
				imGearARTGroupXML.Objects = list.ToArray();
			}
			return imGearARTGroupXML;
		}

		/// <summary>
		/// Refresh is called before GetStorageValue, so the stored item is taken after the refresh.
		/// ItemElementName is set from the mark kind, so MarkFromXml can later pick the matching
		/// factory.
		/// </summary>
		public static ImGearARTMarkObjectXML MarkObjectXmlFromEntry(MarkEntry entry)
		{
			if (entry.Mark.AccessController != null && !entry.Mark.AccessController.IsAccessAllowed(ImGearARTAccessRights.Export, entry.Mark))
			{
				return null;
			}
			ImGearARTMarkObjectXML imGearARTMarkObjectXML = new ImGearARTMarkObjectXML();
			imGearARTMarkObjectXML.CoordinatesType = (byte)entry.CoordinatesType;
			entry.Mark.Refresh();
			imGearARTMarkObjectXML.Item = entry.Mark.GetStorageValue();
			imGearARTMarkObjectXML.ID = entry.Id;
			imGearARTMarkObjectXML.ItemElementName = ArtPageConverter.ItemChoiceFromMark(entry.Mark);
			if (entry.Mark.SecureObjectData != null)
			{
				// Secure data is written into the item object itself, so ReadSecureObjectData can
				// find it again when loading.
				ArtPageConverter.WriteSecureObjectData(imGearARTMarkObjectXML, entry.Mark.SecureObjectData.GetSerializationString());
			}
			return imGearARTMarkObjectXML;
		}

		/// <summary>
		/// Unlike MarkObjectXmlFromEntry, this skips access checks and secure data, and always sets
		/// CoordinatesType to 1 and ID to -1.
		/// </summary>
		public static ImGearARTMarkObjectXML MarkObjectXmlFromMark(ImGearARTMark mark)
		{
			mark.Refresh();
			return new ImGearARTMarkObjectXML
			{
				CoordinatesType = 1,
				Item = mark.GetStorageValue(),
				ID = -1,
				ItemElementName = ArtPageConverter.ItemChoiceFromMark(mark)
			};
		}

		/// <summary>
		/// The factories below return XML shells with an empty mark and rect. Colors, borders, pins
		/// and text data start as null, while text strings start empty and fonts get default
		/// objects.
		/// </summary>
		public static ImGearARTMarkXML CreateXmlMark()
		{
			return new ImGearARTMarkXML();
		}

		public static ImGearARTAudioXML CreateXmlAudio()
		{
			return new ImGearARTAudioXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect()
			};
		}

		public static ImGearARTCustomMarkXML CreateXmlCustomMark()
		{
			return new ImGearARTCustomMarkXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect()
			};
		}

		public static ImGearARTButtonXML CreateXmlButton()
		{
			return new ImGearARTButtonXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				FillColor = ArtPageConverter.XmlRgbFromQuad(null),
				TextColor = ArtPageConverter.XmlRgbFromQuad(null),
				Font = ArtPageConverter.CreateXmlFont()
			};
		}

		public static ImGearARTRectangleXML CreateXmlRectangleMark()
		{
			return new ImGearARTRectangleXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Border = null,
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTTextXML CreateXmlText()
		{
			return new ImGearARTTextXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Border = null,
				FillColor = ArtPageConverter.XmlRgbFromQuad(null),
				TextColor = ArtPageConverter.XmlRgbFromQuad(null),
				Text = string.Empty,
				Font = ArtPageConverter.CreateXmlFont(),
				Pin = null
			};
		}

		public static ImGearARTRichTextXML CreateXmlRichText()
		{
			return new ImGearARTRichTextXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				RTF = null
			};
		}

		public static ImGearARTImageXML CreateXmlImage()
		{
			return new ImGearARTImageXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				FileName = null,
				Data = null
			};
		}

		public static ImGearARTEllipseXML CreateXmlEllipse()
		{
			return new ImGearARTEllipseXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Border = null,
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTLineXML CreateXmlLineMark()
		{
			return new ImGearARTLineXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				StartHead = ArtPageConverter.CreateXmlHead(),
				EndHead = ArtPageConverter.CreateXmlHead(),
				Points = new ImGearARTXMLpoint[2],
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTPolylineXML CreateXmlPolyline(int pointCount)
		{
			return new ImGearARTPolylineXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				StartHead = ArtPageConverter.CreateXmlHead(),
				EndHead = ArtPageConverter.CreateXmlHead(),
				Points = new ImGearARTXMLpoint[pointCount],
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		/// <summary>
		/// The Default variants of polyline, polygon, poly-ruler and curve allocate two null point
		/// slots.
		/// </summary>
		public static ImGearARTPolylineXML CreateXmlDefaultPolyline()
		{
			return ArtPageConverter.CreateXmlPolyline(2);
		}

		public static ImGearARTPolygonXML CreateXmlPolygon(int pointCount)
		{
			return new ImGearARTPolygonXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Border = null,
				Points = new ImGearARTXMLpoint[pointCount],
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTPolygonXML CreateXmlDefaultPolygon()
		{
			return ArtPageConverter.CreateXmlPolygon(2);
		}

		public static ImGearARTEncryptionXML CreateXmlEncryptionMark()
		{
			return new ImGearARTEncryptionXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Data = ArtPageConverter.CreateXmlEncryption()
			};
		}

		public static ImGearARTRulerXML CreateXmlRulerMark()
		{
			return new ImGearARTRulerXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				Points = new ImGearARTXMLpoint[2],
				Font = ArtPageConverter.CreateXmlFont()
			};
		}

		public static ImGearARTPolyRulerXML CreateXmlDefaultPolyRuler()
		{
			return ArtPageConverter.CreateXmlPolyRuler(2);
		}

		public static ImGearARTPolyRulerXML CreateXmlPolyRuler(int pointCount)
		{
			return new ImGearARTPolyRulerXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				Points = new ImGearARTXMLpoint[pointCount],
				Font = ArtPageConverter.CreateXmlFont()
			};
		}

		public static ImGearARTProtractorXML CreateXmlProtractor()
		{
			return new ImGearARTProtractorXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				Points = new ImGearARTXMLpoint[3],
				Font = ArtPageConverter.CreateXmlFont()
			};
		}

		public static ImGearARTPopupTextXML CreateXmlPopupText()
		{
			return new ImGearARTPopupTextXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Border = null,
				FillColor = ArtPageConverter.XmlRgbFromQuad(null),
				TextColor = ArtPageConverter.XmlRgbFromQuad(null),
				Text = string.Empty,
				Font = ArtPageConverter.CreateXmlFont()
			};
		}

		public static ImGearARTHotSpotXML CreateXmlHotSpot()
		{
			return new ImGearARTHotSpotXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				FillColor = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTPointXML CreateXmlPointMark()
		{
			return new ImGearARTPointXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Point = ArtPageConverter.CreateXmlPoint(),
				Color = ArtPageConverter.XmlRgbFromQuad(null)
			};
		}

		public static ImGearARTCurveXML CreateXmlCurve(int pointCount)
		{
			return new ImGearARTCurveXML
			{
				Mark = ArtPageConverter.CreateXmlMark(),
				Bounds = ArtPageConverter.CreateXmlRect(),
				Line = ArtPageConverter.CreateXmlLine(),
				Points = new ImGearARTXMLpoint[pointCount]
			};
		}

		public static ImGearARTCurveXML CreateXmlDefaultCurve()
		{
			return ArtPageConverter.CreateXmlCurve(2);
		}

		/// <summary>
		/// Maps each mark kind back to the element name that MarkFromXml switches on. Kinds not
		/// listed give RESERVED, which MarkFromXml turns into a null mark.
		/// </summary>
		public static ItemChoiceType ItemChoiceFromMark(ImGearARTMark mark)
		{
			ItemChoiceType result = ItemChoiceType.RESERVED;
			switch (mark.GetMarkKind())
			{
			case MarkKind.C:
				result = ItemChoiceType.AUDIO;
				break;
			case MarkKind.D:
				result = ItemChoiceType.BUTTON;
				break;
			case MarkKind.B:
				result = ItemChoiceType.ELLIPSE;
				break;
			case MarkKind.J:
				result = ItemChoiceType.ENCRYPTION;
				break;
			case MarkKind.L:
				result = ItemChoiceType.HOTSPOT;
				break;
			case MarkKind.N:
				result = ItemChoiceType.IMAGE;
				break;
			case MarkKind.K:
				result = ItemChoiceType.LINE;
				break;
			case MarkKind.F:
				result = ItemChoiceType.POLYGON;
				break;
			case MarkKind.I:
				result = ItemChoiceType.POLYLINE;
				break;
			case MarkKind.E:
				result = ItemChoiceType.PROTRACTOR;
				break;
			case MarkKind.G:
				result = ItemChoiceType.RECTANGLE;
				break;
			case MarkKind.M:
				result = ItemChoiceType.RICH_TEXT;
				break;
			case MarkKind.O:
				result = ItemChoiceType.RULER;
				break;
			case MarkKind.R:
				result = ItemChoiceType.POLYRULER;
				break;
			case MarkKind.H:
				result = ItemChoiceType.TEXT;
				break;
			case MarkKind.P:
				result = ItemChoiceType.POINT;
				break;
			case MarkKind.Q:
				result = ItemChoiceType.CURVE;
				break;
			case MarkKind.S:
				result = ItemChoiceType.POPUPTEXT;
				break;
			case MarkKind.T:
				result = ItemChoiceType.CUSTOM;
				break;
			}
			return result;
		}

		/// <summary>
		/// Uses reflection because the item's type varies by mark. It looks for a public field
		/// named "secureObjectData" on the item, then a public "serializationString" field on that
		/// field's value. It returns null whenever either field is missing or holds null.
		/// </summary>
		private static string ReadSecureObjectData(ImGearARTMarkObjectXML markObject)
		{
			Type type = markObject.Item.GetType();
			System.Reflection.FieldInfo field = type.GetField("secureObjectData");
			if (field != null)
			{
				object value = field.GetValue(markObject.Item);
				// A mark XML whose "secureObjectData" field holds null reports no secure data.
				field = (value == null) ? null : value.GetType().GetField("serializationString");
				if (field != null)
				{
					return field.GetValue(value) as string;
				}
			}
			return null;
		}

		/// <summary>
		/// This mirrors ReadSecureObjectData. It writes into the object stored in the
		/// "secureObjectData" field, creating one when the field holds null.
		/// </summary>
		private static void WriteSecureObjectData(ImGearARTMarkObjectXML markObject, string serializationString)
		{
			Type type = markObject.Item.GetType();
			System.Reflection.FieldInfo field = type.GetField("secureObjectData");
			if (field != null)
			{
				object value = field.GetValue(markObject.Item);
				if (value == null)
				{
					// The field's declared type needs a public parameterless constructor for this
					// to succeed.
					value = Activator.CreateInstance(field.FieldType);
					field.SetValue(markObject.Item, value);
				}
				field = value.GetType().GetField("serializationString");
				if (field != null)
				{
					field.SetValue(value, serializationString);
				}
			}
		}
	}
}
