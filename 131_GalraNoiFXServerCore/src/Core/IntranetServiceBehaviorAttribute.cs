namespace GalraNo.iFX.Server.Core
{
    using System;

    /// <summary>
    /// Marks a Manager service hosted for the intranet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IntranetServiceBehaviorAttribute : Attribute
    {
    }
}
