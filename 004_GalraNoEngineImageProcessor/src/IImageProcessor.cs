using System;
using GalraNo.Contract.ImageProcessor;

namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// The image processor's jobs: document format conversion, annotations burnt into a page,
    /// a page rendered as an image or RTF, a temp file from a stream, and a thumbnail.
    /// </summary>
    public interface IImageProcessor
    {
        ConversionOutput ConvertFormat(ConversionInfo cInfo);

        EclConversionStreamOutput ApplyEHRAnnotation(EHRDocumentPageConversionInfo annInfo);

        EclConversionStreamOutput ApplyICSAnnotation(EHRDocumentPageConversionInfo annInfo);

        EclConversionStreamOutput ConvertDocumentPageToImage(EHRDocumentPageConversionInfo convertInfo);

        EclConversionStreamOutput ConvertDocumentPageToRTF(EHRDocumentPageConversionInfo convertInfo);

        string GetTempFilePath(EHRDocumentPageConversionInfo convertInfo);

        string GetDocumentThumbnail(byte[] image, int width = 128, int height = 128);
    }
}
