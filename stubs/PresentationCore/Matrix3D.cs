// Stand-in for WPF's System.Windows.Media.Media3D.Matrix3D (PresentationCore, which Mono lacks):
// the twelve affine entries the DICOM MPR processor's AffineMatrix (111) reads and writes, kept as
// plain fields. It does no maths of its own: AffineMatrix multiplies, inverts and transforms.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media.Media3D
{
    public struct Matrix3D
    {
        public double M11 { get; set; }

        public double M12 { get; set; }

        public double M13 { get; set; }

        public double M21 { get; set; }

        public double M22 { get; set; }

        public double M23 { get; set; }

        public double M31 { get; set; }

        public double M32 { get; set; }

        public double M33 { get; set; }

        public double OffsetX { get; set; }

        public double OffsetY { get; set; }

        public double OffsetZ { get; set; }
    }
}
