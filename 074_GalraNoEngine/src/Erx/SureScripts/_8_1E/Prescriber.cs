namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Message entity for a prescriber or supervisor; the constructor fills every string and child
    /// object so writers can read them without null checks.
    /// </summary>
    public class Prescriber
    {
        public Prescriber()
        {
            ContactNumbers = new ContactNumberCollection();
            PrescriberIDs = new IdentificationCollection();
            Name = new Name();
            AgentName = new Name();
            Address = new Address();
            EmailAddress = string.Empty;
            ClinicName = string.Empty;
            SpecialtyCode = string.Empty;
            SpecialtyQualifier = string.Empty;
            // Service level starts as "0" rather than empty, so an unset prescriber still carries
            // a value.
            ServiceLevel = "0";
            RequireSpervisor = false;
            SupervisorID = string.Empty;
        }


        public Name Name { get; set; } //1
        public Name AgentName { get; set; } //1
        public Address Address { get; set; } //1
        public ContactNumberCollection ContactNumbers { get; set; } //1..3
        public IdentificationCollection PrescriberIDs { get; set; }
        public string EmailAddress { get; set; } //0..1
        public string ClinicName { get; set; } //0..1
        public string SpecialtyCode { get; set; } //0..1

        public string SpecialtyQualifier { get; set; }
        public string ServiceLevel { get; set; } //0/1
        /// <summary>
        /// SPI for supervisor
        /// </summary>
        public string SupervisorID { get; set; }


        /// <summary>
        /// Flag name is spelled as it stands; callers bind to this exact name.
        /// </summary>
        public bool RequireSpervisor { get; set; }
    }
}
