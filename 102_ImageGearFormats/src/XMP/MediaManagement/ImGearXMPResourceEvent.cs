using System;
using System.Collections.Generic;

namespace ImageGear.Formats.XMP.MediaManagement
{
   /// <summary>
   ///		Summary:
   ///			Provides XMP resource event access.
   ///		Remarks:
   ///			This class is a resource event within basic XMP metadata.
   /// </summary>
   public class ImGearXMPResourceEvent : ImGearXMPStructure
   {
      /// <summary>
      /// The namespace URI for the stEvt fields. The prefix constant is the fallback when no prefix
      /// is registered for this URI.
      /// </summary>
      internal const string StructResourceEventType = "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#";
      internal const string StructResourceEventPrefix = "stEvt";

      ImGearXMPString action;
      ImGearXMPString instanceID;
      ImGearXMPString parameters;
      ImGearXMPString softwareAgent;
      ImGearXMPDate when;

      #region /// Public Constructors ///

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <see cref="ImGearXMPResourceEvent"/> class.
      ///		Returns:
      ///			A new instance of the <see cref="ImGearXMPResourceEvent"/> class.
      /// <remarks>
      ///		Creates a new <c>ImGearXMPResourceEvent</c> instance.
      /// </remarks>
      ///	</summary>
      public ImGearXMPResourceEvent()
      {
      }

      /// <summary>
      /// Shares the loading path with SetKeyValues, so both ways of filling an event behave the
      /// same.
      /// </summary>
      internal ImGearXMPResourceEvent(ImGearXMPKeyValue[] keyValues)
      {
         SetKeyValues(keyValues);
      }
      #endregion

      #region /// Public Properties ///

      /// <summary>
      /// Summary:   
      ///     {stEvt:action}
      ///		Gets or sets an action that occurred - open, save, copy, derived, or saveAs.
      /// </summary>
      public ImGearXMPString Action
      {
         get { return action; }
         set { action = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stEvt:instanceID}
      ///		Gets or sets the new instance ID after the resource action.
      /// </summary>
      public ImGearXMPString InstanceID
      {
         get { return instanceID; }
         set { instanceID = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stEvt:parameters}
      ///		Gets or sets additional parameters from a resource action.
      /// </summary>
      public ImGearXMPString Parameters
      {
         get { return parameters; }
         set { parameters = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stEvt:softwareAgent}
      ///		Gets or sets the agent that performed the action, in the form of Creating-Application Version-Build on platform.
      /// </summary>
      public ImGearXMPString SoftwareAgent
      {
         get { return softwareAgent; }
         set { softwareAgent = value; }
      }
         
      /// <summary>
      /// Summary:   
      ///     {stEvt:when}
      ///		Gets or sets the time when the action occurred.
      /// </summary>
      public ImGearXMPDate When
      {
         get { return when; }
         set { when = value; }
      }
      #endregion

      internal override void SetStringValue(string str)
	  {
      }

      /// <summary>
      /// Unknown keys are skipped, and a repeated key overwrites the earlier value. Fields whose
      /// keys are missing keep their current values, so calling this on a filled object merges
      /// rather than replaces.
      /// </summary>
      internal override void SetKeyValues(ImGearXMPKeyValue[] keyValues)
      {
         for (int i = 0; i < keyValues.Length; i++)
         {
            switch (keyValues[i].Key)
            {
               case "action":
                  action = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               case "instanceID":
                  instanceID = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               case "parameters":
                  parameters = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               case "softwareAgent":
                  softwareAgent = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               // "when" is the only date field; it is parsed with ImGearXMPDate.Parse, and the
               // other fields with ImGearXMPString.Parse.
               case "when":
                  when = ImGearXMPDate.Parse(keyValues[i].Value);
                  break;

            }
         }
      }

      /// <summary>
      /// Writes the same keys that SetKeyValues reads, in a fixed order, and skips null fields. An
      /// event with no fields yields null rather than an empty array.
      /// </summary>
      internal override ImGearXMPKeyValue[] GetKeyValues()
      {
         List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();
         if (action != null)
            list.Add(new ImGearXMPKeyValue("action", action.Value.ToString()));

         if (instanceID != null)
            list.Add(new ImGearXMPKeyValue("instanceID", instanceID.Value.ToString()));

         if (parameters != null)
            list.Add(new ImGearXMPKeyValue("parameters", parameters.Value.ToString()));

         if (softwareAgent != null)
            list.Add(new ImGearXMPKeyValue("softwareAgent", softwareAgent.Value.ToString()));

         if (when != null)
            list.Add(new ImGearXMPKeyValue("when", when.ToString()));

         if (list.Count > 0)
            return list.ToArray();

         return null;
      }


      internal static ImGearXMPResourceEvent Parse(string str)
      {
          return null;
      }	
   }
}
