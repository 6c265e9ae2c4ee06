/*
 * Defines the data contracts exchanged by the appointments service: appointment rows with patient,
 * resource and location details, a settings bundle that carries options, permissions and the
 * initial resource, appointment and status-color lists together, scheduling events, resources with
 * their kind, a success-or-error result and status-to-color pairs. Each class is a WCF data
 * contract with an explicit name and namespace, and most Appointment and Event properties also
 * carry a Column attribute naming a column. Every class implements IExtensibleDataObject so that
 * members unknown to this version survive a deserialize-and-reserialize round trip.
 */
#region Using Directives

using GalraNo.iFX.Data.Entity;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion //Using Directives

namespace GalraNo.Contract.Appointments
{
    #region Appointment

    /// <summary>
    /// The explicit Name and Namespace fix the wire contract, so renaming or moving the CLR class
    /// does not break existing clients, while changing either string does.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "Appointment")]
    public class Appointment : IExtensibleDataObject
    {
        #region Public Properties

        /// <summary>
        /// Property names and column names differ throughout, as with UniqueId here and appt_id, so
        /// trace a field to storage by the Column string, not by the property name.
        /// </summary>
        [DataMember, Column("appt_id")]
        public Guid UniqueId { get; set; }
        [DataMember, Column("event_id")]
        public Guid EventId { get; set; }
        [DataMember, Column("enc_id")]
        public Guid EncounterId { get; set; }

        // ************************************************************************
        // These two values should be the same ApptDate is the DateTime (2013-08-14 09:00:00.000)
        // while ApptDateShort is always VarChar(10) (2013-08-14)
        [DataMember, Column("appt_date")]
        public string ApptDateShort { get; set; }
        /// <summary>
        /// ApptDate carries only DataMember and no Column attribute, so nothing in this class ties
        /// it to a column; code that sets one of this pair has to set the other to keep them in
        /// step.
        /// </summary>
        [DataMember]
        public DateTime ApptDate { get; set; }
        // ************************************************************************

        // ***************************************************************************
        // BeginTime and EndTime are VarChar(5) (16:00)
        [DataMember, Column("begintime")]
        public string BeginTime { get; set; }
        /// <summary>
        /// BeginTime and EndTime are plain strings, so comparing or sorting them works only because
        /// the HH:mm form is zero-padded, e.g. "09:30" sorts before "16:00" but "9:30" would not.
        /// </summary>
        [DataMember, Column("endtime")]
        public string EndTime { get; set; }
        // ***************************************************************************

        [DataMember, Column("duration")]
        public int Duration { get; set; }

        /// <summary>
        /// Reason is read from details and Subject from event, so the names a client sees are not
        /// the column names.
        /// </summary>
        [DataMember, Column("details")]
        public string Reason { get; set; }

        [DataMember, Column("event")]
        public string Subject { get; set; }

        [DataMember, Column("workflow_room")]
        public string Room { get; set; }
        [DataMember, Column("workflow_status")]
        public string Status { get; set; }

        [DataMember, Column("cancel_ind")]
        public Boolean Cancelled { get; set; }

        /// <summary>
        /// No DataMember here sets IsRequired, so a message that omits a Guid such as PersonId or
        /// PatientPersonId deserializes to Guid.Empty, which callers must test for instead of null.
        /// </summary>
        [DataMember, Column("person_id")]
        public Guid PersonId { get; set; }
        [DataMember, Column("patient_person_id")]
        public Guid PatientPersonId { get; set; }
        [DataMember, Column("last_name")]
        public string PersonLastName { get; set; }
        [DataMember, Column("first_name")]
        public string PersonFirstName { get; set; }
        [DataMember, Column("middle_name")]
        public string PersonMiddleName { get; set; }
        /// <summary>
        /// PersonDateOfBirth is a string, not a DateTime, so its format is whatever the column
        /// yields and this class neither parses nor checks it.
        /// </summary>
        [DataMember, Column("date_of_birth")]
        public string PersonDateOfBirth { get; set; }
        [DataMember, Column("sex")]
        public string Gender { get; set; }
        [DataMember, Column("address_line_1")]
        public string AddressLine1 { get; set; }
        [DataMember, Column("address_line_2")]
        public string AddressLine2 { get; set; }
        [DataMember, Column("city")]
        public string City { get; set; }
        [DataMember, Column("state")]
        public string State { get; set; }
        [DataMember, Column("zip")]
        public string Zip { get; set; }

