/*
 * Builds the linkers that place the left, center and right sections of a spreadsheet header or
 * footer into an XML output tree. A linker gets its section and parent title area, then a text
 * block styled by InitializeHeadFootLinker. UpdateLinker fits that block into the linker's own
 * box, appends the runs and passes it to the context formatter. CreateBindingElement attaches the
 * element to the output only when it has content, and GetImage finds the title image whose
 * placement key matches this section, kind and page.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using ImageGear.Core;
using ImageGear.Formats.Office.Spreadsheets;
using ImageGear.Imaging;
using ImageGear.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using DocumentFormat.OpenXml;

namespace ImageGear.Formats.Office
{
   /// <summary>
   /// Section and Parent must be set before GetImage, and Content before UpdateLinker, because
   /// those members use them without checks.
   /// </summary>
   abstract class IGHeaderFooterLinker : IGTextLinker
   {
      internal IGHeaderFooterLinker(IGOMElement bindingElement) :
         base(bindingElement)
      {
      }

      public override IGBoundingBox TextBoundingBox
      {
         get
         {
            // Falls back to the base box when there is no text, no runs or no style.
            if (Content == null || Content.Inlines.Count == 0 || Style == null)
               return base.TextBoundingBox;

            double x1 = Content.BoundingBox.X;
            double y1 = Content.BoundingBox.Y;
            double x2 = (x1 + Content.BoundingBox.Width);
            double y2 = (y1 + Content.BoundingBox.Height);

            // Grows the content box to the union with every run box. Example: content (10, 20,
            // 100, 30) gives x1=10, y1=20, x2=110, y2=50; a run at (5, 25, 40, 10) lowers x1 to 5,
            // so the result is (5, 20, 105, 30).
            foreach (IGInline run in Content.Inlines)
            {
               IGRunLinker runLinker = run as IGRunLinker;
               if (runLinker.BoundingBox.X < x1)
                  x1 = runLinker.BoundingBox.X;
               if (runLinker.BoundingBox.Y < y1)
                  y1 = runLinker.BoundingBox.Y;
               if (runLinker.BoundingBox.X + runLinker.BoundingBox.Width > x2)
                  x2 = runLinker.BoundingBox.X + runLinker.BoundingBox.Width;
               if (runLinker.BoundingBox.Y + runLinker.BoundingBox.Height > y2)
                  y2 = runLinker.BoundingBox.Y + runLinker.BoundingBox.Height;
            }

            IGBoundingBox bb = new IGBoundingBox(x1, y1, x2 - x1, y2 - y1);
            return bb;
         }
      }

      internal IGTitleSection Section { get; set; }
      internal IGTextBlockLinker Content { get; set; }

      public static readonly double Border;
      public static readonly double CharacterSize;

      internal bool HasImage
      {
         get
         {
            bool flag = false;
            if (Content != null)
            {
               if (Content.ImageCount > 0)
                  flag = true;
            }
            return flag;
         }
      }

      internal IGTitleAreaLinker Parent { get; set; }

      /// <summary>
      /// Builds a placement key and returns the first title image whose ImgPlace equals it, or
      /// null. The key is the upper-cased first letter of the section name, then L for a footer or
      /// R for a header, then F on page 1 when the title uses a different first page, or E on even
      /// pages when it uses different odd and even pages. Example: a center header on page 4 with
      /// DifferentOddEven set gives CRE; page 1 is odd, so F and E never appear together.
      /// </summary>
      public IGPageTitle.TitleImage GetImage(int page)
      {
         StringBuilder s = new StringBuilder(8);
         s.Append(Section.ToString().ToUpper().Substring(0, 1));
         if (this is IGFooterLinker)
         {
            s.Append("L");
         }
         if (this is IGHeaderLinker)
         {
            s.Append("R");
         }
         if (page == 1)
         {
            if (Parent.Parent.Title.DifferentFirst)
               s.Append("F");
         }
         if ((page & 1) == 0)
         {
            if (Parent.Parent.Title.DifferentOddEven)
               s.Append("E");
         }
         foreach (IGPageTitle.TitleImage image in Parent.Parent.Title.Images)
         {
            if (image.ImgPlace == s.ToString())
               return image;
         }
         return null;
      }

      /// <summary>
      /// The content element is built first so its child count can be checked; an empty block is
      /// not attached, and this element joins the parent only if it ended up with children.
      /// </summary>
      internal void CreateBindingElement(IGOMElement parentElement)
      {
         if (Content != null)
         {
            Content.CreateBindingElement();
            if (Content.BindingElement.ChildNodes.Count > 0)
            {
               XmlNode added = this.BindingElement.AppendChild(Content.BindingElement);
            }
         }
         if (this.BindingElement.ChildNodes.Count > 0)
         {
            parentElement.AppendChild(this.BindingElement);
         }
      }

      internal void UpdateLinker(IGSpreadsheetContext context, List<IGInline> objects)
      {
         // The text block gets this linker's box so the formatter lays the runs out inside the
         // header or footer area.
         this.Content.BoundingBox.X = this.BoundingBox.X;
         this.Content.BoundingBox.Y = this.BoundingBox.Y;
         this.Content.BoundingBox.Width = this.BoundingBox.Width;
         this.Content.BoundingBox.Height = this.BoundingBox.Height;

         foreach (IGInline obj in objects)
         {
            this.Content.AppendRun(obj);
         }
         context.Formatter.UpdateLinker(this.Content);
      }

      /// <summary>
      /// Builds the shared base style: wrapping text, horizontal alignment from the section, the
      /// workbook's first stylesheet font, and right-to-left flow when the settings ask for it. A
      /// section other than Left, Center or Right gets no alignment setter.
      /// </summary>
      protected static IGTextStyle InitializeHeadFootLinker(IGHeaderFooterLinker linker, IGSpreadsheetContext context)
      {
         IGTextStyle parent = new IGTextStyle(new DocumentFormat.OpenXml.Spreadsheet.Run());

         parent.SetValue(IGTextBlockLinker.TextWrappingProperty, TextWrapping.Wrap);

         // add horizontal alignment Setter
         switch (linker.Section)
         {
            case IGTitleSection.Left:
               parent.Setters.Add(IGSetterFactory.Create(IGTextBlockLinker.TextAlignmentProperty, TextAlignment.Left));
               break;
            case IGTitleSection.Center:
               parent.Setters.Add(IGSetterFactory.Create(IGTextBlockLinker.TextAlignmentProperty, TextAlignment.Center));
               break;
            case IGTitleSection.Right:
               parent.Setters.Add(IGSetterFactory.Create(IGTextBlockLinker.TextAlignmentProperty, TextAlignment.Right));
               break;
         }

         // If the first child of the Fonts list is not a Font, no font is applied.
         DocumentFormat.OpenXml.Spreadsheet.Font font = (context.SpreadsheetDocument.WorkbookPart.WorkbookStylesPart.Stylesheet.Fonts).FirstChild as DocumentFormat.OpenXml.Spreadsheet.Font;
         if (font != null)
         {
            parent.ApplyFont(font, context);
         }

         if (linker.Parent != null)
         {
            if (linker.Parent.Parent != null)
            {
               if (linker.Parent.Parent.Settings.RightToLeft)
                  parent.Setters.Add(IGSetterFactory.Create(IGTextBlockLinker.FlowDirectionProperty, FlowDirection.RightToLeft));
            }
         }
         return parent;
      }
   }

   class IGHeaderLinker : IGHeaderFooterLinker
   {
      internal IGHeaderLinker(IGOMElement bindingElement) :
         base(bindingElement)
      {
      }

      private const string NamePattern = "hrd_";

      public override IGBoundingBox TextBoundingBox
      {
         get
         {
            if (Content == null || Content.Inlines.Count == 0 || Style == null)
               return base.TextBoundingBox;

            double x1 = Content.BoundingBox.X;
            double y1 = Content.BoundingBox.Y;
            double x2 = (x1 + Content.BoundingBox.Width);
            double y2 = (y1 + Content.BoundingBox.Height);

            foreach (IGInline run in Content.Inlines)
            {
               IGRunLinker runLinker = run as IGRunLinker;
               if (runLinker.BoundingBox.X < x1)
                  x1 = runLinker.BoundingBox.X;
               if (runLinker.BoundingBox.Y < y1)
                  y1 = runLinker.BoundingBox.Y;
               if (runLinker.BoundingBox.X + runLinker.BoundingBox.Width > x2)
                  x2 = runLinker.BoundingBox.X + runLinker.BoundingBox.Width;
               if (runLinker.BoundingBox.Y + runLinker.BoundingBox.Height > y2)
                  y2 = runLinker.BoundingBox.Y + runLinker.BoundingBox.Height;
            }

            IGBoundingBox bb = new IGBoundingBox(x1, y1, x2 - x1, y2 - y1);
            return bb;
         }
      }

      /// <summary>
      /// Creates a header linker for one section: a new element named by IGMetrics.SpanAttribute in
      /// the IGMetrics.NamespaceSVGURI namespace of the owner document, a box copied from the
      /// header area, and a text block styled by InitializeLinker. The block's ID is the prefix
      /// plus the lower-cased section name, so Left yields hrd_left.
      /// </summary>
      public static IGHeaderLinker CreateHeader(IGHeaderAreaLinker headerArea, IGOMElement bindingElement, IGTitleSection section)
      {
         IGOMDocument ownerDocument = bindingElement.OwnerDocument;
         IGSpreadsheetContext context = headerArea.Parent.Parent;
         bool rightToLeft = headerArea.Parent.Settings.RightToLeft;

         IGHeaderLinker retVal = new IGHeaderLinker(ownerDocument.CreateElement(string.Empty, IGMetrics.SpanAttribute, IGMetrics.NamespaceSVGURI) as IGOMElement);
         // Parent is set before InitializeLinker runs; without it the shared style would skip the
         // right-to-left check.
         retVal.Parent = headerArea;

         // Section must be set before InitializeLinker picks the alignment from it and before the
         // ID is built.
         retVal.Section = section;

         retVal.BoundingBox.X = headerArea.BoundingBox.X;
         retVal.BoundingBox.Y = headerArea.BoundingBox.Y;
         retVal.BoundingBox.Width = headerArea.BoundingBox.Width;
         retVal.BoundingBox.Height = headerArea.BoundingBox.Height;

         retVal.Content = IGTextBlockLinker.Create(retVal.BindingElement, InitializeLinker(retVal, context));
         retVal.Content.ID = IGHeaderLinker.NamePattern + retVal.Section.ToString().ToLower();
         return retVal;
      }

      static IGTextStyle InitializeLinker(IGHeaderLinker linker, IGSpreadsheetContext context)
      {
         IGTextStyle retVal = InitializeHeadFootLinker(linker, context);
         // Bottom alignment keeps header text against the lower edge of its box.
         retVal.SetValue(IGTextBlockLinker.VerticalAlignmentProperty, VerticalAlignmentValues.Bottom);
         return retVal;
      }
   }
}
