using System;
using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Thrown when an access controller denies a right on a page, group or mark: the right, the
    /// container asked (page or group, may be null) and the object it was asked for.
    /// </summary>
    public class ImGearARTAccessDeniedException : ImGearException
    {
        public ImGearARTAccessDeniedException(ImGearARTAccessRights accessRights, object container, object target)
            : base(ImGearErrorCodes.ERR_REFUSE, "Access denied.")
        {
            AccessRights = accessRights;
            Container = container;
            Target = target;
        }

        public ImGearARTAccessRights AccessRights { get; private set; }

        public object Container { get; private set; }

        public object Target { get; private set; }
    }
}