        [DataMember, Column("home_phone")]
        public string HomePhone { get; set; }
        [DataMember, Column("day_phone")]
        public string DayPhone { get; set; }

        [DataMember, Column("image_id")]
        public Guid ImageId { get; set; }
        /// <summary>
        /// ImageData has no Column attribute and is a byte array serialized inline, so when set it
        /// travels in full with every appointment in a returned list.
        /// </summary>
        [DataMember]
        public byte[] ImageData { get; set; }

        [DataMember, Column("rendering_provider_id")]
        public Guid ProviderId { get; set; }
        [DataMember, Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember, Column("resource_id")]
        public Guid ResourceId { get; set; }
        [DataMember, Column("description")]
        public string ResourceDescription { get; set; }

        [DataMember, Column("privacy_level")]
        public int PrivacyLevel { get; set; }

        /// <summary>
        /// IncludeInd and ExcludeInd are typed as string, so every check against them is a string
        /// comparison in which null, empty and a single space are three different values.
        /// </summary>
        [DataMember, Column("incl_ind")]
        public string IncludeInd { get; set; } // ! = include, ' ' = perferred, '|' = unavailable, false = exclude
        [DataMember, Column("excl_ind")]
        public string ExcludeInd { get; set; } // true = exclude, false or null = include

        /// <summary>
        /// DisplayColorString and Restricted carry no Column attribute, so nothing in this class
        /// ties their values to a column.
        /// </summary>
        [DataMember]
        public string DisplayColorString { get; set; }

        [DataMember]
        public Boolean Restricted { get; set; }

        [DataMember, Column("location_name")]
        public string Location { get; set; }

        #endregion //Public Properties

        #region IExtensibleDataObject
        /// <summary>
        /// ExtensionData is not a DataMember: the serializer fills it with unrecognized elements on
        /// read and writes them back on write, so fields added by a newer peer are not lost when
        /// this version echoes the object.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion //IExtensibleDataObject
    }
    #endregion //Appointment

    #region AppointmentsSettings

    /// <summary>
    /// AppointmentsSettings gathers user options, permission flags, field length limits and the
    /// starting lists into one object, so a single GetSettings reply can set up a client.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "AppointmentsSettings")]
    public class AppointmentsSettings : IExtensibleDataObject
    {
        #region Public Properties

        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public bool ShowCancelled { get; set; }
        [DataMember]
        public int RefreshInterval { get; set; }

        [DataMember]
        public bool CanViewAppointments { get; set; }
        [DataMember]
        public bool CanAddStatusColor { get; set; }
        [DataMember]
        public bool CanUpdateStatusColor { get; set; }
        [DataMember]
        public bool CanDeleteStatusColor { get; set; }

        /// <summary>
        /// These two lengths are only sent as numbers; nothing in this class checks or truncates
        /// Room or Status against them.
        /// </summary>
        [DataMember]
        public int ApptRoomMaxLength { get; set; }
        [DataMember]
        public int ApptStatusMaxLength { get; set; }

        /// <summary>
        /// Because these are IEnumerable, a deferred query assigned to them runs when the
        /// serializer enumerates it, not at assignment.
        /// </summary>
        [DataMember]
        public IEnumerable<Resource> Resources { get; set; }
        [DataMember]
        public IEnumerable<Appointment> Appointments { get; set; }
        [DataMember]
        public IEnumerable<StatusColor> StatusColors { get; set; }
        #endregion //Public Properites
    }

    #endregion //AppointmentsSettings

    #region Event
    /// <summary>
    /// Event describes a kind of appointment with its default duration, follow-on event, rule flags
    /// and colors; Appointment.EventId and Appointment.Subject use the same event_id and event
    /// columns as EventId and Name here.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "Event")]
    public class Event : IExtensibleDataObject
    {
        #region Public Properties

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember, Column("event_id")]
        public Guid EventId { get; set; }
        [DataMember, Column("event")]
        public string Name { get; set; }
        [DataMember, Column("event_short")]
        public string Abbreviation { get; set; }

