namespace GalraNo.iFX.Server.Core
{
    using System;

    /// <summary>
    /// Marks an engine or data access class created in-process.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InProcServiceBehaviorAttribute : Attribute
    {
    }
}
