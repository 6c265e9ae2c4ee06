/*
 * Turns a hyperlink into a new element that wraps its converted content, and links it to its
 * target when one can be found. While the children are converted, the new element is installed as
 * the container's binding element substitution, so the run, field, content-control and
 * nested-hyperlink converters write into it. The previous substitution is restored afterwards. A
 * target is looked up by the hyperlink's Id in three ways in turn, stopping at the first that
 * succeeds. IsInHyperlink detects wrapping by comparing the parent's local name with the name used
 * for these elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace A
{
   /// <summary>
   /// Converts a Word hyperlink into an anchor element around its converted children
   /// (HyperlinkConverter under another version's names; its Convert is A, as its callers name it).
   /// </summary>
   internal static class ZPC
    {
      public static void A(DocumentFormat.OpenXml.Wordprocessing.Hyperlink hyperlink, LXC container, DGD style, WordCore context)
      {
        XmlDocument document = container.BindingElement.SP;
        JSD anchorElement = (document.CreateElement(string.Empty, WLD.B(1993), WLD.B(1738)) as JSD);
        // The old substitution is saved and restored around the children, so a nested call to A
        // puts back its caller's element rather than null.
        JSD previousSubstitution = container.BindingElementSubstitution;
        container.BindingElementSubstitution = anchorElement;
        ZPC.ConvertChildren(hyperlink.Elements(), container, style, context);
        container.BindingElementSubstitution = previousSubstitution;
        // A hyperlink whose children produce no nodes adds nothing to the output and skips the
        // relationship lookups.
        if (0 < anchorElement.ChildNodes.Count)
        {
          string target = null;
          // Without an Id the element is still appended, but it gets no reference attribute.
          if ((object) hyperlink.Id != null)
          {
            try
            {
              // A missing Id throws KeyNotFoundException; that exception is swallowed so the next
              // lookup can run.
              DocumentFormat.OpenXml.Packaging.ReferenceRelationship referenceRelationship = context.WordDocument.MainDocumentPart.GetReferenceRelationship((string) hyperlink.Id);
              if (referenceRelationship != null)
                target = referenceRelationship.Uri.ToString();
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            if (target == null)
            {
              try
              {
                DocumentFormat.OpenXml.Packaging.ExternalRelationship externalRelationship = context.WordDocument.MainDocumentPart.GetExternalRelationship((string) hyperlink.Id);
                if (externalRelationship != null)
                  target = ((DocumentFormat.OpenXml.Packaging.ReferenceRelationship) externalRelationship).Uri.ToString();
              }
              catch (System.Collections.Generic.KeyNotFoundException)
              {
              }
            }
            if (target == null)
            {
              // This last fallback scans the hyperlink relationships linearly and takes the first
              // whose Id matches.
              foreach (DocumentFormat.OpenXml.Packaging.HyperlinkRelationship hyperlinkRelationship in context.WordDocument.MainDocumentPart.HyperlinkRelationships)
              {
                if (((DocumentFormat.OpenXml.Packaging.ReferenceRelationship) hyperlinkRelationship).Id == (string) hyperlink.Id)
                {
                  target = ((DocumentFormat.OpenXml.Packaging.ReferenceRelationship) hyperlinkRelationship).Uri.ToString();
                  break;
                }
              }
            }
            if (target != null)
              ZPC.SetReference(anchorElement, target);
          }
          container.BindingElement.AppendChild((XmlNode) anchorElement);
        }
      }

      public static void SetReference(JSD element, string uri)
      {
        XmlAttribute attribute = element.SP.CreateAttribute(WLD.B(1996), WLD.B(2017));
        XmlAttribute target = attribute;
        string value = uri;
        char[] quotes = new char[1];
        quotes[0] = '"';
        // Trim removes only leading and trailing double quotes, so "abc" with surrounding quotes
        // becomes abc, while a"b keeps its inner quote.
        target.Value = value.Trim(quotes);
        element.Attributes.Append(attribute);
      }

      public static bool IsInHyperlink(CQC element)
      {
        // If there is no binding element or it is detached, the check yields false.
        if ((object) element.BindingElement == null || element.BindingElement.ParentNode == null)
          return false;
        return element.BindingElement.ParentNode.LocalName == WLD.B(1993);
      }

      private static void ConvertChildren(IEnumerable<DocumentFormat.OpenXml.OpenXmlElement> elements, LXC container, DGD style, WordCore context)
      {
        // Each child is sent to the converter for its type; children of any other type are
        // skipped.
        foreach (DocumentFormat.OpenXml.OpenXmlElement element in elements)
        {
          DocumentFormat.OpenXml.Wordprocessing.Run run = element as DocumentFormat.OpenXml.Wordprocessing.Run;
          if (run != null)
          {
            MKD.UG(run, container, style, context);
          }
          else
          {
            DocumentFormat.OpenXml.Wordprocessing.SimpleField simpleField = element as DocumentFormat.OpenXml.Wordprocessing.SimpleField;
            if (simpleField != null)
            {
              NWC.A(simpleField, container, style, context);
            }
            else
            {
              DocumentFormat.OpenXml.Wordprocessing.Hyperlink hyperlink = element as DocumentFormat.OpenXml.Wordprocessing.Hyperlink;
              if (hyperlink != null)
              {
                // A nested hyperlink recurses into A and produces its own element.
                ZPC.A(hyperlink, container, style, context);
              }
              else
              {
                DocumentFormat.OpenXml.Wordprocessing.SdtRun sdtRun = element as DocumentFormat.OpenXml.Wordprocessing.SdtRun;
                if (sdtRun != null)
                {
                  GFD.A(sdtRun, container, style, context);
                }
                else
                {
                  DocumentFormat.OpenXml.AlternateContent alternateContent = element as DocumentFormat.OpenXml.AlternateContent;
                  if (alternateContent != null)
                  {
                    // If this call yields null, the alternate content is dropped; otherwise its
                    // children go through this same dispatch.
                    DocumentFormat.OpenXml.OpenXmlCompositeElement fallback = CQC.ZF(alternateContent);
                    if (fallback != null)
                    {
                      ZPC.ConvertChildren(fallback.Elements(), container, style, context);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

}
