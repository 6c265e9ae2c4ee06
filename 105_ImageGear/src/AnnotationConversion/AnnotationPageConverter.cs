/*
 * Converts one page of an XML annotation document, read through AnnotationReader, into an
 * ImageGear ART page holding groups and marks. ReadPage reads the source page and passes it to
 * ConvertPage, which copies page metadata, picks an aspect kind from the recalibration DPI values,
 * then turns each layer into a group and each layer item into a mark through
 * AnnotationMarkConverter. A layer protected by a password is converted only when the
 * GetNotateXpressLayerPassword handler supplies a password that passes the check. Along the way
 * the LoadEvents handlers hear about dropped elements and attributes and may veto marks, groups or
 * the whole page. The user-data and dropped-mark helpers look up records that the shared reader
 * gathered during ReadPage, so they are only meaningful after that call.
 */
using System;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;

namespace AnnotationConversion
{
	/// <summary>
	/// Holds one AnnotationReader for its whole lifetime, so records gathered by the latest
	/// ReadPage call stay available to the conversion helpers that run right after it.
	/// </summary>
	internal class AnnotationPageConverter
	{
		/// <summary>
		/// Handler set consulted throughout conversion; ConvertPage reads its members without a
		/// null check, so it must be assigned before ReadPage is called on any page that the reader
		/// returns.
		/// </summary>
		private ImageGear.ART.ImGearARTLoadEvents loadEvents;

		/// <summary>
		/// Shared reader whose UnknownItems collection is filled while a page is read and is
		/// queried afterwards by CopyUserData and ReportDroppedMarks.
		/// </summary>
		private AnnotationReader reader = new AnnotationReader();

		/// <summary>
		/// Exposes the handler set; each handler on it is invoked with a null sender.
		/// </summary>
		public ImageGear.ART.ImGearARTLoadEvents LoadEvents
		{
			get
			{
				return loadEvents;
			}
			set
			{
				loadEvents = value;
			}
		}

		/// <summary>
		/// Static check that needs no instance and no LoadEvents; it only asks AnnotationReader
		/// whether the stream looks like an annotation document.
		/// </summary>
		public static bool CanLoadAnnotations(Stream stream)
		{
			return AnnotationReader.IsAnnotationDocument(stream);
		}

		/// <summary>
		/// Returns the converted page, or null when the reader finds no page at pageIndex or when
		/// the CreatingPage handler asks for the page to be ignored.
		/// </summary>
		public ImageGear.ART.ImGearARTPage ReadPage(Stream stream, int pageIndex)
		{
			ImageGear.ART.ImGearARTPage page = null;
			long position = stream.Position;
			// Reading, conversion and every LoadEvents handler all run inside this try, so an
			// exception from any of them, including a user handler, ends up reported as an
			// invalid-format error.
			try
			{
				// A null result means the reader produced nothing for this index; conversion is
				// then skipped and null is returned.
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPage sourcePage = this.reader.ReadPage(stream, pageIndex);
				if (sourcePage != null)
				{
					page = ConvertPage(sourcePage);
				}
			}
			catch (Exception)
			{
				// The original exception is discarded and replaced with an ImageGear error using
				// the INVALID_FORMAT code and a message from the string table.
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.INVALID_FORMAT, StringTable.GetString(0xB10));
			}
			return page;
		}

