using ImageGear.Core;
using System;
using System.Linq;

namespace ImageGear.Formats.DICOM
{
    //
    // Summary:
    //     Describes %DICOM VOI Transform.
    //
    // Remarks:
    //      VOI Transformation is a process that maps the grayscale values of pixels given
    //     by their pixel data to a display value range that is more suitable for display.
    //      The pixel grayscale values are typically not optimal for display because
    //     they often exceed the minimum and maximum values that can be displayed, or
    //     do not make use of the full possible dynamic range of the display device.
    //
    //      There could be  two possible transformations : Window and LUT.
    //
    //     Only one of the Window and Lut parameters is used.
    public class ImGearVOITransform : ICloneable
    {
        //
        // Summary:
        //     Perform Deep Copy of this instance.
        //
        // Returns:
        //     Returns newly created ImGearVOITransform copy.
        public ImGearVOITransform Clone()
        {
            // Window is a struct, so assigning it copies the value. LUT is cloned only when it is
            // set, so a null LUT stays null in the copy.
            ImGearVOITransform imGearVOITransform = new ImGearVOITransform();
            imGearVOITransform.Window = Window;
            if (LUT != null)
            {
                imGearVOITransform.LUT = LUT.Clone();
            }
            // Index is internal but is still copied, so a clone keeps the same internal index as
            // the original.
            imGearVOITransform.Index = Index;
            imGearVOITransform.A = A;
            return imGearVOITransform;
        }

        /// <summary>
        /// The explicit interface version forwards to the typed Clone, so both return the same kind
        /// of deep copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        //
        // Summary:
        //      VOI Window
        //
        // Remarks:
        //      A default generic window is one that gives an objective display of the image.
        //      For a definition about the Window values please see the DICOM Standard.
        public ImGearVOIWindow Window;

        /// <summary>The number of entries of the LUT read from the data set (at most 65535).</summary>
        internal ushort A;

        //
        // Summary:
        //      VOI LUT.
        //
        // Remarks:
        //      Lut is an array of values that are used to replace grayscale value.
        //       Data is an output from the LUT. The input is a native grayscale value of
        //     the pixel.
        //
        // See also:
        //     ImageGear.Core.ImGearLUT
        public ImGearLUT LUT;
        /// <summary>
        /// Internal index carried along with the transform. Clone preserves it.
        /// </summary>
        internal ushort Index;
    }
}
