namespace GalraNo.iFX.Core.Log
{
    // The appointments data access imports this namespace; nothing it uses lives in it.
    internal static class LogNamespace
    {
    }
}
