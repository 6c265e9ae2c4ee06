namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A provider's e-prescribing enrolment in a practice. (erx_provider_mstr)
    /// </summary>
    public class ErxProvider
    {
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [Column("practice_id")]
        public string PracticeId { get; set; }

        [Column("spi_nbr")]
        public string SpiNbr { get; set; }

        [Column("supervising_provider_id")]
        public Guid SupervisingProviderId { get; set; }

        [Column("require_supervisor_ind")]
        public bool RequireSupervisorInd { get; set; }

        [Column("surescripts_service_level")]
        public int SureScriptsServiceLevel { get; set; }

        [Column("address_line_1")]
        public string AddressLine1 { get; set; }

        [Column("address_line_2")]
        public string AddressLine2 { get; set; }

        [Column("city")]
        public string City { get; set; }

        [Column("state")]
        public string State { get; set; }

        [Column("zip")]
        public string Zip { get; set; }

        [Column("phone")]
        public string Phone { get; set; }

        [Column("fax")]
        public string Fax { get; set; }

        [Column("enroll_date")]
        public DateTime EnrollDate { get; set; }

        [Column("unenroll_date")]
        public DateTime UnenrollDate { get; set; }
    }
}
