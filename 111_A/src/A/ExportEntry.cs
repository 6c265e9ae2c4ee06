/*
 * Holds a code, a flag, a count, a name and a value as public fields, on top of CK.
 */
using CK = A.CY;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
namespace A {
internal class ExportEntry : CK {
    public int Code;
    public bool Flag;
    public int Count;
    public string Name;
    public string Value;
} // class ExportEntry
} // namespace A
