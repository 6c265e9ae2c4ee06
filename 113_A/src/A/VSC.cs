namespace A
{
    /// <summary>
    /// The kinds of list style a slide master holds for its text (WSC.GetListStyle): the title, body
    /// and other styles; None takes the default list style.
    /// </summary>
    internal enum VSC
    {
        Title,
        Body,
        Other,
        None,
    }
}
