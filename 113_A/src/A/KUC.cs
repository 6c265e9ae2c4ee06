namespace A
{
    /// <summary>
    /// Represents an object type of ppt
    /// </summary>
    internal enum KUC
    {
        /// <summary>
        /// Accent Border Callout
        /// </summary>
        AccentBorderCallout = 0,

        /// <summary>
        /// Accent Border Callout 1
        /// </summary>
        AccentBorderCallout1 = 1,

        /// <summary>
        /// Accent Border Callout 2
        /// </summary>
        AccentBorderCallout2 = 2,

        /// <summary>
        /// Accent Border Callout 3
        /// </summary>
        AccentBorderCallout3 = 3,

        /// <summary>
        /// Accent Callout
        /// </summary>
        AccentCallout = 4,

        /// <summary>
        /// Accent Callout 1
        /// </summary>
        AccentCallout1 = 5,

        /// <summary>
        /// Accent Callout 2
        /// </summary>
        AccentCallout2 = 6,

        /// <summary>
        /// Accent Callout 3
        /// </summary>
        AccentCallout3 = 7,

        /// <summary>
        /// Border Callout 90
        /// </summary>
        BorderCallout90 = 8,

        /// <summary>
        /// Border Callout 1
        /// </summary>
        BorderCallout1 = 9,

        /// <summary>
        /// Border Callout2
        /// </summary>
        BorderCallout2 = 10,

        /// <summary>
        /// Border Callout 3
        /// </summary>
        BorderCallout3 = 11,

        /// <summary>
        /// Bent Up Arrow
        /// </summary>
        BentUpArrow = 12,

        /// <summary>
        /// Callout 90
        /// </summary>
        Callout90 = 13,

        /// <summary>
        /// Callout 1
        /// </summary>
        Callout1 = 14,

        /// <summary>
        /// Callout 2
        /// </summary>
        Callout2 = 15,

        /// <summary>
        /// Callout 3
        /// </summary>
        Callout3 = 16,

        /// <summary>
        /// Action Button: Beginning
        /// </summary>
        ActionButtonBeginning = 17,
    }
}
