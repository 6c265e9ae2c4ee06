/*
 * Builds a phone call document for a patient encounter by running a Word mail merge with
 * Aspose.Words. PreparePhoneCallDocument picks a template and loads the patient and person
 * records. It then passes m_documentTags and the result of GetPageTagValues to MailMerge.Execute
 * as parallel arrays, so tag i receives value i. GetPageTagValues fills the values from cached
 * practice, location and provider lists and stores the encounter's time zone in the thread-static
 * tempTimeZone; UpdateDates, called next, reads that field to overwrite the results of DATE and
 * TIME fields. GetServerDateTime does the time zone conversion and formatting for both, and the
 * finished document comes back as a Doc-format MemoryStream.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using GalraNo.Core;
using GalraNo.Data;
using Aspose.Words;
using Aspose.Words.Fields;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Persons;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.Persons;


namespace GalraNo.Engine.Api.MobileNote
{
    /// <summary>
    /// MobileNoteDocumentGeneratorEngine contains high-level document generation operations,
    ///	using Word mail merge templates.
    /// </summary>
    [InProcServiceBehavior]
    public class MobileNoteDocumentGeneratorEngine : InProcServiceBase, IMobileNoteDocumentGeneratorEngine
    {
        #region Phone Document Generation

        // time zone of the encounter being merged
        [ThreadStatic]
        private static int tempTimeZone;

        // phone note
        private static string phoneTemplateFileName = "PhoneCallTemplate.doc";

        // common document mail merge fields
        private static string[] m_documentTags = new string[] {
                                                                  /* 0*/  "Note"
                                                                 ,/* 1*/  "PracticeName"
                                                                 ,/* 2*/  "PracticeFullAddress"
                                                                 ,/* 3*/  "PracticeCityStateZip"
                                                                 ,/* 4*/  "PracticeAddress1"
                                                                 ,/* 5*/  "PracticeAddress2"
                                                                 ,/* 6*/  "PracticeCity"
                                                                 ,/* 7*/  "PracticeState"
                                                                 ,/* 8*/  "PracticeZip"
 
                                                                 ,/* 9*/  "PracticeVoice"
                                                                 ,/*10*/  "PracticeVoiceUS"
                                                                 ,/*11*/  "PracticeFax"
                                                                 ,/*12*/  "PracticeFaxUS"
 
                                                                 ,/*13*/  "LocationName"
                                                                 ,/*14*/  "LocationFullAddress"
                                                                 ,/*15*/  "LocationCityStateZip"
                                                                 ,/*16*/  "LocationAddress1"
                                                                 ,/*17*/  "LocationAddress2"
                                                                 ,/*18*/  "LocationCity"
                                                                 ,/*19*/  "LocationState"
                                                                 ,/*20*/  "LocationZip"
 
                                                                 ,/*21*/  "LocationVoice"
                                                                 ,/*22*/  "LocationVoiceUS"
                                                                 ,/*23*/  "LocationFax"
                                                                 ,/*24*/  "LocationFaxUS"
 
                                                                 ,/*25*/  "EncounterNumber"
                                                                 ,/*26*/  "EncounterDate"
                                                                 ,/*27*/  "EncounterTime"
                                                                 ,/*28*/  "EncounterDateTime"
 
                                                                 ,/*29*/  "ProviderFirstName"
                                                                 ,/*30*/  "ProviderLastName"
                                                                 ,/*31*/  "ProviderMiddleName"
                                                                 ,/*32*/  "ProviderFullName"
                                                                 ,/*33*/  "ProviderDegree"
 
                                                                 ,/*34*/  "PatientFirstName"
                                                                 ,/*35*/  "PatientLastName"
                                                                 ,/*36*/  "PatientMiddleName"
                                                                 ,/*37*/  "PatientFullName"
 
                                                                 ,/*38*/  "MedicalRecordNumber"
                                                              };


        #region Page Logic

        /// <summary>
        /// GetPageTagValues
        /// </summary>
        /// <param name="practiceId"></param>
        /// <param name="locationId"></param>
        /// <param name="providerId"></param>
        /// <param name="medRecNumber"></param>
        /// <param name="note"></param>
        /// <param name="encounter"></param>
        /// <param name="person"></param>
        /// <returns></returns>
        private static string[] GetPageTagValues(string practiceId,
                                                 Guid locationId,
                                                 Guid providerId,
                                                 string medRecNumber,
                                                 string note,
                                                 PatientEncounter encounter,
                                                 Person person)
        {
            // Each lookup uses SingleOrDefault on a cached list: no match gives null, and more
            // than one match throws InvalidOperationException. The null provider case is handled
            // further down.
            Practice practice = ListCache.Lists.Practices.Where(p => practiceId == p.PracticeId).SingleOrDefault();
            Location location = ListCache.Lists.Locations.Where(ll => locationId == ll.LocationId).SingleOrDefault();
            Provider provider = ListCache.Lists.Providers.Where(p => providerId == p.ProviderId).SingleOrDefault();
            // Stored in a thread-static field so UpdateDates can use the encounter's time zone after
            // the merge. Each thread keeps its own value, so documents built at once on different
            // threads keep their own time zone.
            tempTimeZone = encounter.EncounterTimestampTimeZone;
            // Converted once here for EncounterDateTime at index 28; GetServerDateTime localizes
            // the encounter timestamp into the encounter's own time zone through a database call.
            string encounterTimestampWithTimeZone = GetServerDateTime(encounter.EncounterTimestamp, encounter.EncounterTimestampTimeZone);

            // Sized from the tag array so values line up index for index with m_documentTags,
            // whose numbered comments are these indexes; any slot left unassigned stays null.
            string[] pageTagValues = new string[m_documentTags.Length];

            // note, practice and location
            pageTagValues[0] = String.IsNullOrEmpty(note) ? String.Empty : note;

            // Plain tags copy the field and turn null into an empty string; the composite tags for
            // full address and city/state/zip are built by Formatter from the same fields.
            pageTagValues[1] = String.IsNullOrEmpty(practice.PracticeName) ? String.Empty : practice.PracticeName;
            pageTagValues[2] = Formatter.ToFullAddress(practice.AddressLine1, practice.AddressLine2, practice.City, practice.State, practice.ZipCode);
            pageTagValues[3] = Formatter.ToCityStateZip(practice.City, practice.State, practice.ZipCode);
            pageTagValues[4] = String.IsNullOrEmpty(practice.AddressLine1) ? String.Empty : practice.AddressLine1;
            pageTagValues[5] = String.IsNullOrEmpty(practice.AddressLine2) ? String.Empty : practice.AddressLine2;
            pageTagValues[6] = String.IsNullOrEmpty(practice.City) ? String.Empty : practice.City;
            pageTagValues[7] = String.IsNullOrEmpty(practice.State) ? String.Empty : practice.State;
            pageTagValues[8] = String.IsNullOrEmpty(practice.ZipCode) ? String.Empty : practice.ZipCode;
            pageTagValues[9] = String.IsNullOrEmpty(practice.PhoneNumber) ? String.Empty : practice.PhoneNumber;
            // Index 9 keeps the number as stored, while index 10 holds Formatter's US-style
            // version of it; the fax pair at 11 and 12 follows the same pattern.
            pageTagValues[10] = Formatter.ToUSPhoneNumber(practice.PhoneNumber);
            pageTagValues[11] = String.IsNullOrEmpty(practice.FaxNumber) ? String.Empty : practice.FaxNumber;
            pageTagValues[12] = Formatter.ToUSPhoneNumber(practice.FaxNumber);

            // Location tags 13 to 24 mirror practice tags 1 to 12 in the same order and with the
            // same null handling.
            pageTagValues[13] = String.IsNullOrEmpty(location.LocationName) ? String.Empty : location.LocationName;
            pageTagValues[14] = Formatter.ToFullAddress(location.AddressLine1, location.AddressLine2, location.City, location.State, location.ZipCode);
            pageTagValues[15] = Formatter.ToCityStateZip(location.City, location.State, location.ZipCode);
            pageTagValues[16] = String.IsNullOrEmpty(location.AddressLine1) ? String.Empty : location.AddressLine1;
            pageTagValues[17] = String.IsNullOrEmpty(location.AddressLine2) ? String.Empty : location.AddressLine2;
            pageTagValues[18] = String.IsNullOrEmpty(location.City) ? String.Empty : location.City;
            pageTagValues[19] = String.IsNullOrEmpty(location.State) ? String.Empty : location.State;
            pageTagValues[20] = String.IsNullOrEmpty(location.ZipCode) ? String.Empty : location.ZipCode;
            pageTagValues[21] = String.IsNullOrEmpty(location.PhoneNumber) ? String.Empty : location.PhoneNumber;
            pageTagValues[22] = Formatter.ToUSPhoneNumber(location.PhoneNumber);
            pageTagValues[23] = String.IsNullOrEmpty(location.FaxNumber) ? String.Empty : location.FaxNumber;
            pageTagValues[24] = Formatter.ToUSPhoneNumber(location.FaxNumber);

            // encounter
            pageTagValues[25] = encounter.EncounterNumber.ToString();
            // Date only, from the raw encounter timestamp with the pattern MM/dd/yyyy and no time
            // zone conversion.
            pageTagValues[26] = encounter.EncounterTimestamp.Date.ToString("MM/dd/yyyy");
            // Uses the default TimeSpan formatting, so a time of day of 14:05:30 becomes
            // "14:05:30", with any fractional seconds appended after a dot.
            pageTagValues[27] = encounter.EncounterTimestamp.TimeOfDay.ToString();
            // Unlike indexes 26 and 27, this value has been converted to the encounter's time zone
            // by GetServerDateTime.
            pageTagValues[28] = encounterTimestampWithTimeZone;

            // provider
            if (provider != null)
            {
                // When no provider matches, slots 29 to 33 are never assigned and stay null.
                pageTagValues[29] = String.IsNullOrEmpty(provider.FirstName) ? String.Empty : provider.FirstName;
                pageTagValues[30] = String.IsNullOrEmpty(provider.LastName) ? String.Empty : provider.LastName;
                pageTagValues[31] = String.IsNullOrEmpty(provider.MiddleName) ? String.Empty : provider.MiddleName;
                // Formatter's full name is followed by ", " and the degree only when a degree is
                // present; with degree MD the suffix is ", MD", and without one nothing is
                // appended.
                pageTagValues[32] = Formatter.ToFullName(provider.LastName, provider.FirstName, provider.MiddleName) + (!String.IsNullOrEmpty(provider.Degree) ? ", " + provider.Degree : String.Empty);
                pageTagValues[33] = String.IsNullOrEmpty(provider.Degree) ? String.Empty : provider.Degree;
            }

            // patient
            pageTagValues[34] = String.IsNullOrEmpty(person.FirstName) ? String.Empty : person.FirstName;
            pageTagValues[35] = String.IsNullOrEmpty(person.LastName) ? String.Empty : person.LastName;
            pageTagValues[36] = String.IsNullOrEmpty(person.MiddleName) ? String.Empty : person.MiddleName;
            // The patient name tags come from the Person record; the medical record number in slot
            // 38 comes from the Patient record that the caller read.
            pageTagValues[37] = Formatter.ToFullName(person.LastName, person.FirstName, person.MiddleName);
            pageTagValues[38] = String.IsNullOrEmpty(medRecNumber) ? String.Empty : medRecNumber;

            return pageTagValues;
        }

        /// <summary>
        /// Replaces the result of every DATE and TIME field with the current date and time
        /// in the encounter's time zone.
        /// </summary>
        /// <param name="doc"></param>
        private static void UpdateDates(Document doc)
        {
            // The deep search (true) collects every FieldStart at any depth in the document, not
            // only the direct children.
            NodeCollection fieldStarts = doc.GetChildNodes(NodeType.FieldStart, true);

            foreach (FieldStart fieldStart in fieldStarts)
            {
                // Only TIME and DATE fields are rewritten; every other field keeps the result it
                // already had after the merge.
                if (fieldStart.FieldType == FieldType.FieldTime || fieldStart.FieldType == FieldType.FieldDate)
                {
                    // Walks siblings from the field start through the field code to the
                    // FieldSeparator; the field result begins right after it.
                    Node node = fieldStart;

                    // skip the field code
                    while (node.NodeType != NodeType.FieldSeparator)
                    {
                        node = node.NextSibling;
                    }

                    // node is now the first node of the field result; it is treated as a Run and
                    // receives the whole formatted date and time.
                    node = node.NextSibling;

                    // Uses the current server time, converted with the time zone that
                    // GetPageTagValues stored for this thread. Each DATE or TIME field makes its
                    // own database call.
                    string serverDateTime = GetServerDateTime(DateTime.Now, tempTimeZone);
                    ((Run)node).Text = serverDateTime;

                    // clear the rest of the field result
                    node = node.NextSibling;
                    // The remaining runs up to FieldEnd are blanked, so the field result shows
                    // only the text written above.
                    while (node.NodeType != NodeType.FieldEnd)
                    {
                        ((Run)node).Text = "";
                        node = node.NextSibling;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a date to the given time zone and formats it.
        /// </summary>
        /// <param name="inputDate"></param>
        /// <param name="referenceId"></param>
        /// <returns></returns>
        private static string GetServerDateTime(DateTime inputDate, int referenceId = 704)
        {
            DateTime localizedDate = DateTime.MinValue;
            string timeZoneName = String.Empty;

            // A new DatabaseClient is created on every call, built from the process instance and
            // the main database driver and connection string settings.
            DatabaseClient databaseClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
            // The helper writes the date localized for referenceId into the out parameters,
            // replacing the defaults set above.
            databaseClient.TimeZoneDbHelper.GetLocalizedInfo(inputDate, referenceId, out localizedDate, out timeZoneName);

            // Uses a 12-hour clock with AM/PM: a localized time of 14:05 gives the time part
            // "02:05 PM" after the date and a comma. The time zone name is not part of the output.
            return localizedDate.ToString("MM/dd/yyyy, hh:mm tt");
        }

        #endregion

        /// <summary>
        /// Builds the phone call document for a patient encounter from the phone call template.
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="practiceId"></param>
        /// <param name="locationId"></param>
        /// <param name="providerId"></param>
        /// <param name="personId"></param>
        /// <param name="note"></param>
        /// <param name="encounter"></param>
        /// <returns></returns>
        public MemoryStream PreparePhoneCallDocument(string enterpriseId, string practiceId, Guid locationId, Guid providerId, Guid personId, string note, PatientEncounter encounter)
        {
            // Both the template folder and the temp folder are resolved under the application base
            // directory.
            string templatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PhoneTemplate");
            string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");

            // A missing template folder throws an ApplicationException that names the expected
            // path, while a missing Temp folder is simply created.
            if (!Directory.Exists(templatePath))
            {
                throw new ApplicationException(String.Format("The path where the phone call template should be located is missing {0}", templatePath));
            }

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            // a practice specific template takes precedence over the common one
            string templateFile = Path.Combine(templatePath, phoneTemplateFileName);
            // The practice-specific name is practiceId prefixed to the common name, so practiceId
            // "12" gives "12PhoneCallTemplate.doc". If that file exists, the common template is
            // not required; otherwise the common one must exist or an ApplicationException is
            // thrown.
            if (File.Exists(Path.Combine(templatePath, practiceId + phoneTemplateFileName)))
            {
                templateFile = Path.Combine(templatePath, practiceId + phoneTemplateFileName);
            }
            else if (!File.Exists(templateFile))
            {
                throw new ApplicationException(String.Format("The template for the phone call document is missing {0}", templateFile));
            }

            License license = new License();
            // The Aspose.Words license is applied from a file in the base directory on every call,
            // before the template is loaded.
            license.SetLicense(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aspose.Words.lic"));

            LoadOptions loadOptions = new LoadOptions();
            // Auto lets Aspose.Words detect the template's format when loading.
            loadOptions.LoadFormat = LoadFormat.Auto;
            Document document = new Document(templateFile, loadOptions);

            string medRecNumber = String.Empty;
            Patient patient;
            Person person;

            IPatientDataAccess patientDataAccess = CreateService<IPatientDataAccess>();
            // The service is disposed only if it implements IDisposable; otherwise the as-cast
            // yields null and the using block disposes nothing.
            using (patientDataAccess as IDisposable)
            {
                // Patient and Person are both fetched by personId with Guid.Empty as the second
                // argument; the patient record supplies only the medical record number.
                patient = patientDataAccess.Get(personId, Guid.Empty);
                medRecNumber = patient.MedRecNumber;
            }

            IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>();
            using (personDataAccess as IDisposable)
            {
                person = personDataAccess.Get(personId, Guid.Empty);
            }

            // GetPageTagValues runs as an argument here and sets tempTimeZone before the merge
            // fills each field named by tag i with value i.
            document.MailMerge.Execute(m_documentTags, GetPageTagValues(practiceId, locationId, providerId, medRecNumber, note, encounter, person));
            // Must run after the merge call on the same thread, because it reads the thread-static
            // time zone that GetPageTagValues has just stored.
            UpdateDates(document);

            MemoryStream stream = new MemoryStream();
            // The document is saved in Word Doc format into a new MemoryStream, which is handed to
            // the caller.
            document.Save(stream, SaveFormat.Doc);
            return stream;
        }

        #endregion

        /// <summary>
        /// There is nothing to release here; the data access services are disposed inside
        /// PreparePhoneCallDocument.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
