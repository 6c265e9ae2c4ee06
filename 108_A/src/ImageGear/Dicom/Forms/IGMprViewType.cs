/*
 * The four MPR view types that a reference line or a line color belongs to.
 */
namespace ImageGear.Dicom.Forms
{
    internal enum IGMprViewType
    {
        Axial,
        Coronal,
        Sagittal,
        Oblique
    }
}
