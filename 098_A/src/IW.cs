namespace A
{
    /// <summary>How a filter that loads whole pages holds on to the file: ONE_FILE keeps one file for the document.</summary>
    public enum IW
    {
        ONE_FILE = 0,
    }
}
