namespace GalraNo.iFX.PermissionSets
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The permissions granted to a user in the selected practice.
    /// </summary>
    public class PermissionSet
    {
        private readonly Permission[] _permissions;

        public PermissionSet(Permission[] permissions)
        {
            _permissions = permissions ?? new Permission[0];
        }

        public bool Contains(PermissionType type, PermissionTokenType tokenType, long position)
        {
            return _permissions.Any(p => p.Type == type && p.TokenType == tokenType && p.Position == position);
        }

        public bool Contains(long position)
        {
            return _permissions.Any(p => p.Position == position);
        }
    }
}
