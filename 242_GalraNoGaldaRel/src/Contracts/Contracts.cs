using GalraNo.GaldaRel.Core;

namespace GalraNo.GaldaRel.Contracts
{
    public class Enterprise : NGWebEntity
    {
        public Enterprise(string id, string name)
            : base(id, name)
        {
        }
    }

    public class Practice : NGWebEntity
    {
        public Practice(string id, string name)
            : base(id, name)
        {
        }
    }

    /// <summary>
    /// An ICS (scanned) image of a patient's chart.
    /// </summary>
    public interface IICSImage
    {
        string DocumentId { get; }

        string Name { get; }

        string EncounterId { get; }
    }
}
