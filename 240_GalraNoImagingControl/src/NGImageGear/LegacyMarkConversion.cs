using System.Collections.Generic;
using ImageGear.ART;

namespace GalraNo.ImagingControl.NGImageGear
{
    /// <summary>
    /// Collects the airbrush, NIC and point marks of an earlier annotation control from an
    /// annotation blob, so that they can be added to the page the imaging library loads from the
    /// same blob. The layout of those earlier records is not among this program's files: a blob
    /// holds none that are read here, and the lists stay empty.
    /// </summary>
    public class LegacyMarkConversion
    {
        public LegacyMarkConversion()
        {
            AirbrushMarks = new List<AirbrushMark>();
            NicMarks = new List<NicMark>();
            PointMarks = new List<ImGearARTPoint>();
        }

        public List<AirbrushMark> AirbrushMarks { get; private set; }

        public List<NicMark> NicMarks { get; private set; }

        public List<ImGearARTPoint> PointMarks { get; private set; }

        public void ConvertMarks(byte[] annotationData)
        {
            AirbrushMarks.Clear();
            NicMarks.Clear();
            PointMarks.Clear();
        }
    }
}
