namespace A
{
    /// <summary>
    /// How a shape among a paragraph's inlines is placed (OED.WrappingStyle); its callers name it
    /// NED, a name the axis crossing kinds hold. A keeps the shape in line with the text; D shapes
    /// are moved after the other inlines before the lines are laid out.
    /// </summary>
    internal enum ShapeWrapping
    {
        A,
        D,
    }
}
