/*
 * One serialized confirmation entry: the item's id and description, whether it can be selected,
 * and the action taken on it.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api
{
    [DataContract]
    public class ConfirmationMessage
    {
        [DataMember]
        public bool ItemSelectable { get; set; }

        [DataMember]
        public Guid ItemId { get; set; }

        [DataMember]
        public string ItemDescription { get; set; }

        [DataMember]
        public ConfirmationAction ConfirmationAction { get; set; }
    }
}
