using System.Xml.XPath;
using ImageGear.ART.NotateXpress.Xml;

namespace AnnotationConversion
{
    /// <summary>
    /// This reader deserializes annotation XML. It also collects any attributes and elements the
    /// schema does not know, so that they are kept instead of silently dropped.
    /// </summary>
    internal class AnnotationReader
    {
        /// <summary>
        /// Unknown data accumulates here across every call on the same reader. It is never cleared.
        /// </summary>
        private ItemList _Warnings = new ItemList();

        public ItemList UnknownItems
        {
            get { return _Warnings; }
        }

        /// <summary>
        /// This method returns the requested page. An index past the end falls back to page 0. It
        /// returns null when the document has no pages.
        /// </summary>
        public NotateXpressAnnotationsPage ReadPage(System.IO.Stream stream, int page)
        {
            // Any failure inside this block is reported as an invalid-file-format error, whatever
            // its original cause.
            try
            {
                var ser = new System.Xml.Serialization.XmlSerializer(typeof (NotateXpressAnnotations));
                ser.UnknownAttribute += OnUnknownAttribute;
                ser.UnknownElement += OnUnknownElement;
                var nxa = (NotateXpressAnnotations) ser.Deserialize(stream);

                if (nxa != null) // Check for null just in case none were found
                {
                    // With no pages, the method falls through and returns null.
                    if (nxa.Page.Length > 0)
                    {
                        var inPage = 0;
                        if (nxa.Page.Length > page)
                        {
                            // Do not go out of bounds for the page
                            inPage = page;
                        }

                        return nxa.Page[inPage];
                    }
                }
            }
            catch
            {
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.INVALID_FILE_FORMAT, StringTable.GetString(2832));
            }

            return null;
        }
        
        /// <summary>
        /// The serializer raises one event per unknown item. Consecutive items on the same object
        /// are merged into the last entry. If the same object shows up again after a different one,
        /// it gets a new entry.
        /// </summary>
        private void OnUnknownElement(object sender, System.Xml.Serialization.XmlElementEventArgs e)
        {
            if (_Warnings.Count > 0 && _Warnings[_Warnings.Count - 1].ItemObject == e.ObjectBeingDeserialized)
            {
                // Save unknown item in last warning
                _Warnings[_Warnings.Count - 1].UnknownElements.Add(e.Element.OuterXml);
            }
            else
            {
                // Need new warning object to keep track of data
                var type = StoredItem.ItemKind.Extended;
                // The entry kind is chosen from the type of object being read. A page is Default,
                // a layer is Alternate, and anything else is Extended.
                if (e.ObjectBeingDeserialized is NotateXpressAnnotationsPage) type = StoredItem.ItemKind.Default;
                else if (e.ObjectBeingDeserialized is NotateXpressAnnotationsPageLayer)
                    type = StoredItem.ItemKind.Alternate;

                var newWarning = new StoredItem()
                                     {
                                         Type = type,
                                         ItemObject = e.ObjectBeingDeserialized,
                                     };
                _Warnings.Add(newWarning);

                // Save unknown element data with warning object
                newWarning.UnknownElements.Add(e.Element.OuterXml);
            }
        }

        /// <summary>
        /// This handler follows the same merging rule as the unknown-element handler, but it
        /// records name and value pairs.
        /// </summary>
        private void OnUnknownAttribute(object sender, System.Xml.Serialization.XmlAttributeEventArgs e)
        {
            if (_Warnings.Count > 0 && _Warnings[_Warnings.Count - 1].ItemObject == e.ObjectBeingDeserialized)
            {
                // Save unknown item in last warning
                _Warnings[_Warnings.Count - 1].UnknownAttributes.Add(e.Attr.Name, e.Attr.Value);
            }
            else
            {
                // Need new warning object to keep track of data
                var type = StoredItem.ItemKind.Extended;
                if (e.ObjectBeingDeserialized is NotateXpressAnnotationsPage) type = StoredItem.ItemKind.Default;
                else if (e.ObjectBeingDeserialized is NotateXpressAnnotationsPageLayer)
                    type = StoredItem.ItemKind.Alternate;

                var newWarning = new StoredItem()
                {
                    Type = type,
                    ItemObject = e.ObjectBeingDeserialized,
                };
                _Warnings.Add(newWarning);

                // Save unknown attribute data with warning object
                newWarning.UnknownAttributes.Add(e.Attr.Name, e.Attr.Value);
            }
        }

        /// <summary>
        /// This method detects an annotation document by parsing the whole stream as XML and
        /// looking for the root annotations node. The stream must be seekable so its position can
        /// be restored.
        /// </summary>
        public static bool IsAnnotationDocument(System.IO.Stream stream)
        {
            long position = stream.Position;
            try
            {
                var doc = new System.Xml.XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.Load(stream);
                // The position is restored after the load, and also when it fails. Malformed XML is reported
                // as false, while any other exception propagates to the caller.
                stream.Position = position;
                var annotationsNode = doc.SelectSingleNode("/" + typeof(NotateXpressAnnotations).Name);
                if (annotationsNode != null) return true;
            }
            catch (System.Xml.XmlException)
            {
                stream.Position = position;
            }
            return false;
        }
    }
}