        [DataMember, Column("duration")]
        public int Duration { get; set; }

        [DataMember, Column("details")]
        public string Details { get; set; }

        // Next Event (Use after appointment completion?)
        [DataMember, Column("suc_event_id")]
        public Guid SuccessorEvent { get; set; }

        // Don't show reminder to user
        [DataMember, Column("suppress_appt_reminder_ind")]
        public bool SuppressApptReminderInd { get; set; }

        /// <summary>
        /// DefaultClassId is a Guid, so an event with no default class arrives as Guid.Empty rather
        /// than null.
        /// </summary>
        [DataMember, Column("def_class_id")]
        public Guid DefaultClassId { get; set; }

        // Tell user they need to link the appointment before completing it
        [DataMember, Column("require_linked_appt_ind")]
        public bool RequireLinkedApptInd { get; set; }

        // Print outguide for this appointment
        [DataMember, Column("print_og_ind")]
        public bool PrintOutguideInd { get; set; }

        // Is this event deleted (Do not use, this event won't show up in the Get)
        [DataMember, Column("delete_ind")]
        public bool DeleteInd { get; set; } 

        // Does this event require an encounter note(?)
        [DataMember, Column("req_note_template_ind")]
        public bool RequireNoteTemplateInd { get; set; }

        // Tell user they need to update the marketing data 
        [DataMember, Column("req_marketing_data")]
        public bool RequireMarketingDataInd { get; set; }

        // Background color
        [DataMember, Column("color_code")]
        public int BackgroundColor { get; set; }
        // Foreground color
        [DataMember, Column("text_color")]
        public int ForegroundColor { get; set; }

        #endregion //Public Properites
    }
    #endregion //Event

    #region Resource

    /// <summary>
    /// Resource members carry no Column attribute, unlike Appointment and Event, so no column
    /// mapping for a Resource is declared in this class.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "Resource")]
    public class Resource : IExtensibleDataObject
    {
        #region Public Properties

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid ResourceId { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public ResourceType ResourceType { get; set; }
        [DataMember]
        public string Details { get; set; }
        [DataMember]
        public Guid ProviderId { get; set; }
        /// <summary>
        /// UserId is an Int32 while every other identifier in these contracts is a Guid, so it
        /// cannot be matched against PersonId or ProviderId.
        /// </summary>
        [DataMember]
        public Int32 UserId { get; set; }
        [DataMember]
        public Boolean DailyTemplateInd { get; set; }
        [DataMember]
        public Boolean DeleteInd { get; set; }
        [DataMember]
        public Boolean AvailHolidayInd { get; set; }
        [DataMember]
        public int Interval { get; set; }

        #endregion //Public Properites
    }

    /// <summary>
    /// EnumMember makes these values serialize by member name, so renaming Person, Place or Thing
    /// breaks the contract, and a value with no member, such as (ResourceType)5, fails to
    /// serialize.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "ResourceType")]
    public enum ResourceType : int
    {
        [EnumMember]
        Person = 0,
        [EnumMember]
        Place = 1,
        [EnumMember]
        Thing = 2
    }

    #endregion //Resource

    #region Result

    /// <summary>
    /// Result reports an outcome as data rather than a fault, so a caller must check Succeeded; the
    /// class places no rule on ErrorMessage for either outcome.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "Result")]    
    public class Result : IExtensibleDataObject
    {
        #region Public Properties

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Boolean Succeeded { get; set; }
        [DataMember]
        public String ErrorMessage { get; set; }

        #endregion //Public Properites
    }

    #endregion //Result


    #region StatusColor

    /// <summary>
    /// Status and Color are both free text, so matching a StatusColor to Appointment.Status is an
    /// exact string comparison.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Appointments", Name = "StatusColor")]
    public class StatusColor : IExtensibleDataObject
    {
        #region Public Properties

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public string Color { get; set; }

        #endregion //Public Properites
    }

    #endregion //StatusColor
}
