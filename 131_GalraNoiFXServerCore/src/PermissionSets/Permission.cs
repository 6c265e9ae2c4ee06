namespace GalraNo.iFX.PermissionSets
{
    /// <summary>
    /// One granted permission: a security position (or operation id) with the type and token it
    /// is granted for.
    /// </summary>
    public class Permission
    {
        public Permission(PermissionType type, PermissionTokenType tokenType, long position)
        {
            Type = type;
            TokenType = tokenType;
            Position = position;
        }

        public PermissionType Type { get; private set; }

        public PermissionTokenType TokenType { get; private set; }

        public long Position { get; private set; }
    }
}
