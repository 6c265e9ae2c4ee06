using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Formats;
using A;
using ADF = ImageGear.Web.Services.TraceEx;

namespace ImageGear.Web
{
    /// <summary>
    /// AnnotationMark class stores the annotation mark properties that are received in the web 
    /// service response.
    /// It provides methods to access mark properties and to convert it to and from an Mark Object.
    /// </summary>
    [KnownType(typeof(AnnotationMark))]
    [DataContract]
    public class AnnotationMark
    {
        #region private members

        private MarkType _type;
        private string _id;
        private bool _visible;
        private string _lineColor;
        private PenStyle _lineStyle;
        private Double _lineWidth;
        private Double _opacity;
        private RectangleF _rect;
        /// <summary>
        /// Holds the mark's numeric id after parsing from JSON, and can hold other values through
        /// MarkObject. It starts as the boxed int 0.
        /// </summary>
        private object markObject = 0;
        /// <summary>The user data of the toolkit mark a mark was made from.</summary>
        internal object UserData;

        #endregion private members

        #region lifetime

        internal AnnotationMark()
        {
            _type = MarkType.Select;
            _id = null;
            _visible = true;

            // Opacity defaults to 255. The setters do not check its range.
            _opacity = 255;
            _lineColor = ImGearConstants.DEFAULT_MARK_COLOR;
            _lineWidth = 1;
            _lineStyle = PenStyle.Solid;
            _rect = new RectangleF(ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO,
                ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO);
        }

        internal AnnotationMark(MarkType type)
        {
            _type = type;
            _id = null;
            _visible = true;

            _opacity = 255;
            _lineColor = ImGearConstants.DEFAULT_MARK_COLOR;
            _lineWidth = 1;
            _lineStyle = PenStyle.Solid;
            _rect = new RectangleF(ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO,
                ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO);
        }

        #endregion