		/// <summary>
		/// Builds the ART page in a fixed order: metadata, aspect kind and page user data, then one
		/// group per layer with its marks, then the CreatingPage event. Group and mark handlers
		/// therefore see a page that is still being filled, while the page handler sees the
		/// finished result.
		/// </summary>
		private ImageGear.ART.ImGearARTPage ConvertPage(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPage source)
		{
			ImageGear.ART.ImGearARTPage page = new ImageGear.ART.ImGearARTPage();
			page.Author = source.Author;
			page.Subject = source.Subject;
			page.Title = source.Title;
			page.Comments = source.Comments;
			
			// -1 marks a missing value; both values are later handed to the mark converter, which
			// receives the same resolution for every layer on this page.
			int resolutionX = -1, resolutionY = -1;
			if (!string.IsNullOrEmpty(source.RecalibrateXdpi))
			{
				// int.TryParse leaves 0 in the output when the text is not a number, so a value
				// such as "abc" counts as not positive, just like a missing one.
				int.TryParse(source.RecalibrateXdpi, out resolutionX);
			}
			if (!string.IsNullOrEmpty(source.RecalibrateYdpi))
			{
				int.TryParse(source.RecalibrateYdpi, out resolutionY);
			}
			// Any positive DPI makes the page absolute. For example RecalibrateXdpi "300" with an
			// empty RecalibrateYdpi gives 300 and -1, so Absolute; both empty gives -1 and -1, so
			// Relative; "0" and "x" give 0 and 0, so Relative.
			if (resolutionX > 0 || resolutionY > 0)
			{
				page.AspectKind = ImageGear.ART.ImGearARTAspectKind.Absolute;
			}
			else
			{
				page.AspectKind = ImageGear.ART.ImGearARTAspectKind.Relative;
			}
			// Page-level user data is copied before any layer is processed, so every handler
			// raised later can already read it.
			CopyUserData(source, page);

			// One converter serves all layers; only ImageDecodePassword is changed per layer,
			// while the resolutions stay fixed for the page.
			AnnotationMarkConverter markConverter = new AnnotationMarkConverter() {
				ResolutionX = resolutionX,
				ResolutionY = resolutionY,
			};

			// A page with no Layer array still gets its CreatingPage event and may be returned
			// with no groups.
			if (source.Layer != null)
			{
				foreach (ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayer layer in source.Layer)
				{
					// Password-protected layer: its name and description are decrypted only after
					// the caller supplies a password that LayerPasswordHelper accepts; every
					// failure path skips the layer entirely, so no group is created for it.
					if (!string.IsNullOrEmpty(layer.Password))
					{
						// Without a password handler there is no way to unlock the layer, so it is
						// left out of the page.
						if (LoadEvents.GetNotateXpressLayerPassword == null)
						{
							continue;
						}
						// The title shown to the handler is derived from the stored password
						// value; when that yields nothing, the layer's own name is used instead.
						string layerTitle = LayerPasswordHelper.GetLayerTitle(layer.Password);
						if (string.IsNullOrEmpty(layerTitle))
						{
							layerTitle = layer.LayerName;
						}
						ImageGear.ART.ImGearARTGetNotateXpressLayerPasswordEventArgs passwordArgs = new ImageGear.ART.ImGearARTGetNotateXpressLayerPasswordEventArgs(layerTitle);
						// The handler fills LayerPassword on the event args; an empty answer is
						// treated as the caller declining to unlock the layer.
						LoadEvents.GetNotateXpressLayerPassword(null, passwordArgs);
						if (string.IsNullOrEmpty(passwordArgs.LayerPassword))
						{
							continue;
						}
						// A wrong password skips the layer quietly, without raising an error or a
						// dropped-mark event.
						if (!LayerPasswordHelper.CheckPassword(layer.Password, passwordArgs.LayerPassword))
						{
							continue;
						}
						// Name and description are decrypted in place on the source layer, so the
						// group created below uses the readable values.
						layer.LayerName = LayerPasswordHelper.Decrypt(layer.LayerName, passwordArgs.LayerPassword);
						layer.Description = LayerPasswordHelper.Decrypt(layer.Description, passwordArgs.LayerPassword);
						// The stored password value is replaced with the plain password the caller
						// supplied, which is what later reaches the mark converter as
						// ImageDecodePassword.
						layer.Password = passwordArgs.LayerPassword;
					}
					// Layers that share a name, or have none, still get distinct group names
					// because MakeUniqueGroupName checks the groups already on the page.
					string groupName = layer.LayerName;
					groupName = MakeUniqueGroupName(page.Groups, groupName);
					ImageGear.ART.ImGearARTGroup group = new ImageGear.ART.ImGearARTGroup(groupName, layer.Description);
					// The group joins the page before its marks are converted, so it is part of
					// page.Groups when the dropped-mark and creating-mark events fire.
					page.Groups.Add(group);
					group.Visible = layer.Visible;
					// Layer user data is copied right after the page's; the FindItemFrom path in
					// CopyUserData depends on the reader's current index, so the order of these
					// lookups matters.
					CopyUserData(layer, group);
					// Elements the reader could not map for this layer are reported once per
					// layer, before any of its items are converted.
					ReportDroppedMarks(layer, page, group);
					// Set for every layer, including unprotected ones, so a password from an
					// earlier layer is not carried over to the next.
					markConverter.ImageDecodePassword = layer.Password;

					if (layer.Items != null)
					{
						foreach (object item in layer.Items)
						{
							// Null entries in Items are skipped without consuming a mark id.
							if (item == null)
							{
								continue;
							}
							bool selected = false;
							MarkEntry entry = null;
							// The id is requested before conversion is attempted, so it is taken
							// even if TryCreateMark fails for this item.
							int markId = page.NextMarkId();
							// On success the converter exposes the built entry and its selected
							// state through the Mark and Selected properties, which are read
							// straight away before the next item overwrites them.
							if (markConverter.TryCreateMark(item, markId))
							{
								entry = markConverter.Mark;
								selected = markConverter.Selected;
							}
							// Items the converter cannot handle leave entry null and are skipped
							// without a DroppedAttribute report.
							if (entry == null)
							{
								continue;
							}
							// The index returned by the group is the one later passed to
							// MarkSelect.
							int markIndex = group.AddEntry(entry);
							page.marks.Add(entry);
							// User data is copied and dropped attributes are reported before
							// CreatingMark fires, so a handler that inspects the mark sees them,
							// and dropped-attribute events are raised even for marks the handler
							// then removes.
							CopyUserData(item, entry.Mark);
							ReportDroppedAttributes(item, entry.Mark);
							// Selection is applied only after the entry is registered with both
							// the group and the page.
							if (selected)
							{
								page.MarkSelect(markIndex, true);
							}
							// The handler can veto the mark by setting IgnoreMark, in which case
							// it is removed from the page after it has already been fully built.
							if (LoadEvents.CreatingMark != null)
							{
								ImageGear.ART.ImGearARTCreatingMarkEventArgs markArgs = new ImageGear.ART.ImGearARTCreatingMarkEventArgs(page, group, entry.Mark);
								LoadEvents.CreatingMark(null, markArgs);
								if (markArgs.IgnoreMark)
								{
									page.MarkRemove(entry.Mark);
								}
							}
						}
					}
					// CreatingGroup fires after all of the layer's marks are added, so the handler
					// sees the complete group; IgnoreGroup removes the group from page.Groups.
					if (LoadEvents.CreatingGroup != null)
					{
						ImageGear.ART.ImGearARTCreatingGroupEventArgs groupArgs = new ImageGear.ART.ImGearARTCreatingGroupEventArgs(page, group);
						LoadEvents.CreatingGroup(null, groupArgs);
						if (groupArgs.IgnoreGroup)
						{
							page.Groups.Remove(group);
						}
					}
				}
			}
			// A true IgnorePage turns the whole result into null, which ReadPage returns to its
			// caller.
			if (LoadEvents.CreatingPage != null)
			{
				ImageGear.ART.ImGearARTCreatingPageEventArgs pageArgs = new ImageGear.ART.ImGearARTCreatingPageEventArgs(page);
				LoadEvents.CreatingPage(null, pageArgs);
				if (pageArgs.IgnorePage)
				{
					page = null;
				}
			}
			return page;
		}

