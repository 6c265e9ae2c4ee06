namespace GalraNo.iFX.Contract.Common
{
    /// <summary>
    /// The signed-in user of a session.
    /// </summary>
    public interface IUser
    {
        int UserId { get; }

        string EnterpriseId { get; }

        string PracticeId { get; }
    }
}
