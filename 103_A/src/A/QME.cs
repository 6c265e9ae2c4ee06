namespace A
{
    /// <summary>
    /// The settings of the HPGL reader (VME): QC, the colour index of the page's background.
    /// </summary>
    internal class QME : CY
    {
        public int QC;
    }
}
