namespace GalraNo.iFX.Server.Application
{
    /// <summary>
    /// The server's application layer. The Manager services import this namespace; this class
    /// holds its summary, so the namespace exists for them.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