		/// <summary>
		/// Produces a group name not yet found in groups by trying a string-table suffix pattern
		/// with an empty argument first and then with counters 1 to 9999; if every candidate is
		/// taken, the base name is returned even though it may clash.
		/// </summary>
		private static string MakeUniqueGroupName(ImageGear.ART.ImGearARTGroupArray groups, string name)
		{
			string format;
			// A layer without a name falls back to a default name and its own format string from
			// the string table.
			if (name == null)
			{
				name = StringTable.GetString(0xB4D);
				format = StringTable.GetString(0xB62);
			}
			else
			{
				// Braces in the layer name are doubled so string.Format treats them as literal
				// text; a name such as "A{0}" is escaped to "A{{0}}" and renders back as "A{0}",
				// so only the appended suffix receives the argument.
				format = name.Replace("{", "{{").Replace("}", "}}") + StringTable.GetString(0xB7D);
			}
			// The first attempt passes an empty string, so the name appears without a number
			// whenever it is still free.
			string candidate = string.Format(format, string.Empty);
			if (groups.Find(candidate) == null)
			{
				return candidate;
			}
			// Counters run from 1 to 9999, so at most 10,000 names, including the unnumbered one,
			// are tried with a Find lookup each.
			for (int limit = 10000, counter = 1; counter < limit; counter++)
			{
				candidate = string.Format(format, counter);
				if (groups.Find(candidate) == null)
				{
					return candidate;
				}
			}
			// Reached only when every numbered candidate is taken; for an unnamed layer this is
			// the default name from the string table.
			return name;
		}

