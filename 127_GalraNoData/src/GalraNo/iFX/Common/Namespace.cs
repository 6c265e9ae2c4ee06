namespace GalraNo.iFX.Common
{
    // The drug-review contracts import this namespace; nothing they use lives in it.
    internal static class CommonNamespace
    {
    }
}
