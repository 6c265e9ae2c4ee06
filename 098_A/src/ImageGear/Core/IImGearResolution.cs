namespace ImageGear.Core
{
    /// <summary>A resolution as its readers see it: pixels per unit in each direction, as fractions.</summary>
    public interface IImGearResolution
    {
        int XNumerator { get; }

        int XDenominator { get; }

        int YNumerator { get; }

        int YDenominator { get; }

        ImGearResolutionUnits Units { get; }

        void ConvertUnits(ImGearResolutionUnits target);
    }
}
