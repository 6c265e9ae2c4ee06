/*
 * Plain holder without WCF attributes for a converted stream, its format and page count.
 */
using System.IO;
using GalraNo.Contract.ECL;

namespace GalraNo.Contract.ImageProcessor
{
    public class EclConversionStreamOutput
    {
        public FileFormat OutputFormat { get; set; }
        public int TotalPages { get; set; }
        public Stream OutputStream { get; set; }
    }
}