		/// <summary>
		/// Reads a string member by name using reflection, trying a public field first and a public
		/// property second; a member that is missing, not a string, or empty yields null.
		/// </summary>
		private string GetStringMember(object target, string memberName)
		{
			System.Type type = target.GetType();
			// Type.GetField and Type.GetProperty with just a name search public members only, so
			// non-public members are never read.
			FieldInfo field = type.GetField(memberName);
			string fieldValue;
			if (field != null)
			{
				fieldValue = field.GetValue(target) as string;
				if (!string.IsNullOrEmpty(fieldValue))
				{
					return fieldValue;
				}
			}
			// Reached when there is no such field or when the field is empty, so an empty field
			// does not hide a property of the same name.
			PropertyInfo property = type.GetProperty(memberName);
			if (property != null)
			{
				string propertyValue = property.GetValue(target, null) as string;
				if (!string.IsNullOrEmpty(propertyValue))
				{
					return propertyValue;
				}
			}
			// Callers treat null and empty alike and add no attribute.
			return null;
		}

		/// <summary>
		/// Page overload: copies every attribute the reader kept for this page as unrecognized,
		/// then two named string members, into the target's UserDataAttributes.
		/// </summary>
		private void CopyUserData(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPage source, ImageGear.ART.ImGearARTPage target)
		{
			// Pages are looked up with FindItem only, unlike the layer and mark overloads, which
			// pick FindItemFrom when the reader has a current index.
			StoredItem stored = this.reader.UnknownItems.FindItem(source);
			if (stored != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in stored.UnknownAttributes)
				{
					target.UserDataAttributes.Add(attribute.Key, attribute.Value);
				}
			}
			// The same string-table key serves as both the reflected member name and the user-data
			// key, so the value is stored under the name it was read from.
			string firstValue = this.GetStringMember(source, StringTable.GetString(0xB84));
			if (!string.IsNullOrEmpty(firstValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB84), firstValue);
			}
			string secondValue = this.GetStringMember(source, StringTable.GetString(0xB95));
			if (!string.IsNullOrEmpty(secondValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB95), secondValue);
			}
		}

		/// <summary>
		/// Layer overload: same copying as the page version, but the lookup starts from the
		/// reader's current index when that index is not negative.
		/// </summary>
		private void CopyUserData(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayer source, ImageGear.ART.ImGearARTGroup target)
		{
			StoredItem stored;
			// A negative current index means no position has been established, so a plain FindItem
			// is used.
			if (this.reader.UnknownItems.GetCurrentIndex() >= 0)
			{
				stored = this.reader.UnknownItems.FindItemFrom(source);
			}
			else
			{
				stored = this.reader.UnknownItems.FindItem(source);
			}
			if (stored != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in stored.UnknownAttributes)
				{
					target.UserDataAttributes.Add(attribute.Key, attribute.Value);
				}
			}
			string firstValue = this.GetStringMember(source, StringTable.GetString(0xB84));
			if (!string.IsNullOrEmpty(firstValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB84), firstValue);
			}
			string secondValue = this.GetStringMember(source, StringTable.GetString(0xB95));
			if (!string.IsNullOrEmpty(secondValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB95), secondValue);
			}
		}

		/// <summary>
		/// Mark overload: takes the raw layer item as object, since items come in many XML types,
		/// and copies its unknown attributes and the two named string members onto the ART mark.
		/// </summary>
		private void CopyUserData(object source, ImageGear.ART.ImGearARTMark target)
		{
			StoredItem stored;
			if (this.reader.UnknownItems.GetCurrentIndex() >= 0)
			{
				stored = this.reader.UnknownItems.FindItemFrom(source);
			}
			else
			{
				stored = this.reader.UnknownItems.FindItem(source);
			}
			if (stored != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, string> attribute in stored.UnknownAttributes)
				{
					target.UserDataAttributes.Add(attribute.Key, attribute.Value);
				}
			}
			string firstValue = this.GetStringMember(source, StringTable.GetString(0xB84));
			if (!string.IsNullOrEmpty(firstValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB84), firstValue);
			}
			string secondValue = this.GetStringMember(source, StringTable.GetString(0xB95));
			if (!string.IsNullOrEmpty(secondValue))
			{
				target.UserDataAttributes.Add(StringTable.GetString(0xB95), secondValue);
			}
		}

		/// <summary>
		/// Raises DroppedMark once for each unrecognized element recorded for the layer, passing
		/// the page, the new group and the element text; nothing is looked up when no handler is
		/// attached.
		/// </summary>
		private void ReportDroppedMarks(object layer, ImageGear.ART.ImGearARTPage page, ImageGear.ART.ImGearARTGroup group)
		{
			if (LoadEvents.DroppedMark != null)
			{
				StoredItem stored;
				if (this.reader.UnknownItems.GetCurrentIndex() >= 0)
				{
					stored = this.reader.UnknownItems.FindItemFrom(layer);
				}
				else
				{
					stored = this.reader.UnknownItems.FindItem(layer);
				}
				if (stored != null)
				{
					// Elements are reported in the order the stored item lists them, and a layer
					// with no stored record produces no events.
					foreach (string element in stored.UnknownElements)
					{
						string droppedElement = element;
						LoadEvents.DroppedMark(null, new ImageGear.ART.ImGearARTDroppedMarkEventArgs(page, group, droppedElement));
					}
				}
			}
		}

		/// <summary>
		/// Sends the item to the overload written for its XML type, pairing it with the ART mark
		/// type the converter is expected to have produced; the first matching type wins and any
		/// other item type reports nothing.
		/// </summary>
		private void ReportDroppedAttributes(object item, ImageGear.ART.ImGearARTMark mark)
		{
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerText)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerText sourceText = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerText;
				ImageGear.ART.ImGearARTText textMark = mark as ImageGear.ART.ImGearARTText;
				ReportDroppedAttributes(sourceText, textMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerBlockHighlight)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerBlockHighlight sourceHighlight = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerBlockHighlight;
				ImageGear.ART.ImGearARTRectangle highlightMark = mark as ImageGear.ART.ImGearARTRectangle;
				ReportDroppedAttributes(sourceHighlight, highlightMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRectangle)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRectangle sourceRectangle = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRectangle;
				ImageGear.ART.ImGearARTRectangle rectangleMark = mark as ImageGear.ART.ImGearARTRectangle;
				ReportDroppedAttributes(sourceRectangle, rectangleMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerEllipse)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerEllipse sourceEllipse = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerEllipse;
				ImageGear.ART.ImGearARTEllipse ellipseMark = mark as ImageGear.ART.ImGearARTEllipse;
				ReportDroppedAttributes(sourceEllipse, ellipseMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolygon)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolygon sourcePolygon = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolygon;
				ImageGear.ART.ImGearARTPolygon polygonMark = mark as ImageGear.ART.ImGearARTPolygon;
				ReportDroppedAttributes(sourcePolygon, polygonMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolyLine)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolyLine sourcePolyline = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolyLine;
				ImageGear.ART.ImGearARTPolyline polylineMark = mark as ImageGear.ART.ImGearARTPolyline;
				ReportDroppedAttributes(sourcePolyline, polylineMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerLine)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerLine sourceLine = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerLine;
				ImageGear.ART.ImGearARTLine lineMark = mark as ImageGear.ART.ImGearARTLine;
				ReportDroppedAttributes(sourceLine, lineMark);
				return;
			}
			// Freehand items are reported against a polyline mark, the same ART type that PolyLine
			// items use.
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerFreehand)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerFreehand sourceFreehand = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerFreehand;
				ImageGear.ART.ImGearARTPolyline freehandMark = mark as ImageGear.ART.ImGearARTPolyline;
				ReportDroppedAttributes(sourceFreehand, freehandMark);
				return;
			}
			// Stamps are paired with a text mark, and notes further down with a popup text mark.
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerStamp)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerStamp sourceStamp = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerStamp;
				ImageGear.ART.ImGearARTText stampMark = mark as ImageGear.ART.ImGearARTText;
				ReportDroppedAttributes(sourceStamp, stampMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerImage)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerImage sourceImage = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerImage;
				ImageGear.ART.ImGearARTImage imageMark = mark as ImageGear.ART.ImGearARTImage;
				ReportDroppedAttributes(sourceImage, imageMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRuler)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRuler sourceRuler = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRuler;
				ImageGear.ART.ImGearARTRuler rulerMark = mark as ImageGear.ART.ImGearARTRuler;
				ReportDroppedAttributes(sourceRuler, rulerMark);
				return;
			}
			if (item is ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerNote)
			{
				ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerNote sourceNote = item as ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerNote;
				ImageGear.ART.ImGearARTPopupText noteMark = mark as ImageGear.ART.ImGearARTPopupText;
				ReportDroppedAttributes(sourceNote, noteMark);
			}
		}

		/// <summary>
		/// Text overload: builds one multi-line report of specified source attributes that have no
		/// ART counterpart and raises it as a single DroppedAttribute event, then raises ItemName
		/// and ToolTipText as separate events.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerText source, ImageGear.ART.ImGearARTText mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				// The builder starts with a heading from the string table, followed by a line
				// break, and the length at that point is kept in headerLength.
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xBAA));
				// One format string with two placeholders, attribute label and value, is shared by
				// every attribute line in all of these overloads.
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				// For value-type attributes the matching Specified flag decides whether it was
				// present in the XML; string attributes are checked for null or empty instead.
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				if (source.TextLockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC07), source.TextLocked));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.WangTypeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC84), source.WangType));
				}
				// Two closing lines from the string table finish the report after the attribute
				// lines.
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xC98));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				// ItemName is wrapped in a prefix and suffix from the string table and raised on
				// its own, independent of the main report.
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				// ToolTipText is handled the same way with its own prefix and suffix strings.
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Block-highlight overload: reports against the rectangle mark and lists lock, handle,
		/// move, size, group and fixed settings plus UserDraw, but no hatch or WangType values.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerBlockHighlight source, ImageGear.ART.ImGearARTRectangle mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xD0B));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				// UserDraw appears only in the block-highlight and rectangle reports.
				if (source.UserDrawSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xD2A), source.UserDraw));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xD3B));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Rectangle overload: the widest shape report, covering the common settings plus UserDraw,
		/// hatch style and colour, and WangType.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRectangle source, ImageGear.ART.ImGearARTRectangle mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xD5E));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.UserDrawSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xD2A), source.UserDraw));
				}
				// Hatch style is written through its enum name via ToString, while the hatch
				// colour is passed on as the raw string from the XML.
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				if (source.WangTypeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC84), source.WangType));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xD73));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Ellipse overload: the common settings plus hatch style and colour, with no UserDraw or
		/// WangType.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerEllipse source, ImageGear.ART.ImGearARTEllipse mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xD8C));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xD9D));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Polygon overload: lists the same attribute set as the ellipse report, under its own
		/// heading and closing line.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolygon source, ImageGear.ART.ImGearARTPolygon mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xDB2));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xDC3));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Polyline overload: covers only the common settings shared by every item type, with no
		/// hatch, UserDraw or WangType values.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerPolyLine source, ImageGear.ART.ImGearARTPolyline mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xDD8));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xDEB));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Line overload: lists the same common-only set as the polyline report, with its own
		/// heading and closing line.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerLine source, ImageGear.ART.ImGearARTLine mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xE02));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xE0D));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Freehand overload: lists the common settings only and reports them against the polyline
		/// mark built for the freehand item.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerFreehand source, ImageGear.ART.ImGearARTPolyline mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xE1C));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xE2F));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Stamp overload: mirrors the text report's hatch, lock, handle, move, size, group, fixed
		/// and WangType attributes, but has no TextLocked entry.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerStamp source, ImageGear.ART.ImGearARTText mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xE46));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.WangTypeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC84), source.WangType));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xE53));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Image overload: the common settings and hatch values plus back style, fill colour and
		/// auto-size, reported against the image mark.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerImage source, ImageGear.ART.ImGearARTImage mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xE64));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.HatchStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBDD), source.HatchStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.HatchColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBF2), source.HatchColor));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				// Back style and auto-size are written through ToString, while the fill colour is
				// passed on as the raw XML string.
				if (source.BackStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xE71), source.BackStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.FillColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0x2C3), source.FillColor));
				}
				if (source.AutoSizeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xA58), source.AutoSize.ToString()));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xE84));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Ruler overload: the common settings plus end-point styles, ruler length, gauge, back
		/// style and back and text colours, reported against the ruler mark.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerRuler source, ImageGear.ART.ImGearARTRuler mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xE95));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				// Begin and end point styles are separate optional values, each gated by its own
				// Specified flag and written through its enum name.
				if (source.BeginPointStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xEA2), source.BeginPointStyle.ToString()));
				}
				if (source.EndPointStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xEC1), source.EndPointStyle.ToString()));
				}
				// Ruler length is kept as a string and is reported only when it is non-empty.
				if (!string.IsNullOrEmpty(source.RulerLength))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xEDC), source.RulerLength));
				}
				if (source.ShowGaugeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xEF3), source.ShowGauge.ToString()));
				}
				if (source.BackStyleSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xE71), source.BackStyle.ToString()));
				}
				if (!string.IsNullOrEmpty(source.BackColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xF06), source.BackColor));
				}
				if (!string.IsNullOrEmpty(source.TextColor))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0x2D6), source.TextColor));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xF19));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}

		/// <summary>
		/// Note overload: the text report's attribute set without hatch values, reported against
		/// the popup text mark.
		/// </summary>
		private void ReportDroppedAttributes(ImageGear.ART.NotateXpress.Xml.NotateXpressAnnotationsPageLayerNote source, ImageGear.ART.ImGearARTPopupText mark)
		{
			if (LoadEvents.DroppedAttribute != null)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(0xF2A));
				string lineFormat = StringTable.GetString(0xBB5);
				builder.AppendLine("");
				int headerLength = builder.Length;
				if (!string.IsNullOrEmpty(source.CreateTime))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xBC8), source.CreateTime));
				}
				// TextLocked appears only in the text and note reports, the two item types paired
				// with text-based marks.
				if (source.TextLockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC07), source.TextLocked));
				}
				if (source.LockedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC1C), source.Locked));
				}
				if (source.ShowHandlesSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC29), source.ShowHandles));
				}
				if (source.MoveableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC40), source.Moveable));
				}
				if (source.SizeableSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC51), source.Sizeable));
				}
				if (!string.IsNullOrEmpty(source.GroupNumber))
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC62), source.GroupNumber));
				}
				if (source.FixedSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC79), source.Fixed));
				}
				if (source.WangTypeSpecified)
				{
					builder.AppendLine(string.Format(lineFormat, StringTable.GetString(0xC84), source.WangType));
				}
				builder.AppendLine(StringTable.GetString(0xC95));
				builder.AppendLine(StringTable.GetString(0xF35));
				if (headerLength != builder.Length)
				{
					string droppedText = builder.ToString();
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, droppedText));
				}
				if (!string.IsNullOrEmpty(source.ItemName))
				{
					string itemNameText = StringTable.GetString(0xCA7) + source.ItemName + StringTable.GetString(0xCBC);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, itemNameText));
				}
				if (!string.IsNullOrEmpty(source.ToolTipText))
				{
					string toolTipText = StringTable.GetString(0xCD3) + source.ToolTipText + StringTable.GetString(0xCEE);
					LoadEvents.DroppedAttribute(null, new ImageGear.ART.ImGearARTDroppedAttributeEventArgs(mark, toolTipText));
				}
			}
		}
	}
}
