/*
 * Describes a voxel volume for MprVolumeTransform. The three sizes set the box whose eight corners
 * are transformed to find bounds. The resolutions set per-axis scale as the largest value divided
 * by each one, so resolutions (1, 1, 2) give scale (2, 2, 1). StackIsReversed flips Z, and
 * Orientation picks the rotations.
 */
using ImageGear.Formats.DICOM;
namespace A {
internal class MprVolumeInfo {
    /// <summary>
    /// Read by OrientToView. Coronal, Sagittal and Axial have their own branches there, and any
    /// other value gets no rotation.
    /// </summary>
    private ImGearMprViewType orientation;
    private int xSize;
    private int ySize;
    private int zSize;
    private double xResolution;
    private double yResolution;
    private double zResolution;
    private bool stackIsReversed;
    public ImGearMprViewType Orientation {
        get {
            return orientation;
        }
        set {
            this.orientation = value;
        }
    }
    /// <summary>
    /// The corner loops step by this size, so the box spans 0 to XSize, not XSize − 1.
    /// </summary>
    public int XSize {
        get {
            return xSize;
        }
        set {
            this.xSize = value;
        }
    }
    public int YSize {
        get {
            return ySize;
        }
        set {
            this.ySize = value;
        }
    }
    public int ZSize {
        get {
            return zSize;
        }
        set {
            this.zSize = value;
        }
    }
    public double XResolution {
        get {
            return xResolution;
        }
        set {
            this.xResolution = value;
        }
    }
    public double YResolution {
        get {
            return yResolution;
        }
        set {
            this.yResolution = value;
        }
    }
    public double ZResolution {
        get {
            return zResolution;
        }
        set {
            this.zResolution = value;
        }
    }
    public bool StackIsReversed {
        get {
            return stackIsReversed;
        }
        set {
            this.stackIsReversed = value;
        }
    }
} // class MprVolumeInfo
} // namespace A