        #region properties

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "mi")]
        public string Mi
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        internal object MarkObject
        {
            get
            {
                return markObject;
            }
            set
            {
                markObject = value;
            }
        }

        [DataMember(Name = "t")]
        public MarkType T
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        [DataMember(Name = "v")]
        public bool V
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        [DataMember(Name = "lc")]
        public string Lc
        {
            get
            {
                return _lineColor;
            }

            set
            {
                _lineColor = value;
            }
        }

        [DataMember(Name = "ls")]
        public PenStyle Ls
        {
            get
            {
                return _lineStyle;
            }

            set
            {
                _lineStyle = value;
            }
        }

        [DataMember(Name = "lw")]
        public Double Lw
        {
            get
            {
                return _lineWidth;
            }

            set
            {
                _lineWidth = value;
            }
        }

        [DataMember(Name = "o")]
        public Double O
        {
            get
            {
                return _opacity;
            }

            set
            {
                _opacity = value;
            }
        }

        [DataMember(Name = "r")]
        public RectangleF R
        {
            get
            {
                return _rect;
            }

            set
            {
                _rect = value;
            }
        }

        /// <summary>
        /// Gets the XML element type.
        /// </summary>
        public ItemChoiceType XmlElementType
        {
            get
            {
                // Mark types without their own XML element fall back to the generic CUSTOM
                // element, as Select does for a default-constructed mark.
                var type = ItemChoiceType.CUSTOM;

                switch (this.T)
                {
                    case MarkType.Ellipse:
                        {
                            type = ItemChoiceType.ELLIPSE;
                            break;
                        }
                    case MarkType.Line:
                        {
                            type = ItemChoiceType.LINE;
                            break;
                        }
                    case MarkType.Polygon:
                        {
                            type = ItemChoiceType.POLYGON;
                            break;
                        }
                    case MarkType.Polyline:
                        {
                            type = ItemChoiceType.POLYLINE;
                            break;
                        }
                    case MarkType.Rectangle:
                        {
                            type = ItemChoiceType.RECTANGLE;
                            break;
                        }
                    case MarkType.Text:
                        {
                            type = ItemChoiceType.TEXT;
                            break;
                        }
                }
                return type;
            }
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Returns list of Annotation Marks from an Annotation Page. 
        /// </summary>
        /// <param name="artDocument">Annotation Document, which is deserialized from the web service response.</param>
        /// <param name="pageNumber">Page number is zero-based.</param>
        /// <returns>List of Annotation Marks.</returns>
        internal static List<AnnotationMark> LoadListOfMarks(ImGearARTDocumentXML artDocument, int pageNumber)
        {
            List<AnnotationMark> list = new List<AnnotationMark>();

            try
            {
                // Only a page index inside the document's page array is read. A page number that
                // is too high gives an empty list. A negative one fails on the array access and is
                // logged and rethrown by the catch.
                if (artDocument != null && artDocument.ARTPage.Length > pageNumber)
                {
                    if (DDF.J())
                    {
                        ImGearARTPageXML annotationPage = artDocument.ARTPage[pageNumber];

                        foreach (ImGearARTGroupXML artGroup in annotationPage.ARTGroup)
                        {
                            if (artGroup.Objects != null)
                            {
                                foreach (object itemObject in artGroup.Objects)
                                {
                                    if (itemObject != null)
                                    {
                                        // Each item is cast to the XML mark type, so a foreign
                                        // object in Objects throws here. Item types that LoadMark
                                        // does not know return null and are skipped.
                                        AnnotationMark mark = AnnotationMark.LoadMark((ImGearARTMarkObjectXML)itemObject);
                                        if (mark != null)
                                        {
                                            list.Add(mark);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception e)
            {
                string error = string.Format(CultureInfo.InvariantCulture, ImGearResourceConstants.WSXML421EXCEPTION, e.Message);
                ADF log = ADF.ADFobject();
                log.WriteToServiceExceptionLog(100, error);
                // Using "throw e" resets the stack trace to this method, so the log written above
                // is where the original location is recorded.
                throw e;
            }

            return list;
        }

        /// <summary>
        /// Returns list of Annotation Marks from the Annotation Page. 
        /// </summary>
        /// <param name="annotationStream">Stream created from Annotation Document.</param>
        /// <param name="pageNumber">Page number is zero-based.</param>
        /// <returns>List of Annotation Marks.</returns>
        internal static List<AnnotationMark> LoadListOfMarks(Stream annotationStream, int pageNumber)
        {
            List<AnnotationMark> list = new List<AnnotationMark>();

            try
            {
                if (annotationStream != null && DDF.J())
                {
                    // A stream of zero or one byte is treated as having no annotations, and an
                    // empty list is returned without loading.
                    if (annotationStream.Length <= 1)
                    {
                        return list;
                    }
#if IMGEAR_WEB_POOL
                    // The component pool master (KCF) is not in the build.
                    KCF.Z();
#endif
                    ImGearARTPage artPage = ImGearART.LoadPage(annotationStream, pageNumber);
                    if (artPage != null)
                    {
                        foreach (ImGearARTMark mark in artPage)
                        {
                            ImGearARTMarkType type = mark.Type;
                            switch (type)
                            {
                                case ImGearARTMarkType.Ellipse:
                                    {
                                        ImGearARTEllipse ellipseMark = mark as ImGearARTEllipse;
                                        list.Add(new EllipseMark(ellipseMark));
                                        break;
                                    }
                                case ImGearARTMarkType.Polygon:
                                    {
                                        ImGearARTPolygon polygonMark = mark as ImGearARTPolygon;
                                        list.Add(new PolygonMark(polygonMark));
                                        break;
                                    }
                                case ImGearARTMarkType.Polyline:
                                    {
                                        ImGearARTPolyline lineMark = mark as ImGearARTPolyline;
                                        list.Add(new PolyLineMark(lineMark));
                                        break;
                                    }
                                case ImGearARTMarkType.Line:
                                    {
                                        ImGearARTLine lineMark = mark as ImGearARTLine;
                                        list.Add(new LineMark(lineMark));
                                        break;
                                    }
                                case ImGearARTMarkType.Rectangle:
                                    {
                                        ImGearARTRectangle rectangleMark = mark as ImGearARTRectangle;
                                        list.Add(new RectangleMark(rectangleMark));
                                        break;
                                    }
                                case ImGearARTMarkType.Text:
                                    {
                                        ImGearARTText textMark = mark as ImGearARTText;
                                        list.Add(new TextMark(textMark));
                                        break;
                                    }
                                // Unsupported mark types are logged and skipped, so the list can
                                // be shorter than the page's mark count.
                                default:
                                    {
                                        ADF log = ADF.ADFobject();
                                        log.WriteToServiceExceptionLog(100, string.Format(CultureInfo.InvariantCulture,
                                            ImGearResourceConstants.WSXML402EXCEPTION, mark.Type.ToString()));
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // The ImGearException raised here is caught by the handler below, logged
                        // with its own message and rethrown.
                        ImGearException.ThrowError(ImGearErrorCodes.ARTNoArtifacts, ImGearResourceConstants.EX_DOC_NO_ART_MARKS);
                    }
                }
            }
            catch (ImGearException ex)
            {
                string error = string.Format(CultureInfo.InvariantCulture, ImGearResourceConstants.WSXML432EXCEPTION, ex.Message);
                ADF log = ADF.ADFobject();
                log.WriteToServiceExceptionLog(100, error);
                throw ex;
            }
            catch (Exception e)
            {
                string error = string.Format(CultureInfo.InvariantCulture, ImGearResourceConstants.WSXML421EXCEPTION, e.Message);
                ADF log = ADF.ADFobject();
                log.WriteToServiceExceptionLog(100, error);
                throw e;
            }

            return list;
        }

        /// <summary>
        /// Gets the Mark count from the Annotation Document stream and page number.
        /// </summary>
        /// <param name="annotationStream">Stream of Annotation Document.</param>
        /// <param name="pageNumber">Page number is zero-based.</param>
        /// <param name="graphModel">Graphic Model.</param>
        /// <returns>Count of the mark.</returns>
        internal static int GetMarkCount(Stream annotationStream, int pageNumber, string graphModel)
        {
            // Counts the page's supported marks in the same order LoadListOfMarks reads them.
            // Rectangles are matched but not counted, so this count can differ from the length of
            // the loaded list. graphModel is not used.
            int count = 0;

            try
            {
                if (annotationStream != null && DDF.J())
                {
                    if (annotationStream.Length <= 1)
                    {
                        return count;
                    }
                    ImGearARTPage artPage = ImGearART.LoadPage(annotationStream, pageNumber);
                    if (artPage != null)
                    {
                        foreach (ImGearARTMark mark in artPage)
                        {
                            switch (mark.Type)
                            {
                                case ImGearARTMarkType.Ellipse:
                                    {
                                        ++count;
                                        break;
                                    }
                                case ImGearARTMarkType.Polygon:
                                    {
                                        ++count;
                                        break;
                                    }
                                case ImGearARTMarkType.Polyline:
                                    {
                                        ++count;
                                        break;
                                    }
                                case ImGearARTMarkType.Line:
                                    {
                                        ++count;
                                        break;
                                    }
                                case ImGearARTMarkType.Text:
                                    {
                                        ++count;
                                        break;
                                    }
                                case ImGearARTMarkType.Rectangle:
                                    {
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string error = string.Format(CultureInfo.InvariantCulture, ImGearResourceConstants.WSXML455EXCEPTION, e.Message);
                ADF log = ADF.ADFobject();
                log.WriteToServiceExceptionLog(100, error);
                throw e;
            }

            return count;
        }

        /// <summary>
        /// Loads and returns AnnotationMark of specific type, which is associated with Annotation Mark represents from XML.
        /// </summary>
        internal static AnnotationMark LoadMark(ImGearARTMarkObjectXML xmlObject)
        {
            // Returns null for any element type outside the six handled here, including a plain
            // ARTMark.
            AnnotationMark mark = null;
            switch (xmlObject.ItemElementName)
            {
                case ImageGear.ART.XML.ItemChoiceType.ELLIPSE:
                    {
                        mark = new EllipseMark(xmlObject);
                        break;
                    }
                case ImageGear.ART.XML.ItemChoiceType.LINE:
                    {
                        mark = new LineMark(xmlObject);
                        break;
                    }
                case ImageGear.ART.XML.ItemChoiceType.POLYGON:
                    {
                        mark = new PolygonMark(xmlObject);
                        break;
                    }
                case ImageGear.ART.XML.ItemChoiceType.POLYLINE:
                    {
                        mark = new PolyLineMark(xmlObject);
                        break;
                    }
                case ImageGear.ART.XML.ItemChoiceType.RECTANGLE:
                    {
                        mark = new RectangleMark(xmlObject);
                        break;
                    }
                case ImageGear.ART.XML.ItemChoiceType.TEXT:
                    {
                        mark = new TextMark(xmlObject);
                        break;
                    }
            }
            return mark;
        }


        /// <summary>
        /// Returns list of Annotation Marks from the Annotation Page. 
        /// </summary>
        /// <param name="responseString">Annotation Document JSON, which is converted to sorted list.
        /// </param>
        /// <returns>List of Annotation Marks.</returns>
        internal static List<AnnotationMark> LoadListOfMarksFromResponseString(string responseString)
        {
            // Returns null, not an empty list, when the response holds no marks. Callers must
            // check for null.
            List<AnnotationMark> list = null;

            ADF log = ADF.ADFobject();
            string message;
            if (log.IsLoggingEnabled(SourceLevels.Information))
            {
                message = ImGearResourceConstants.WEB_SERVICE_JSON_STRING + responseString;
                log.WriteToServiceInfoLog(message);
            }

            List<string> annotationMarkString = GetListOfMarksAsString(responseString);

            if (annotationMarkString == null)
            {
                return list;
            }
            if (annotationMarkString.Count == ImGearConstants.NUMBER_ZERO)
            {
                return list;
            }


            list = new List<AnnotationMark>();
            int startindex;
            foreach (string s in annotationMarkString)
            {
                startindex = 0;
                // Each mark string is parsed from its start with a fresh index. An entry can be
                // null when LoadMarkFromResponseString fails.
                list.Add(LoadMarkFromResponseString(GetSortedList(s, ref startindex)));
            }

            return list;
        }

        /// <summary>
        /// Returns Candidate groups list of Annotation Marks string from the Annotation Page.
        /// </summary>
        /// <param name="responseString"> annotation document JSON response</param>
        /// <returns> candidate groups list of Annotation Marks</returns>
        internal static List<string> GetListOfMarksAsString(string responseString)
        {
            List<string> list = new List<string>();
            // The marks are expected as the array value of the complete-mark-object key in the
            // response. Only the first match counts.
            string completeMarkObject = ImGearConstants.DOUBLE_QUOTES + ImGearConstants.COMPLETE_MARK_OBJECT + ImGearConstants.DOUBLE_QUOTES;
            int startindex = ImGearConstants.NUMBER_ZERO;

            if (String.IsNullOrEmpty(responseString))
            {
                return list;
            }
            startindex = responseString.IndexOf(completeMarkObject, StringComparison.Ordinal);

            // A result of 0 is also treated as not found. The key is wrapped in quotes, so it
            // cannot be the whole response, and valid content always has something before it.
            if (startindex <= ImGearConstants.NUMBER_ZERO)
            {
                return list;
            }

            // Parsing begins just after the key's closing quote. GetPropertyValueList then skips
            // ahead to the '[' that opens the array.
            startindex += completeMarkObject.Length;

            list = GetPropertyValueList(responseString, ref startindex, true);

            return list;
        }

        /// <summary>
        /// Returns Annotation Mark Object from the sorted list that are having all the required properties
        /// </summary>
        /// <param name="map"> Sorted list, which can be created from the GetSortedList method.
        /// </param>
        /// <returns> Annotation Mark properties</returns>
        private static AnnotationMark LoadMarkFromResponseString(SortedList map)
        {
            AnnotationMark markproperty = null;

            try
            {
                // A map with no type key, or an unknown type number, gives a default EllipseMark
                // instead of null. A type that is not a number parses to 0 through TryParse and
                // then follows the same switch.
                ArrayList typeValue = (ArrayList)map[ImGearConstants.RESPONSE_TYPE_KEY];

                if (typeValue == null)
                {
                    return new EllipseMark();
                }
                string Value = (string)typeValue[0];
                int type;
                Int32.TryParse(Value, out type);

                switch ((MarkType)type)
                {
                    case MarkType.Ellipse:
                        {
                            markproperty = new EllipseMark(map);
                            break;
                        }
                    case MarkType.Line:
                        {
                            markproperty = new LineMark(map);
                            break;
                        }
                    case MarkType.Polygon:
                        {
                            markproperty = new PolygonMark(map);
                            break;
                        }
                    case MarkType.Polyline:
                        {
                            markproperty = new PolyLineMark(map);
                            break;
                        }
                    case MarkType.Rectangle:
                        {
                            markproperty = new RectangleMark(map);
                            break;
                        }
                    case MarkType.Text:
                        {
                            markproperty = new TextMark(map);
                            break;
                        }
                    default:
                        return new EllipseMark();
                }

            }
            catch (Exception e)
            {
                string error = string.Format(CultureInfo.InvariantCulture, ImGearResourceConstants.WEB_SERVICE_MARK_OBJECT_EXCEPTION, e.Message);
                ADF log = ADF.ADFobject();
                log.WriteToServiceExceptionLog(100, error);
            }
            return markproperty;
        }

        #endregion Public Methods

        #region internal methods


        /// <summary>
        /// Sets rectangle property of the Annotation Mark. 
        /// </summary>
        /// <param name="X">Location X of the rectangle.</param>
        /// <param name="Y">Location Y of the rectangle</param> 
        /// <param name="Width">Width of the rectangle.</param> 
        /// <param name="Height">Height of the rectangle.</param> 
        internal void SetRectangle(int X, int Y, int Width, int Height)
        {
            // The int arguments are stored as floats in the RectangleF. _rect is a field, so
            // setting its members changes the stored rectangle in place.
            _rect.X = X;
            _rect.Y = Y;
            _rect.Width = Width;
            _rect.Height = Height;
        }

        /// <summary>
        /// Gets the ImGearARTMarkObjectXML object of this Annotation Mark. 
        /// </summary>
        /// <returns>ImGearARTMarkObjectXML object.</returns>
        internal virtual ImGearARTMarkObjectXML GetMarkObjectXmlObject()
        {
            ImGearARTMarkObjectXML xmlObject = new ImGearARTMarkObjectXML();

            // Every mark is written with coordinates type 1. An id that is missing or not a number
            // leaves xmlObject.ID at its default.
            xmlObject.CoordinatesType = 1;
            if (!String.IsNullOrEmpty(_id))
            {
                Int32.TryParse(_id, out xmlObject.ID);
            }
            // The generic element name is set here, and subclasses that override this method are
            // expected to replace it.
            xmlObject.ItemElementName = (ItemChoiceType.CUSTOM);

            return xmlObject;
        }

        /// <summary>
        /// Gets the ImGearARTMark object of this Annotation Mark. 
        /// </summary>
        /// <returns>ImGearARTMark object.</returns>
        internal virtual ImGearARTMark GetMarkObject()
        {
            // The base class has no ImageGear mark of its own, so it returns null, and the mark
            // types override this method.
            return null;
        }

        /// <summary>
        /// helper function to set its properties.
        /// </summary>
        /// <param name="map">parameter name map that belongs to the mark object.</param>
        internal void CommonMarkProperties(SortedList map)
        {
            // Every common property is reset to its default first, so a key missing from map
            // leaves the same value the constructors give.
            _id = null;
            _visible = true;

            _opacity = 255;
            _lineColor = ImGearConstants.DEFAULT_MARK_COLOR;
            _lineWidth = 1;
            _lineStyle = PenStyle.Solid;
            _rect = new RectangleF(ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO,
                ImGearConstants.NUMBER_ZERO, ImGearConstants.NUMBER_ZERO);

            ArrayList value;
            if (map.ContainsKey(ImGearConstants.RESPONSE_ID_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_ID_KEY];
                // MarkObject is set to the parsed number. If the id is not a number it becomes 0,
                // while Mi keeps the raw string.
                _id = (string)value[0];
                int id = ImGearConstants.NUMBER_ZERO;
                bool bret = Int32.TryParse(_id, out id);
                MarkObject = id;
            }

            if (map.ContainsKey(ImGearConstants.RESPONSE_VISIBLE_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_VISIBLE_KEY];
                string visibility = (string)value[0];
                visibility = visibility.ToLower(CultureInfo.InvariantCulture).Trim();
                // Any value other than the true constant, after lowercasing and trimming, hides
                // the mark.
                if (visibility == ImGearConstants.RESPONSE_TRUE)
                    _visible = true;
                else
                    _visible = false;
            }

            if (map.ContainsKey(ImGearConstants.RESPONSE_OPACITY_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_OPACITY_KEY];
                _opacity = ImGearService.StringToFloat((string)value[0]);
            }

            if (map.ContainsKey(ImGearConstants.RESPONSE_LINECOLOR_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_LINECOLOR_KEY];
                _lineColor = (string)value[0];
            }

            if (map.ContainsKey(ImGearConstants.RESPONSE_LINE_WIDTH_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_LINE_WIDTH_KEY];
                _lineWidth = ImGearService.StringToFloat((string)value[0]);
            }

            if (map.ContainsKey(ImGearConstants.RESPONSE_STYLE_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_STYLE_KEY];
                int style;
                // A style that is not a number becomes 0 through TryParse. The cast does not check
                // that the number is a defined PenStyle value.
                Int32.TryParse((string)value[0], out style);

                _lineStyle = (PenStyle)style;
            }

            // The bounding box is a nested object whose x, y, w and h keys are each read from
            // their first value. The second argument to ConvertString gives position 0 and size 1,
            // so a degenerate box has a width and height of 1, not 0.
            if (map.ContainsKey(ImGearConstants.RESPONSE_BOUNDINGBOX_KEY))
            {
                value = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_BOUNDINGBOX_KEY];
                SortedList map3 = (System.Collections.SortedList)value[0];
                ArrayList arr1 = (System.Collections.ArrayList)map3[ImGearConstants.RESPONSE_X_KEY];
                ArrayList arr2 = (System.Collections.ArrayList)map3[ImGearConstants.RESPONSE_Y_KEY];
                ArrayList arr3 = (System.Collections.ArrayList)map3[ImGearConstants.RESPONSE_W_KEY];
                ArrayList arr4 = (System.Collections.ArrayList)map3[ImGearConstants.RESPONSE_H_KEY];
                _rect = new RectangleF(ImGearService.StringToFloat((string)arr1[0],
                    ImGearConstants.NUMBER_ZERO), ImGearService.StringToFloat(
                    (string)arr2[0], ImGearConstants.NUMBER_ZERO), ImGearService.StringToFloat((string)arr3[0],
                    1), ImGearService.StringToFloat((string)arr4[0],
                    1));

            }
        }

        /// <summary>
        /// helper function to set its point values.
        /// </summary>
        /// <param name="map">parameter name map that belongs to the mark object.</param>
        /// <param name="points">an array of PointF objects that represents points in the mark.</param>
        internal void MarkPointsProperties(SortedList map, out PointF[] points)
        {
            // When there is no points key, points is set to an empty array rather than null.
            PointF[] tempPoints = new PointF[ImGearConstants.NUMBER_ZERO];

            if (map.ContainsKey(ImGearConstants.RESPONSE_POINTS_KEY))
            {
                ArrayList vector = (System.Collections.ArrayList)map[ImGearConstants.RESPONSE_POINTS_KEY];
                tempPoints = new PointF[vector.Count];

                for (int i = 0; i < vector.Count; i++)
                {
                    SortedList map2 = (System.Collections.SortedList)vector[i];
                    ArrayList arrX = (System.Collections.ArrayList)map2[ImGearConstants.RESPONSE_X_KEY];
                    ArrayList arrY = (System.Collections.ArrayList)map2[ImGearConstants.RESPONSE_Y_KEY];
                    tempPoints[i] = new PointF(ImGearService.StringToFloat((string)arrX[0]), ImGearService.StringToFloat((string)arrY[0]));
                }
            }
            points = tempPoints;
        }

        /// <summary>
        /// Gets the Json Strings of the mark object with all the mark properties.
        /// </summary>
        /// <param name="jsonMark">Json Strings representation of the mark object.</param>
        internal virtual void GetMarkJsonStrings(ref StringBuilder jsonMark)
        {
            // The properties are appended in a fixed order through format-string constants, all
            // with invariant culture, so decimals always use '.'. The caller supplies any
            // surrounding braces. A missing id writes the null-id fragment, so the id key is
            // always present.
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.WEB_SERVICE_MARK_TYPE_JSON_STRING, ((int)T).ToString(CultureInfo.InvariantCulture));
            if (!String.IsNullOrEmpty(_id))
            {
                jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.WEB_SERVICE_MARK_ID_JSON_STRING, _id.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.ID_NULL_JSON,
                    new object[] { });
            }

            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.VISIBLE_MARKOBJECT_JSON_STRING, _visible.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
            // The line color is lowercased. The color must not be null, because ToLower would
            // throw.
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.AUDITCOLOR_MARKOBJECT_JSON_STRING, _lineColor.ToLower(CultureInfo.InvariantCulture));
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.STYLE_MARKOBJECT_JSON_STRING, ((int)_lineStyle).ToString(CultureInfo.InvariantCulture));
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.LINEWIDTH_MARKOBJECT_JSON_STRING, _lineWidth.ToString(CultureInfo.InvariantCulture));
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.OPACITY_MARKOBJECT_JSON_STRING, _opacity.ToString(CultureInfo.InvariantCulture));
            jsonMark.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.RECT_MARKOBJECT_JSON_STRING, _rect.X.ToString(CultureInfo.InvariantCulture), _rect.Y.ToString(CultureInfo.InvariantCulture), _rect.Width.ToString(CultureInfo.InvariantCulture), _rect.Height.ToString(CultureInfo.InvariantCulture));

        }

        /// <summary>
        /// helper function to build the string for the markpoints for json serializer.
        /// </summary>
        /// <param name="jsonPoints">string builder that is passed to build the string.</param>
        /// <param name="points">an array PointF structures that represents points in the mark.</param>
        internal void BuildJsonMarkPoints(ref StringBuilder jsonPoints, PointF[] points)
        {
            int count = points.Length;

            jsonPoints.Append(ImGearResourceConstants.POINTS_MARKOBJECT_JSON_STRING);
            jsonPoints.Append(ImGearResourceConstants.OPEN_SQUARE_BRACKET);

            // Points are separated by commas, with none after the last. An empty array gives an
            // empty JSON array.
            for (int i = 0; i < count; i++)
            {
                jsonPoints.AppendFormat(CultureInfo.InvariantCulture, ImGearResourceConstants.POINTS_DISPLAY_MARKOBJECT_JSON_STRING, points[i].X.ToString(CultureInfo.InvariantCulture), points[i].Y.ToString(CultureInfo.InvariantCulture));
                if (i < count - 1)
                    jsonPoints.Append(ImGearConstants.COMMA);
            }
            jsonPoints.Append(ImGearResourceConstants.CLOSE_SQUARE_BRACKET);
        }

        /// <summary>
        /// Returns Style XmlObject of the mark object with all the mark properties.
        /// </summary>
        /// <returns>ImGearARTXMLline XmlObject of the Annotation Mark.</returns>
        internal ImGearARTXMLline CommonStyleXmlObject()
        {
            ImGearARTXMLline styleXmlObject = new ImGearARTXMLline();

            styleXmlObject.Color = new ImGearARTXMLrgb();
            // The color string must be in HTML form. The first three bytes are taken as red, green
            // and blue.
            byte[] rgbColors = ArtMarkConverter.GetRGBFromHTML(_lineColor);
            styleXmlObject.Color.Red = (rgbColors[0]);
            styleXmlObject.Color.Green = rgbColors[1];
            styleXmlObject.Color.Blue = rgbColors[2];
            styleXmlObject.Style = ((int)_lineStyle);
            // The line width is rounded to an int by Convert.ToInt32, which rounds halves to even,
            // so 2.5 becomes 2 and 3.5 becomes 4.
            styleXmlObject.Width = Convert.ToInt32(_lineWidth);

            return styleXmlObject;
        }

        /// <summary>
        /// Returns rectangle XmlObject of the mark object.
        /// </summary>
        /// <returns>ImGearARTXMLrect XmlObject of the Annotation Mark.</returns>
        internal ImGearARTXMLrect CommonMarKRectXmlObject()
        {
            ImGearARTXMLrect boundingRectXmlObject = new ImGearARTXMLrect();

            // Float coordinates are rounded the same way, so 10.5 becomes 10. Values outside the
            // int range throw OverflowException.
            boundingRectXmlObject.X = Convert.ToInt32(_rect.X);
            boundingRectXmlObject.Y = Convert.ToInt32(_rect.Y);
            boundingRectXmlObject.Width = Convert.ToInt32(_rect.Width);
            boundingRectXmlObject.Height = Convert.ToInt32(_rect.Height);

            return boundingRectXmlObject;
        }

        #endregion internal methods

        #region private methods

        /// <summary>
        /// Returns Sorted lists from the string that are containing  List, Dictionary and key-value pair elements.
        /// </summary>
        /// <param name="content"> Annotation Document JSON, which is converted to string</param>
        /// <param name="startIndex"> starting index of the string to be parsed</param>
        /// <returns> sorted list containing the Annotation Mark properties.</returns>
        private static SortedList GetSortedList(string content, ref int startIndex)
        {
            // A small JSON scanner that turns one object into a SortedList. Every key maps to an
            // ArrayList of values, so repeated keys and array elements pile up under one key.
            // Nested objects become nested SortedLists, and scalars stay as strings. For example,
            // {"r":{"x":"1"}} gives map["r"][0]["x"][0] == "1".
            string key = string.Empty;
            object value = string.Empty;
            SortedList sortedList = new SortedList();

            bool isValue = false;
            bool stringBounds = false;
            int len = content.Length;

            while (startIndex < len)
            {
                char c = content[startIndex];

                // In key mode, the text between a pair of quotes is collected as the key with
                // blanks dropped. The second quote switches to value mode. Colons, spaces and tabs
                // before a bare value are skipped, so "lw": 2 stores "2".
                if (isValue)
                {
                    if (c == ImGearConstants.DBL_QUOTE)
                    {
                        // A quoted value is read by ArtMarkConverter.ParseJsonString, which moves startIndex
                        // along. The value is stored as that method returns it.
                        AddToSortedList(sortedList, key, ArtMarkConverter.ParseJsonString(content, ref startIndex));
                        isValue = false;
                        key = string.Empty;
                        value = string.Empty;
                    }
                    else if (c == ImGearConstants.COMMA ||
                        c == ImGearConstants.CLOSE_BRACKET ||
                        c == ImGearConstants.CLOSE_BRACE)
                    {
                        AddToSortedList(sortedList, key, value);
                        isValue = false;
                        key = string.Empty;
                        value = string.Empty;
                    }
                    else if (c == ImGearConstants.OPEN_BRACKET)
                    {
                        // Each element of an array value is parsed on its own as an object and
                        // added under the same key. An array of N objects therefore gives an
                        // ArrayList of N SortedLists, which MarkPointsProperties reads as N
                        // points.
                        List<string> collection = GetPropertyValueList(content, ref startIndex, true);
                        foreach (string val in collection)
                        {
                            int index = 0;
                            AddToSortedList(sortedList, key, GetSortedList(val, ref index));
                        }
                        isValue = false;
                        key = string.Empty;
                        value = string.Empty;
                    }
                    else if (c == ImGearConstants.OPEN_BRACE)
                    {
                        string propValue = GetPropertyValue(content, ref startIndex, true);
                        // GetPropertyValue leaves startIndex on the closing brace. This step and
                        // the loop's own increment move past it, so the brace never reaches the
                        // closing branch of the scanner and never adds a second, empty entry under
                        // the same key.
                        startIndex++;
                        int index = 0;
                        AddToSortedList(sortedList, key, GetSortedList(propValue, ref index));
                        isValue = false;
                        key = string.Empty;
                        value = string.Empty;
                    }
                    else if (!(c == ImGearConstants.COLON ||
                        c == ImGearConstants.SPACE ||
                        c == ImGearConstants.TAB))
                    {
                        value = (string)value + c;
                    }
                }
                else if (c == ImGearConstants.DBL_QUOTE)
                {
                    if (stringBounds)
                    {
                        isValue = true;
                        stringBounds = false;
                    }
                    else
                    {
                        stringBounds = true;
                    }
                }
                else if (stringBounds &&
                    !(c == ImGearConstants.SPACE ||
                    c == ImGearConstants.TAB))
                {
                    key += (char)c;
                }

                startIndex++;
            }

            // A bare value that runs to the end of the content, with no comma or closing brace
            // after it, would otherwise be lost. It is stored here.
            if (isValue)
            {
                AddToSortedList(sortedList, key, value);
            }


            return sortedList;
        }

        /// <summary>
        /// Adds the key-value pair to the SortedList
        /// </summary>
        /// <param name="map"> List of Annotation Mark properties </param>
        /// <param name="key"> key to be inserted</param>
        /// <param name="value"> value to be inserted</param>
        private static void AddToSortedList(SortedList map, string key, object value)
        {
            // The first value for a key creates its ArrayList. Later values for the same key
            // append to it in the order they are met, so callers read value[0] for a single-valued
            // property.
            object currentVal = map[key];
            ArrayList list;

            if (currentVal == null)
            {
                list = new ArrayList();
                map[key] = list;
            }
            else
            {
                list = (ArrayList)currentVal;
            }

            list.Add(value);
        }

        /// <summary>
        /// Gets the value of the JSON property as a string. 
        /// </summary>
        /// <param name="content">The string from which the value is retrieved.</param>
        /// <param name="index">The index at which parsing starts; on return, the index at which parsing stopped.</param>
        /// <param name="stopAtMatch">The value that stipulates that the first matched value of the field has been found.</param>
        /// <returns>The value of the specified JSON field.</returns>
        private static string GetPropertyValue(string content, ref int index, bool stopAtMatch)
        {
            StringBuilder sb = null;
            int deep = 0;
            int i = 0;

            i = index;

            if (String.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            int n = content.Length;

            if (n <= i)
            {
                return string.Empty;
            }

            while (i < n && (content[i] == ImGearConstants.SPACE || content[i] == ImGearConstants.TAB))
                i++;

            if (content[i] == ImGearConstants.COLON || content[i] == ImGearConstants.COMMA)
            {
                i++;
            }

            sb = new StringBuilder();

            // Scans from the first '{' to the brace that closes it, tracking nesting depth in
            // deep. Quoted text is copied whole by GetJSONPropInfo, so braces inside strings do
            // not change the depth. When stopAtMatch is true the outermost braces are left out, so
            // "{a:{b:1}}" yields "a:{b:1}".
            for (; i < n; i++)
            {
                // A quote that follows a backslash is escaped and does not start a string. At
                // index 0 the character is compared with itself, which cannot be a backslash
                // because it is a quote.
                if (content[i] == ImGearConstants.DBL_QUOTE
                    && (content[i > 0 ? i - 1 : i] != ImGearConstants.BACK_SLASH))
                {
                    sb.Append(GetJSONPropInfo(content, ref i, false));
                    continue;
                }
                if (content[i] == ImGearConstants.OPEN_BRACE)
                {
                    deep++;
                    if (!stopAtMatch)
                    {
                        sb.Append(content[i]);
                    }
                    continue;
                }
                if (content[i] == ImGearConstants.CLOSE_BRACE)
                {
                    deep--;
                    if (deep == 0)
                    {
                        if (!stopAtMatch)
                        {
                            sb.Append(content[i]);
                        }
                        break;
                    }
                }
                if (deep >= ImGearConstants.NUMBER_ONE)
                {
                    sb.Append(content[i]);
                }
            }
            // On return, index points at the closing brace rather than past it. That is why
            // GetSortedList advances startIndex once more after calling this method.
            index = i;
            return sb.ToString();
        }

        /// <summary>
        /// Gets the value of the JSON property as a string. 
        /// </summary>
        /// <param name="content">The string from which the value is retrieved.</param>
        /// <param name="index">The index at which parsing starts; on return, the index at which parsing stopped.</param>
        /// <param name="StopAtMatch">The value that stipulates that the first matched value of the field has been found.</param>
        /// <returns>The value of the specified JSON field.</returns>
        private static string GetJSONPropInfo(string content, ref int index, bool StopAtMatch)
        {
            // Copies one quoted string starting at index, and leaves index on its closing quote.
            // With StopAtMatch false, both quotes are kept, so the result can be parsed again
            // later. With it true, only the inner text is kept. A string with no closing quote
            // runs to the end of the content.
            StringBuilder sb = new StringBuilder();
            bool quotStarted = false;
            int deep = 0, i = 0;

            i = index;

            if (String.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            int n = content.Length;

            if (n <= i)
            {
                return string.Empty;
            }

            sb = new StringBuilder();

            for (; i < n; i++)
            {
                if (content[i] == ImGearConstants.DBL_QUOTE && (content[i > 0 ? i - 1 : i] != ImGearConstants.BACK_SLASH))
                {
                    if (quotStarted)
                    {
                        if (StopAtMatch)
                            break;
                        sb.Append(content[i]);
                        break;
                    }

                    quotStarted = true;
                    if (StopAtMatch)
                        continue;
                }
                if (quotStarted)
                {
                    sb.Append(content[i]);
                }
            }
            index = i;
            // Surrounding whitespace is trimmed. When the quotes are kept, only whitespace outside
            // them can be removed.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Gets the list of values for the particular fields. 
        /// </summary>
        /// <param name="content">The string from which the value is retrieved.</param>
        /// <param name="index">The index at which parsing starts; on return, the index at which parsing stopped.</param>
        /// <param name="StopAtMatch">The value that stipulates that the first matched value of the field has been found.</param>
        /// <returns>The values of the specified JSON field in a list of strings.</returns>
        private static List<string> GetPropertyValueList(string content, ref int index, bool StopAtMatch)
        {
            // Splits the first JSON array found at or after index into its top-level elements,
            // cutting at commas outside strings and braces; a nested array's pieces are added in
            // its place. Empty pieces are dropped. With StopAtMatch true the brackets are left
            // out. An empty or too-short content gives an empty list.
            StringBuilder objectBuilder = new StringBuilder();
            List<string> collection = new List<string>();

            bool foundArray = false;
            int i = 0;

            i = index;

            if (String.IsNullOrEmpty(content))
            {
                return collection;
            }

            int n = content.Length;
            if (n <= i)
            {
                return collection;
            }

            objectBuilder = new StringBuilder();
            for (; i < n; i++)
            {
                char c = content[i];

                if (foundArray)
                {
                    if (c == ImGearConstants.DBL_QUOTE)
                    {
                        objectBuilder.Append(GetJSONPropInfo(content, ref i, false));
                    }
                    else if (c == ImGearConstants.OPEN_BRACE)
                    {
                        // A whole object, including nested braces, is appended as one element with
                        // its braces kept, so GetSortedList can parse it later. GetPropertyValue
                        // leaves i on the closing brace, and the loop then steps past it.
                        objectBuilder.Append(GetPropertyValue(content, ref i, false));
                    }
                    else if (c == ImGearConstants.OPEN_BRACKET)
                    {
                        List<string> tempList = GetPropertyValueList(content, ref i, false);
                        // The nested call leaves i after the inner array; step back so the loop
                        // increment lands on the next character.
                        i--;

                        if (tempList.Count > ImGearConstants.NUMBER_ZERO)
                        {
                            collection.AddRange(tempList);
                        }
                    }
                    else if (c == ImGearConstants.COMMA)
                    {
                        if (!String.IsNullOrEmpty(objectBuilder.ToString()))
                        {
                            collection.Add(objectBuilder.ToString());
                        }
                        objectBuilder = new StringBuilder();
                    }
                    else
                    {
                        // The first closing bracket outside a string or object ends the array.
                        // Whatever piece is pending is added, and i is moved past the bracket so
                        // that index points after the array.
                        if (c == ImGearConstants.CLOSE_BRACKET)
                        {
                            if (!StopAtMatch)
                                objectBuilder.Append(c);

                            if (!String.IsNullOrEmpty(objectBuilder.ToString()))
                            {
                                collection.Add(objectBuilder.ToString());
                            }
                            ++i;
                            break;
                        }

                        objectBuilder.Append(c);
                    }
                }
                //Checking the first [ for Mark type
                if (c == ImGearConstants.OPEN_BRACKET)
                {
                    foundArray = true;
                    if (!StopAtMatch)
                        objectBuilder.Append(c);
                    continue;
                }

            }
            index = i;
            return collection;
        }
        #endregion private methods

    }
}
