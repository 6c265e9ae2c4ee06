/*
 * Renders inline content controls and looks up their bound text. A walks a control's children,
 * folding run properties into the run style and handing the content's children, with the style
 * built so far, to the matching renderers. B evaluates an XPath query against a part named by id,
 * or else against each custom XML part in turn. It uses NamespacedXPathQuery to parse each stream
 * and return the first matching node's inner XML.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal static class GFD
    {
        /// <summary>
        /// Parses with DTD processing ignored and no resolver, selects the first node matching the
        /// query and returns its inner XML; no match or any exception gives null. A namespace
        /// manager is used only when both Prefix and NamespaceUri are non-empty, so a prefixed
        /// query without both throws inside the try and yields null.
        /// </summary>
        private sealed class NamespacedXPathQuery
        {
            public string Prefix;
            public string NamespaceUri;


            public string SelectText(string xpath, string prefix, string namespaceUri, System.IO.Stream stream)
            {
                try
                {
                    System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                    settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    System.Xml.XPath.XPathDocument xPathDocument;
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, settings))
                    {
                        xPathDocument = new System.Xml.XPath.XPathDocument(reader);
                    }
                    System.Xml.XPath.XPathNavigator xPathNavigator = xPathDocument.CreateNavigator();
                    System.Xml.XmlNamespaceManager xmlNamespaceManager = null;
                    if (!string.IsNullOrEmpty(Prefix))
                    {
                        if (!string.IsNullOrEmpty(NamespaceUri))
                        {
                            xmlNamespaceManager = new System.Xml.XmlNamespaceManager(xPathNavigator.NameTable);
                            xmlNamespaceManager.AddNamespace(Prefix, NamespaceUri);
                        }
                    }
                    System.Xml.XPath.XPathNavigator xPathNavigator2 = (xmlNamespaceManager == null) ? xPathNavigator.SelectSingleNode(xpath) : xPathNavigator.SelectSingleNode(xpath, xmlNamespaceManager);
                    if (xPathNavigator2 != null)
                    {
                        return xPathNavigator2.InnerXml;
                    }
                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }


        public static void A(DocumentFormat.OpenXml.Wordprocessing.SdtRun sdtRun, LXC output, DGD runStyle, WordCore document)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement current in sdtRun.Elements())
            {
                DocumentFormat.OpenXml.Wordprocessing.SdtProperties properties;
                DocumentFormat.OpenXml.Wordprocessing.SdtContentRun content;
                // Children are handled in document order, so properties that come after a content
                // element do not affect it.
                if ((properties = current as DocumentFormat.OpenXml.Wordprocessing.SdtProperties) != null)
                {
                    runStyle = ApplyRunProperties(properties, runStyle, document);
                }
                else if ((content = current as DocumentFormat.OpenXml.Wordprocessing.SdtContentRun) != null)
                {
                    ProcessContent(content, output, runStyle, document);
                }
            }
        }


        /// <summary>
        /// A given part id is tried first. If that part exists, its result is returned even when
        /// null, and the custom XML parts are not searched. A missing part, or any exception while
        /// reading it, falls through to the custom XML parts, where the first non-null result wins
        /// in enumeration order; null is returned when none match.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means missing of requested text.")]
        public static string B(string xpath, string prefix, string namespaceUri, string partId, WordCore document)
        {
            GFD.NamespacedXPathQuery query = new GFD.NamespacedXPathQuery();
            query.Prefix = prefix;
            query.NamespaceUri = namespaceUri;
            Func<string, string, string, System.IO.Stream, string> func = query.SelectText;
            if (partId != null)
            {
                try
                {
                    DocumentFormat.OpenXml.Packaging.OpenXmlPart partById = document.WordDocument.MainDocumentPart.GetPartById(partId);
                    if (partById != null)
                    {
                        using (System.IO.Stream partStream = partById.GetStream())
                        {
                            return func(xpath, query.Prefix, query.NamespaceUri, partStream);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            IEnumerable<DocumentFormat.OpenXml.Packaging.CustomXmlPart> customXmlParts = document.WordDocument.MainDocumentPart.CustomXmlParts;
            if (customXmlParts == null)
            {
                return null;
            }
            string text = null;
            foreach (DocumentFormat.OpenXml.Packaging.CustomXmlPart current in customXmlParts)
            {
                using (System.IO.Stream customStream = current.GetStream())
                {
                    text = func(xpath, query.Prefix, query.NamespaceUri, customStream);
                }
                if (text != null)
                {
                    break;
                }
            }
            return text;
        }


        /// <summary>
        /// Each RunProperties child is merged into the style through DGD.Q in order, so later ones
        /// are layered over earlier ones; other children are ignored.
        /// </summary>
        private static DGD ApplyRunProperties(DocumentFormat.OpenXml.Wordprocessing.SdtProperties properties, DGD runStyle, WordCore document)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement current in properties.Elements())
            {
                DocumentFormat.OpenXml.Wordprocessing.RunProperties val;
                if ((val = current as DocumentFormat.OpenXml.Wordprocessing.RunProperties) != null)
                {
                    runStyle = DGD.Q(runStyle, MKD.AI(val, document, false), document);
                }
            }
            return runStyle;
        }


        /// <summary>
        /// Dispatches each element by type, all with the same style. Nested content controls
        /// recurse through A, AlternateContent recurses into the branch CQC.ZF returns, and any
        /// other element type is skipped.
        /// </summary>
        private static void ProcessContent(IEnumerable<DocumentFormat.OpenXml.OpenXmlElement> elements, LXC output, DGD runStyle, WordCore document)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement item in elements)
            {
                DocumentFormat.OpenXml.Wordprocessing.Run run;
                DocumentFormat.OpenXml.Wordprocessing.SimpleField simpleField;
                DocumentFormat.OpenXml.Wordprocessing.Hyperlink hyperlink;
                DocumentFormat.OpenXml.Wordprocessing.SdtRun sdtRun;
                DocumentFormat.OpenXml.AlternateContent alternateContent;
                if ((run = item as DocumentFormat.OpenXml.Wordprocessing.Run) != null)
                {
                    MKD.UG(run, output, runStyle, document);
                }
                else if ((simpleField = item as DocumentFormat.OpenXml.Wordprocessing.SimpleField) != null)
                {
                    NWC.A(simpleField, output, runStyle, document);
                }
                else if ((hyperlink = item as DocumentFormat.OpenXml.Wordprocessing.Hyperlink) != null)
                {
                    ZPC.A(hyperlink, output, runStyle, document);
                }
                else if ((sdtRun = item as DocumentFormat.OpenXml.Wordprocessing.SdtRun) != null)
                {
                    GFD.A(sdtRun, output, runStyle, document);
                }
                else if ((alternateContent = item as DocumentFormat.OpenXml.AlternateContent) != null)
                {
                    DocumentFormat.OpenXml.OpenXmlCompositeElement oF = CQC.ZF(alternateContent);
                    // When ZF returns null, the alternate content produces no output.
                    if (oF != null)
                    {
                        ProcessContent(oF.Elements(), output, runStyle, document);
                    }
                }
            }
        }
    }
}
