/*
 * Computes where and how large a thumbnail of an image is drawn inside a view, and the WPF scale
 * and rotation that present it in a given orientation. The constructor does all the work: it sizes
 * the thumbnail to a third of the view, centres it, shifts the origin so a mirrored or rotated
 * drawing still lands in the centred box, and stores results the read-only properties expose.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.UI;

using ImageGear.Web.DataProviders;
using ImageGear.Core;

#region Namespace ImageGear.Web

using ImageGear.Web;


#endregion


#region Namespace A

namespace A
{
#region Source File ImageComponent.cs

#region InternalClass ThumbnailLayout

internal class ThumbnailLayout
{
    double _scaleFactor;
    System.Windows.Size _size;
    ImGearPoint _point;
    System.Windows.Media.Transform _transform;

    #region PublicConstructor ThumbnailLayout

    public ThumbnailLayout(int imageWidth, int imageHeight, int left, int top, int viewWidth, int viewHeight, ImGearOrientationModes orientation)
    {
        // Determine thumbnail view dimensions.
        double width = 0;
        // For the four quarter-turn orientations the thumbnail's width lies along the view's
        // height, so the third is taken of viewHeight; the division is integer, so a 100-pixel
        // side gives 33.
        if (orientation == ImGearOrientationModes.RotateRightMirrorVert ||
            orientation == ImGearOrientationModes.RotateLeftMirrorVert ||
            orientation == ImGearOrientationModes.RotateLeft ||
            orientation == ImGearOrientationModes.RotateRight)
            width = viewHeight / 3;
        else
            width = viewWidth / 3;
        // imageWidth must be nonzero, since double division by 0 gives Infinity or NaN instead of
        // throwing. Example: view 300 wide, image 400x300, Normal gives width 100, scale 0.25,
        // height 75.
        _scaleFactor = width / imageWidth;
        double height = _scaleFactor * imageHeight;
        // The clamp keeps each side at least 1 pixel but leaves _scaleFactor as computed.
        if (height < 1)
            height = 1;
        if (width < 1)
            width = 1;
        _size = new System.Windows.Size(width, height);

        // Calculate origin coordinates.
        double x = 0;
        double y = 0;

        // Obtain the scale and angle transforms for the specified orientation.
        System.Windows.Media.ScaleTransform scaletransform = new System.Windows.Media.ScaleTransform();
        System.Windows.Media.RotateTransform angletransform = new System.Windows.Media.RotateTransform();

        // Adjust the origin coordinates and transformation parameters.
        switch (orientation)
        {
            case ImGearOrientationModes.Normal:
                // Continuing the example with a view 200 high: x = (300 - 100) / 2 = 100, y = (200
                // - 75) / 2 = 62.5, truncated to 62 when the point is built.
                x = ((double)viewWidth - _size.Width) / 2;
                y = ((double)viewHeight - _size.Height) / 2;
                break;
            case ImGearOrientationModes.MirrorHorz:
                scaletransform.ScaleX = -scaletransform.ScaleX;
                // Negating ScaleX draws the image left of the origin, so the origin moves right by
                // the width to keep it in the centred box.
                x = ((double)viewWidth - _size.Width) / 2 + _size.Width;
                y = ((double)viewHeight - _size.Height) / 2;
                break;
            case ImGearOrientationModes.UpsideDown:
                angletransform.Angle = 180;
                x = ((double)viewWidth - _size.Width) / 2 + _size.Width;
                y = ((double)viewHeight - _size.Height) / 2 + _size.Height;
                break;
            case ImGearOrientationModes.MirrorVert:
                scaletransform.ScaleY = -scaletransform.ScaleY;
                x = ((double)viewWidth - _size.Width) / 2;
                y = ((double)viewHeight - _size.Height) / 2 + _size.Height;
                break;
            case ImGearOrientationModes.RotateLeftMirrorVert:
                scaletransform.ScaleX = -scaletransform.ScaleX;
                angletransform.Angle = -90;
                // After a quarter turn the box spans Height across and Width down, so centring
                // uses swapped extents; each added extent offsets the side the rotation swings
                // into negative coordinates.
                x = ((double)viewWidth - _size.Height) / 2;
                y = ((double)viewHeight - _size.Width) / 2;
                break;
            case ImGearOrientationModes.RotateLeft:
                angletransform.Angle = 90;
                x = ((double)viewWidth - _size.Height) / 2 + _size.Height;
                y = ((double)viewHeight - _size.Width) / 2;
                break;
            case ImGearOrientationModes.RotateRightMirrorVert:
                scaletransform.ScaleX = -scaletransform.ScaleX;
                angletransform.Angle = 90;
                x = ((double)viewWidth - _size.Height) / 2 + _size.Height;
                y = ((double)viewHeight - _size.Width) / 2 + _size.Width;
                break;
            case ImGearOrientationModes.RotateRight:
                angletransform.Angle = -90;
                x = ((double)viewWidth - _size.Height) / 2;
                y = ((double)viewHeight - _size.Width) / 2 + _size.Width;
                break;
            // Any other orientation keeps x and y at 0, so the origin is (left, top) with identity
            // transforms.
            default:
                break;
        }

        // Set the origin coordinates and transformation properties.
        _point = new ImGearPoint(left + (int)x, top + (int)y);
        System.Windows.Media.TransformGroup transforms = new System.Windows.Media.TransformGroup();
        // Children apply in order, so the mirror comes before the rotation; swapping them changes
        // the mirrored quarter-turn cases.
        transforms.Children.Add(scaletransform);
        transforms.Children.Add(angletransform);
        _transform = transforms;
    }   // End of ThumbnailLayout()

    #endregion Constructor(s)


    #region Properties

    public double ScaleFactor { get { return _scaleFactor; } }
    public System.Windows.Size Size { get { return _size; } }
    public ImGearPoint Point { get { return _point; } }
    public System.Windows.Media.Transform Transform { get { return _transform; } }

    #endregion Properties

} // End of ThumbnailLayout  class

#endregion InternalClass ThumbnailLayout

#endregion Source File ImageComponent.cs

}

#endregion Namespace A
