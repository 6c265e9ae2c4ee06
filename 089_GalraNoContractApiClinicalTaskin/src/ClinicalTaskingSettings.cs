using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalTasking;

namespace GalraNo.Contract.Api.ClinicalTasking
{
    /// <summary>
    /// Settings Object
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Api.ClinicalTasking", Name = "ClinicalTaskingSettings")]
    public class ClinicalTaskingSettings : IExtensibleDataObject
    {
        /// <summary>
        /// Extended data object.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Priority Types
        /// </summary>
        [DataMember]
        public IEnumerable<TaskPriority> Priorities { get; set; }

        /// <summary>
        /// Tab configuartion 
        /// </summary>
        [DataMember]
        public IEnumerable<TaskTab> Tabs { get; set; }

        /// <summary>
        /// Workgroup configuartion 
        /// </summary>
        [DataMember]
        public IEnumerable<TaskWorkgroup> Workgroups { get; set; }

        /// <summary>
        /// Favorite configuartion 
        /// </summary>
        [DataMember]
        public IEnumerable<TaskFavorite> Favorites { get; set; }

        /// <summary>
        /// Show Completed Tasks
        /// </summary>
        [DataMember]
        public bool ShowCompleted { get; set; }

        /// <summary>
        /// ALL Tasks Tab Id
        /// </summary>
        [DataMember]
        public Guid AllTasksTabId { get; set; }

        /// <summary>
        /// A flag representing if the attachment function is supported.
        /// </summary>
        [DataMember]
        public bool ViewAttachmentsAllowed { get; set; }
    }
}
