namespace GalraNo.iFX.Server.Core
{
    using System;

    /// <summary>
    /// Marks whether an operation needs a signed-in user (false on log-in type operations).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class IntranetOperationBehaviorAttribute : Attribute
    {
        public IntranetOperationBehaviorAttribute(bool requiresUser)
        {
            RequiresUser = requiresUser;
        }

        public bool RequiresUser { get; private set; }
    }
}
