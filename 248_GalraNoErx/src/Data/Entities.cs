using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraNo.Erx.Data
{
    public class Name
    {
        public string LastName { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string MiddleName { get; set; } = string.Empty;
        public string SuffixName { get; set; } = string.Empty;
        public string PrefixName { get; set; } = string.Empty;

        /// <summary>"Last, First Middle", or empty when no name is set.</summary>
        public override string ToString()
        {
            string given = string.Join(" ", new[] { FirstName, MiddleName }.Where(s => !string.IsNullOrEmpty(s)));
            return string.IsNullOrEmpty(LastName) ? given : (string.IsNullOrEmpty(given) ? LastName : LastName + ", " + given);
        }
    }

    public class Address
    {
        public string AddressLine1 { get; set; } = string.Empty;
        public string AddressLine2 { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;

        public override string ToString()
        {
            return string.Join(", ", new[] { AddressLine1, AddressLine2, City, (State + " " + Zip).Trim() }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    public class ContactNumber
    {
        public ContactNumber(string number, enumSureScriptsCNType type) : this(number, type, string.Empty)
        {
        }

        public ContactNumber(string number, enumSureScriptsCNType type, string extension)
        {
            Number = number ?? string.Empty;
            Type = type;
            Extension = extension ?? string.Empty;
        }

        public string Number { get; set; }
        public enumSureScriptsCNType Type { get; set; }
        public string Extension { get; set; }
    }

    public class ContactNumberCollection : List<ContactNumber>
    {
    }

    public class Identification
    {
        public Identification(string value, enumSureScriptsIDType type)
        {
            Value = value ?? string.Empty;
            Type = type;
        }

        public string Value { get; set; }
        public enumSureScriptsIDType Type { get; set; }
    }

    public class IdentificationCollection : List<Identification>
    {
    }

    public class Patient
    {
        public Name Name { get; set; } = new Name();
        public Address Address { get; set; } = new Address();
        public ContactNumberCollection ContactNumbers { get; set; } = new ContactNumberCollection();
        public IdentificationCollection PatientIds { get; set; } = new IdentificationCollection();
        public DateTime DateOfBirth { get; set; }
        public enumSureScriptsGender Gender { get; set; }
    }

    public class Prescriber
    {
        public Name Name { get; set; } = new Name();
        public Name AgentName { get; set; } = new Name();
        public Address Address { get; set; } = new Address();
        public ContactNumberCollection ContactNumbers { get; set; } = new ContactNumberCollection();
        public IdentificationCollection PrescriberIDs { get; set; } = new IdentificationCollection();
        public string ClinicName { get; set; } = string.Empty;
        public string SpecialtyCode { get; set; } = string.Empty;
        public string EmailAddress { get; set; } = string.Empty;
    }

    public class Pharmacy
    {
        public string StoreName { get; set; } = string.Empty;
        public Name Pharmacist { get; set; } = new Name();
        public Address Address { get; set; } = new Address();
        public ContactNumberCollection ContactNumbers { get; set; } = new ContactNumberCollection();
        public IdentificationCollection PharmacyIDs { get; set; } = new IdentificationCollection();
    }

    public class CodedDrug
    {
        public string ProductCode { get; set; } = string.Empty;
        public string ProductCodeQualifier { get; set; } = string.Empty;
        public string Strength { get; set; } = string.Empty;
        public string StrengthUnits { get; set; } = string.Empty;
        public string DosageForm { get; set; } = string.Empty;
    }

    public class Quantity
    {
        public string Value { get; set; } = string.Empty;
        public string Qualifier { get; set; } = string.Empty;
        public string PotencyUnitCode { get; set; } = string.Empty;
    }

    public class Refills
    {
        public string Quantity { get; set; } = string.Empty;
        public enumSureScriptRefillType RefillType { get; set; }
    }

    public class Medication
    {
        public string DrugDescription { get; set; } = string.Empty;
        public string MedName { get; set; } = string.Empty;
        public string FormText { get; set; } = string.Empty;
        public CodedDrug DrugCoded { get; set; } = new CodedDrug();
        public Quantity Quantity { get; set; } = new Quantity();
        public Refills Refills { get; set; } = new Refills();
        public string DaysSupplied { get; set; } = string.Empty;
        public string Directions { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public bool SubstitutionAllowed { get; set; }
        public DateTime WrittenDate { get; set; } = Utility.DefaultDate;
        public DateTime LastFillDate { get; set; } = Utility.DefaultDate;
        public enumSureScriptsMedType MedType { get; set; }
        public string UniqID { get; set; } = string.Empty;
    }

    public class ApprovalStatus
    {
        public bool Approved { get; set; }
        public enumSureScriptsRefillStatus Response { get; set; }
        public enumSureScriptsDenyReason DenyReason { get; set; }
        public string Note { get; set; } = string.Empty;
    }

    public static class Utility
    {
        /// <summary>The date that stands for "not given" in a message.</summary>
        public static readonly DateTime DefaultDate = new DateTime(1900, 1, 1);
    }
}
