/*
 * Builds and queries an AffineMatrix that maps voxel coordinates of a volume, described by
 * MprVolumeInfo, into view space. OrientToView starts over by replacing the matrix with a
 * resolution scale, then appends a stack flip and orientation rotations. It then moves the result
 * using bounds computed from the eight transformed corners of the volume box. OrientFrontUp,
 * OrientSideways and AlignToLine append further steps, so they need a matrix that is already set
 * up. Bounds are recomputed from the corners on every call.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
namespace A {
internal class MprVolumeTransform {
    /// <summary>
    /// CreateShared can hand this same object to another instance, and InitializeScale replaces it
    /// with a new one.
    /// </summary>
    private AffineMatrix matrix;
    public MprVolumeTransform() {
        this.matrix = new AffineMatrix();
    }
    /// <summary>
    /// Copies out the twelve current values. Later changes to the transform do not affect them.
    /// </summary>
    public void GetMatrix(out double m11, out double m12, out double m13, out double m21, out double m22, out double m23, out double m31, out double m32, out double m33, out double offsetX, out double offsetY, out double offsetZ) {
        m11 = this.matrix.M11;
        m12 = this.matrix.M12;
        m13 = this.matrix.M13;
        m21 = this.matrix.M21;
        m22 = this.matrix.M22;
        m23 = this.matrix.M23;
        m31 = this.matrix.M31;
        m32 = this.matrix.M32;
        m33 = this.matrix.M33;
        offsetX = this.matrix.OffsetX;
        offsetY = this.matrix.OffsetY;
        offsetZ = this.matrix.OffsetZ;
    }
    /// <summary>
    /// InitializeScale discards every earlier step, and because it assigns a new matrix, any
    /// instance made earlier by CreateShared stops seeing this one's changes. After the shift, X
    /// and Y start at 0. AlignDepth then places Z.
    /// </summary>
    public void OrientToView(MprVolumeInfo view) {
        this.InitializeScale(view);
        if (view.StackIsReversed) {
            this.matrix.Scale(new MprVector(1D, 1D, -1D));
        }
        // Undo base volume axial orientation, change to selected orientation, that may rotate
        // the base view
        switch (view.Orientation) {
        case ImGearMprViewType.Coronal:
            this.matrix.Scale(new MprVector(-1.0D, 1.0D, 1.0D));
            this.RotateZ(-180D);
            this.RotateX(-90D);
            break;

        // With scale and offsets aside, Z by 90° then Y by 90° sends (1, 0, 0) to (0, 1, 0), (0,
        // 1, 0) to (0, 0, 1) and (0, 0, 1) to (1, 0, 0).
        case ImGearMprViewType.Sagittal:
            this.RotateZ(90D);
            this.RotateY(90D);
            break;

        case ImGearMprViewType.Axial:
            break;
        }
        // Shift volume into positive quadrant space, adding stack width and length to view
        this.ShiftToOrigin(view, true, true, false);
        // Only depth is used here. The offset output is ignored.
        double offset, depth;
        this.GetDepthRange(view, out offset, out depth);
        this.AlignDepth(view, depth);
    }
    public void OrientFrontUp(MprVolumeInfo view) {
        this.OrientToView(view);
        // Flip volume front side up
        this.RotateX(90D);
        this.RotateZ(180D);
        this.matrix.Scale(new MprVector(-1.0D, 1.0D, 1.0D));
        // Shift volume back into positive quadrant space after move
        this.ShiftToOrigin(view, true, true, false);
        double offset, depth;
        this.GetDepthRange(view, out offset, out depth);
        this.AlignDepth(view, depth);
    }
    public void OrientSideways(MprVolumeInfo view) {
        this.OrientToView(view);
        this.RotateY(-90D);
        this.RotateZ(-90D);
        // Shift volume back into positive quadrant space after move
        this.ShiftToOrigin(view, true, true, false);
        double offset, depth;
        this.GetDepthRange(view, out offset, out depth);
        this.AlignDepth(view, depth);
    }
    /// <summary>
    /// Both instances hold the same AffineMatrix, so translations or rotations through either one
    /// show in both. Methods that call InitializeScale replace the matrix in one instance only.
    /// </summary>
    public MprVolumeTransform CreateShared() {
        MprVolumeTransform shared = new MprVolumeTransform();
        shared.matrix = this.matrix;
        return shared;
    }
    /// <summary>
    /// Handles each axis on its own. If the whole range is above 0, its minimum moves to 0; if the
    /// whole range is below 0, its maximum moves to 0; if the range straddles 0, it stays. For
    /// example, X in [2, 7] becomes [0, 5], [−7, −2] becomes [−5, 0], and [−1, 4] is left alone.
    /// </summary>
    public void ShiftIntoPositiveSpace(MprVolumeInfo view) {
        double[] bounds = this.GetBounds(view);
        double shiftX = 0D,
            shiftY = 0D,
            shiftZ = 0D;
        if (bounds[0] > 0.0D) {
            shiftX = -bounds[0];
        } else if (bounds[1] < 0.0D) {
            shiftX = -bounds[1];
        }
        if (bounds[2] > 0.0D) {
            shiftY = -bounds[2];
        } else if (bounds[3] < 0.0D) {
            shiftY = -bounds[3];
        }
        if (bounds[4] > 0.0D) {
            shiftZ = -bounds[4];
        } else if (bounds[5] < 0.0D) {
            shiftZ = -bounds[5];
        }
        this.matrix.Translate(new MprVector(shiftX, shiftY, shiftZ));
    }
    /// <summary>
    /// For Z in [3, 13], depth is 10 and offset is −3.
    /// </summary>
    public void GetDepthRange(MprVolumeInfo view, out double offset, out double depth) {
        double[] bounds = this.GetBounds(view);
        depth = bounds[5] - bounds[4];
        offset = -bounds[4];
    }
    /// <summary>
    /// Moves Z so its minimum lands at −depth. For Z in [3, 13] with depth 10, the shift is −13,
    /// giving [−10, 0]. The positive-space pass then sees a range touching 0 and leaves Z there,
    /// apart from rounding.
    /// </summary>
    public void AlignDepth(MprVolumeInfo view, double depth) {
        double[] bounds = this.GetBounds(view);
        double z = -depth - bounds[4];
        this.matrix.Translate(new MprVector(0D, 0D, z));
        this.ShiftIntoPositiveSpace(view);
    }
    public void GetExtents(MprVolumeInfo view, out double width, out double height, out double depth) {
        double[] bounds = this.GetBounds(view);
        width = bounds[1] - bounds[0];
        height = bounds[3] - bounds[2];
        depth = bounds[5] - bounds[4];
    }
    /// <summary>
    /// An affine map sends the box to a parallelepiped whose extremes are at its corners, so eight
    /// points are enough. The values come back as min X, max X, min Y, max Y, min Z, max Z.
    /// </summary>
    public double[] GetBounds(MprVolumeInfo view) {
        MprPoint[] corners = this.GetTransformedCorners(view);
        double minX = corners[0].X;
        double maxX = corners[0].X;
        double minY = corners[0].Y;
        double maxY = corners[0].Y;
        double minZ = corners[0].Z;
        double maxZ = corners[0].Z;
        for (int i = 1; i < corners.Length; i++) {
            minX = Math.Min(minX, corners[i].X);
            maxX = Math.Max(maxX, corners[i].X);
            minY = Math.Min(minY, corners[i].Y);
            maxY = Math.Max(maxY, corners[i].Y);
            minZ = Math.Min(minZ, corners[i].Z);
            maxZ = Math.Max(maxZ, corners[i].Z);
        }
        double[] bounds = new double[6];
        bounds[0] = minX;
        bounds[1] = maxX;
        bounds[2] = minY;
        bounds[3] = maxY;
        bounds[4] = minZ;
        bounds[5] = maxZ;
        return bounds;
    }
    /// <summary>
    /// Each loop runs for 0 and for the full size, giving eight corners in order with z changing
    /// fastest.
    /// </summary>
    private MprPoint[] GetTransformedCorners(MprVolumeInfo view) {
        MprPoint[] corners = new MprPoint[8];
        int index = 0;
        for (int x = 0; x <= view.XSize; x += view.XSize) {
            for (int y = 0; y <= view.YSize; y += view.YSize) {
                for (int z = 0; z <= view.ZSize; z += view.ZSize) {
                    corners[index++] = new MprPoint((double)x, (double)y, (double)z);
                }
            }
        }
        this.matrix.Transform(corners);
        return corners;
    }
    /// <summary>
    /// Each axis is scaled by the largest resolution divided by its own, so the largest-resolution
    /// axis keeps factor 1. For example, (0.5, 0.5, 2.0) gives (4, 4, 1).
    /// </summary>
    private void InitializeScale(MprVolumeInfo view) {
        AffineMatrix scale = new AffineMatrix();
        double maxResolution = Math.Max(Math.Max(view.XResolution, view.YResolution), view.ZResolution);
        scale.Scale(new MprVector(maxResolution / view.XResolution, maxResolution / view.YResolution, maxResolution / view.ZResolution));
        this.matrix = scale;
    }
    private void RotateX(double degrees) {
        this.matrix.RotateX(degrees);
    }
    private void RotateY(double degrees) {
        this.matrix.RotateY(degrees);
    }
    private void RotateZ(double degrees) {
        this.matrix.RotateZ(degrees);
    }
    /// <summary>
    /// Appends to the current matrix. It moves (x1, y1) to the origin, then rotates by minus the
    /// line's angle so the line runs along +X; for example, (0, 0) to (0, 5) is at 90°, and −90°
    /// sends (0, 5) to (5, 0). Rotating X by −90° maps y to −z and z to y. Only Y is then forced to
    /// start at 0.
    /// </summary>
    public void AlignToLine(double x1, double y1, double x2, double y2, MprVolumeInfo view) {
        this.matrix.Translate(new MprVector(-x1, -y1, 0D));
        this.RotateZ((-Math.Atan2(y2 - y1, x2 - x1)) * 180D / 3.1415926535897931D);
        this.RotateX(-90D);
        this.ShiftToOrigin(view, false, true, false);
    }
    public void TransformPoint(double x, double y, double z, out double transformedX, out double transformedY, out double transformedZ) {
        MprPoint point = this.matrix.Transform(new MprPoint(x, y, z));
        transformedX = point.X;
        transformedY = point.Y;
        transformedZ = point.Z;
    }
    /// <summary>
    /// The clone keeps this instance unchanged. A singular matrix is reported by Invert.
    /// </summary>
    public MprVolumeTransform CreateInverse() {
        MprVolumeTransform inverse = new MprVolumeTransform();
        inverse.matrix = this.matrix.Clone();
        inverse.matrix.Invert();
        return inverse;
    }
    /// <summary>
    /// Works like ShiftIntoPositiveSpace, except that an axis whose flag is true always has its
    /// minimum moved to 0, even when its range straddles 0 or lies below it.
    /// </summary>
    public void ShiftToOrigin(MprVolumeInfo view, bool alignX, bool alignY, bool alignZ) {
        double[] bounds = this.GetBounds(view);
        double shiftX = 0D,
            shiftY = 0D,
            shiftZ = 0D;
        if (bounds[0] > 0.0D || alignX) {
            shiftX = -bounds[0];
        } else if (bounds[1] < 0.0D) {
            shiftX = -bounds[1];
        }
        if (bounds[2] > 0.0D || alignY) {
            shiftY = -bounds[2];
        } else if (bounds[3] < 0.0D) {
            shiftY = -bounds[3];
        }
        if (bounds[4] > 0.0D || alignZ) {
            shiftZ = -bounds[4];
        } else if (bounds[5] < 0.0D) {
            shiftZ = -bounds[5];
        }
        this.matrix.Translate(new MprVector(shiftX, shiftY, shiftZ));
    }
} // class MprVolumeTransform
} // namespace A
