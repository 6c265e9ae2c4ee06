namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Encapsulates a method that has a parameter and returns a value of the type specified by the <c>TResult</c> parameter.
    /// </summary>
    /// <param name="p">The parameter of the method that this delegate encapsulates.</param>
    /// <returns>The return value of the method that this delegate encapsulates.</returns>
    public delegate TResult ImGearFunc<TParam, TResult>(TParam p);
}
