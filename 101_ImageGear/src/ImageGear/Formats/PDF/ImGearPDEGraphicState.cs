namespace ImageGear.Formats.PDF
{
    /// <summary>The graphic state content is drawn with; DefaultGS is the state ImGearPDF.GetDefaultGraphicState describes.</summary>
    public sealed class ImGearPDEGraphicState
    {
        private static readonly ImGearPDEGraphicState defaultState = new ImGearPDEGraphicState();

        internal static ImGearPDEGraphicState DefaultGS
        {
            get { return defaultState; }
        }
    }
}
