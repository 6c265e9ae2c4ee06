/*
 * Declares the data contracts that carry annotation marks and image metadata through the
 * ImageGear.Web service layer. Each mark container holds an AnnotationMark field or list. Its
 * KnownType attributes name the concrete mark classes, so a DataContract serializer can write and
 * read a derived mark, such as an EllipseMark, where only the base type is declared.
 * ImageAttributes is filled either with fixed defaults or by parsing one string per field.
 * DocumentInformation holds similar values as plain public fields with no contract attributes.
 */
using System.Collections.Generic;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using ImageGear.Core;
using ImageGear.Formats;
using System.Runtime.Serialization;
using System.ServiceModel.Dispatcher;
using ImageGear.ART;
using ImageGear.ART.XML;

namespace ImageGear.Web
{
    /// <summary>
    /// Unlike the list containers below, this one also lists AnnotationMark itself among its known
    /// types.
    /// </summary>
    [DataContract(Namespace = "ImageGear.Web")]
    [KnownType(typeof(AnnotationMark))]
    [KnownType(typeof(EllipseMark))]
    [KnownType(typeof(LineMark))]
    [KnownType(typeof(PolygonMark))]
    [KnownType(typeof(PolyLineMark))]
    [KnownType(typeof(RectangleMark))]
    [KnownType(typeof(TextMark))]
    public class SingleAnnotationMark
    {
        [DataMember]
        public AnnotationMark m;
    }

    [DataContract(Namespace = "ImageGear.Web")]
    [KnownType(typeof(EllipseMark))]
    [KnownType(typeof(LineMark))]
    [KnownType(typeof(PolygonMark))]
    [KnownType(typeof(PolyLineMark))]
    [KnownType(typeof(RectangleMark))]
    [KnownType(typeof(TextMark))]
    public class AnnotationArtPage
    {
        [DataMember]
        public List<AnnotationMark> m;
    }

    [DataContract(Namespace = "ImageGear.Web")]
    [KnownType(typeof(EllipseMark))]
    [KnownType(typeof(LineMark))]
    [KnownType(typeof(PolygonMark))]
    [KnownType(typeof(PolyLineMark))]
    [KnownType(typeof(RectangleMark))]
    [KnownType(typeof(TextMark))]
    public class AnnotationArtPageAdded
    {
        [DataMember]
        public List<AnnotationMark> a;
    }

    [DataContract(Namespace = "ImageGear.Web")]
    [KnownType(typeof(EllipseMark))]
    [KnownType(typeof(LineMark))]
    [KnownType(typeof(PolygonMark))]
    [KnownType(typeof(PolyLineMark))]
    [KnownType(typeof(RectangleMark))]
    [KnownType(typeof(TextMark))]
    public class AnnotationArtEdits
    {
        /// <summary>
        /// The three lists are serialized independently, and any of them arrives as null when the
        /// sender leaves it out.
        /// </summary>
        [DataMember]
        public List<AnnotationMark> a;
        [DataMember]
        public List<AnnotationMark> m;
        [DataMember]
        public List<AnnotationMark> d;
    }


    [DataContract]
    public class ImageAttributes
    {
        [DataMember]
        public long imageWidth;
        [DataMember]
        public long imageHeight;
        [DataMember]
        public double imageXResolution;
        [DataMember]
        public double imageYResolution;
        [DataMember]
        public int imageBitDepth;
        [DataMember]
        public long fileImageCount;
        [DataMember]
        public string contentType;
        [DataMember]
        public bool isRaster;
        [DataMember]
        public long pageCount;

        public ImageAttributes()
        {
            imageWidth = 0;
            imageHeight = 0;
            imageXResolution = 0.0;
            imageYResolution = 0.0;
            imageBitDepth = 0;
            fileImageCount = 0;
            contentType = "image/*";
            isRaster = false;
            pageCount = 0;
        }

        /// <summary>
        /// Each argument is parsed into the field of the same name. A size, count, bit depth or
        /// flag that fails to parse, including a null argument, is left as 0 or false by TryParse,
        /// so "1024" gives 1024 while "abc" gives 0.
        /// </summary>
        public ImageAttributes(string imageWidth, 
                                string imageHeight, 
                                string imageXResolution, 
                                string imageYResolution,
                                string imageBitDepth, 
                                string fileImageCount, 
                                string igContentType, 
                                string isRaster,
                                string pageCount)
        {
            bool success = long.TryParse(imageWidth, out this.imageWidth);
            success = long.TryParse(imageHeight, out this.imageHeight);
            // The resolutions go through ImGearService.StringToDouble with 72.0 as its second
            // argument, not through TryParse.
            this.imageXResolution = ImGearService.StringToDouble(imageXResolution, 72.0);
            this.imageYResolution = ImGearService.StringToDouble(imageYResolution, 72.0);
            int.TryParse(imageBitDepth, out this.imageBitDepth);
            success = long.TryParse(fileImageCount, out this.fileImageCount);
            // The content type is stored as given with no check, so it can be null.
            this.contentType = igContentType;
            // bool.TryParse accepts only true or false in any letter case, so "1" or "yes" leaves
            // isRaster false.
            success = bool.TryParse(isRaster, out this.isRaster);
            success = long.TryParse(pageCount, out this.pageCount);
        }
    }

    /// <summary>
    /// This plain holder has no DataContract attributes. Unlike ImageAttributes, its bit depth is a
    /// long and its content-type field is named igContentType.
    /// </summary>
    public class DocumentInformation
    {
        public long imageWidth;
        public long imageHeight;
        public double imageXResolution;
        public double imageYResolution;
        public long imageBitDepth;
        public long fileImageCount;
        public string igContentType;
        public bool isRaster;
        public long pageCount;
    }
}
