namespace GalraNo.Engine.Api.Erx
{
    /// <summary>
    /// The messages of the e-prescribing checks; the placeholders take the arguments the engines
    /// pass with each.
    /// </summary>
    internal static class Resources
    {
        internal const string DURATION_MAX_LENGTH = "The duration of {0} is longer than {1} digits.";
        internal const string ERX_DEA_LIMIT_EXCEEDED = "{0} has DEA class {1}, above the class {2} that may be sent electronically.";
        internal const string ERX_DEA_LIMIT_NOT_CHECKED = "The DEA class of {0} (NDC {1}) could not be checked.";
        internal const string ERX_DEA_LIMIT_OUT_OF_RANGE = "The DEA limit preference {0} is out of range.";
        internal const string ERX_NOT_ALLOWED = "This medication may not be sent electronically.";
        internal const string INSTRUCTIONS_TOO_LONG = "The special instructions ({0} characters) of {1} are too long.";
        internal const string INVALID_REFILL_AMOUNT = "At least one refill must be approved.";
        internal const string MEDICATION_IS_NOT_ACTIVE = "{0} is not active.";
        internal const string MEDICATION_NAME_REQUIRED = "The medication name is required.";
        internal const string MEDICATION_REFILLS_REQUIRED = "The refills of {0} are required.";
        internal const string MEDICATION_WRITTEN_DATE_REQUIRED = "The written date of {0} is required.";
        internal const string PATIENT_ADDRESS_TOO_LONG = "The patient's address ({0} characters) is too long.";
        internal const string PATIENT_DOB_REQUIRED = "The patient's date of birth is required.";
        internal const string PATIENT_FIRST_REQUIRED = "The patient's first name is required.";
        internal const string PATIENT_FIRST_TOO_LONG = "The patient's first name ({0} characters) is too long.";
        internal const string PATIENT_GENDER_REQUIRED = "The patient's gender is required.";
        internal const string PATIENT_LAST_REQUIRED = "The patient's last name is required.";
        internal const string PATIENT_LAST_TOO_LONG = "The patient's last name ({0} characters) is too long.";
        internal const string PERSON_NOT_FOUND = "Person {0} was not found.";
        internal const string PHARMACY_NCPDPID_REQUIRED = "The pharmacy's NCPDP id is required.";
        internal const string PHARMACY_NOT_SUPPORTED = "Pharmacy {0} does not take electronic prescriptions.";
        internal const string PHARMACY_STORE_NAME_REQUIRED = "The pharmacy's store name is required.";
        internal const string PRESCRIBED_ELSEWHERE = "{0} was prescribed elsewhere.";
        internal const string PRESCRIBER_ADDRESS_CITY_REQUIRED = "The prescriber's city is required.";
        internal const string PRESCRIBER_ADDRESS_REQUIRED = "The prescriber's address is required.";
        internal const string PRESCRIBER_ADDRESS_STATE_REQUIRED = "The prescriber's state is required.";
        internal const string PRESCRIBER_ADDRESS_TOO_LONG = "The prescriber's address ({0} characters) is too long.";
        internal const string PRESCRIBER_ADDRESS_ZIP_REQUIRED = "The prescriber's zip code is required.";
        internal const string PRESCRIBER_CANNOT_ERX = "The prescriber's service level {0} does not allow new prescriptions.";
        internal const string PRESCRIBER_LAST_REQUIRED = "The prescriber's last name is required.";
        internal const string PRESCRIBER_NOT_ENROLLED = "The prescriber is not enrolled for electronic prescribing.";
        internal const string PRESCRIBER_NOT_FOUND = "Prescriber {0} was not found.";
        internal const string PRESCRIBER_PHONE_REQUIRED = "The prescriber's phone number is required.";
        internal const string PRESCRIBER_SPI_REQUIRED = "The prescriber's SPI is required.";
        internal const string QUANTITY_MAX_LENGTH = "The quantity of {0} is longer than {1} characters.";
        internal const string QUANTITY_MUST_NOT_BE_ZERO = "The quantity of {0} must not be zero.";
        internal const string QUANTITY_NON_NUMERIC = "The quantity of {0} is not a number.";
        internal const string QUANTITY_NOT_SET = "The quantity of {0} is not set.";
        internal const string REFILLS_MAX_LENGTH = "The refills of {0} are longer than {1} digits.";
        internal const string REFILL_DEA_NOT_SUPPORTED = "Refills of DEA class {0} medications cannot be sent electronically.";
        internal const string SIG_CONTAINS_NEWLINE = "The sig of {0} contains a line break.";
        internal const string SIG_IS_BLANK = "The sig of {0} is blank.";
        internal const string SIG_TOO_LONG = "The sig ({0} characters) of {1} is too long.";
        internal const string SUPERVISOR_NOT_VALID = "The supervising provider is not valid.";
        internal const string SUPERVISOR_REQUIRED = "A supervising provider is required.";
        internal const string UNABLE_TO_RENEW_MEDICATION = "The medication could not be renewed.";
    }
}
