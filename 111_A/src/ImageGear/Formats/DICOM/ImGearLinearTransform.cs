using System.Diagnostics.CodeAnalysis;

namespace ImageGear.Formats.DICOM
{
    //
    // Summary:
    //     Describes a linear transform of form: y = slope * (x + intercept).
    //
    // Remarks:
    //     Linear transform is used as a part of transformations described in DICOM standard
    //     such as VOI Window or Modality transform.
    public struct ImGearLinearTransform
    {
        //
        // Summary:
        //     Linear slope element. Must be positive.
        //
        // Remarks:
        //     If the slope value is negative, the library will throw ImGearException exception.
        public double Slope;

        //
        // Summary:
        //     Linear intercept element.
        //
        // Remarks:
        //     There are no restrictions for this value.
        public double Intercept;

        //
        // Summary:
        //     Create a new linear tranform with specified slope and intercept.
        //
        // Parameters:
        //   slope:
        //     Slope value for constructed instance.
        //
        //   intercept:
        //     Intercept value for constructed instance.
        //
        // Remarks:
        //     If the slope value is negative, the library will throw ImGearException exception.
        public ImGearLinearTransform(double slope, double intercept)
        {
            // The constructor stores both values as given. Nothing here checks the sign of the
            // slope.
            Slope = slope;
            Intercept = intercept;
        }

        //
        // Summary:
        //     Application can use this method to create ImGearLinearTransform instance without
        //     direct calling "new" operator.
        //
        // Remarks:
        //     ImGearLinearTransform.Slope members will be initialized to 1 and Intercepts
        //     members will be initialized to 0 value.
        public static ImGearLinearTransform CreateIdentity()
        {
            // A slope of 1 and an intercept of 0 leave values unchanged. This also avoids the
            // default struct, whose slope is 0.
            return new ImGearLinearTransform(1.0, 0.0);
        }
    }
}
