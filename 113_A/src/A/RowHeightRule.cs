namespace A
{
    /// <summary>
    /// The rule of a table row's height (RuledValue.Rule). Its callers name it HKD, which the PowerPoint
    /// map gives to another enum: Auto (HKD.A) by default, Exact (HKD.B) and AtLeast (HKD.C) from the
    /// row's height type.
    /// </summary>
    internal enum RowHeightRule
    {
        Auto,
        Exact,
        AtLeast,
    }
}
