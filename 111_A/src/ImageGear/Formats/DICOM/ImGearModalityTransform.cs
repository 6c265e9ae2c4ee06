using ImageGear.Core;
using System;
using System.Linq;

namespace ImageGear.Formats.DICOM
{
    //
    // Summary:
    //     Describes a Modality Transform.
    //
    // Remarks:
    //     DICOM standard defines two-step transformation called "Modality Transform".
    //     First step is the rescale operation understood as a linear operation. Second
    //     step is transformation that uses LUT. DICOM LUT transforms are usually use
    //      to facilitate consistent display of images from different modalities in different
    //     devices.
    //
    //     So, Modality Transform describes transformation from the sample values stored
    //     in the Pixel Data attribute to values that are meaningful for the modality
    //     (e.g. Hounsfield units, optical density), or are a known derivative of such
    //     values.
    public class ImGearModalityTransform : ICloneable
    {
        /// <summary>
        /// Rescale starts as identity. Without this the default struct would have slope 0 and would
        /// map every sample to the intercept.
        /// </summary>
        public ImGearModalityTransform()
        {
            Rescale = ImGearLinearTransform.CreateIdentity();
        }

        //
        // Summary:
        //     Perform Deep Copy of this instance.
        //
        // Returns:
        //     Returns newly created object.
        public ImGearModalityTransform Clone()
        {
            // The new instance already holds an identity rescale, which is then overwritten with
            // this one's value.
            ImGearModalityTransform imGearModalityTransform = new ImGearModalityTransform();
            imGearModalityTransform.Rescale = Rescale;
            // The LUT is cloned only when it is present, so the copy never shares a LUT with the
            // original. A null LUT stays null.
            if (LUT != null)
            {
                imGearModalityTransform.LUT = LUT.Clone();
            }
            imGearModalityTransform.Index = Index;
            imGearModalityTransform.A = A;
            return imGearModalityTransform;
        }

        /// <summary>
        /// The explicit ICloneable version forwards to the typed deep copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        //
        // Summary:
        //     Describes linear transform as a first step of Modality Transform.
        //
        // Remarks:
        //      First step is the rescale operation understood as a linear operation. The
        //     output of this operation is referred to as "output before LUT Transformation".
        //      ImGearModalityTransform object member that describes the coefficients
        //     of this linear tranform is called Rescale.
        //     If used, Modality LUT transformation operation yields normalized full dynamic
        //     range output.
        public ImGearLinearTransform Rescale;

        /// <summary>The number of entries of the LUT read from the data set (at most 65535).</summary>
        internal ushort A;

        //
        // Summary:
        //     Contains Modality LUT Transformation array.
        //
        // Remarks:
        //     LUT Transform defines mapping from "output before LUT Transformation" values
        //     to "output after LUT transformation". If LUT transformation is performed,
        //     the output values are normalized to the full dynamic range of the channel.
        //     Modality LUT Transformation is a part of Modality transformation defined
        //     by DICOM standart.
        public ImageGear.Core.ImGearLUT LUT;
        /// <summary>
        /// Internal index kept on the transform. Clone copies it unchanged.
        /// </summary>
        internal ushort Index;
    }
}
