namespace GalraNo.GaldaRel.Core
{
    /// <summary>
    /// An entity of the portal named by its id and display name.
    /// </summary>
    public class NGWebEntity
    {
        public NGWebEntity(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
