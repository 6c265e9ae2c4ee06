namespace GalraNo.Controls.WinForms.Drawing
{
    /// <summary>
    /// How the colours of a gradient control are spread over its area.
    /// </summary>
    public enum SpectrumTypes
    {
        Center,
        Centered,
        Constant,
        Horizontal,
        Middle,
        MirrorWithCenterColor,
        Negative,
        Scan,
        Spectrum_Gradient_Vertical_Mirrored
    }

    /// <summary>
    /// Border drawn around a hot-tracked control.
    /// </summary>
    public enum NGBorderStyles
    {
        Empty,
        None,
        Solid
    }
}
