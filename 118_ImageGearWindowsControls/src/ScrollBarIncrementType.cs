namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Determines the type of increment value.
    /// </summary>
    public enum ScrollBarIncrementType
    {
        /// <summary>
        /// <para>Use absolute value for the increment. In this case the increment value is taken in pixels.</para>
        /// <para>The action performed on arrow key press in this case is ScrollBar.Value += Increment.Value.</para>
        /// </summary>
        Absolute,
        /// <summary>
        /// <para>The increment value is relative to ScrollBar's viewport size. It exprees the percentage of view port size.</para>
        /// <para>The action performed on arrow key press in this case is ScrollBar.Value += Increment.Value * ScrollBar.ViewportSize</para>
        /// </summary>
        Relative
    }
}
