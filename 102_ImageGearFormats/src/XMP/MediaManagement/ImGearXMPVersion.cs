using System;
using System.Collections.Generic;

namespace ImageGear.Formats.XMP.MediaManagement
{
   /// <summary>
   ///		Summary:
   ///			Provides XMP version access.
   ///		Remarks:
   ///			This class is a Base version within basic XMP metadata.
   /// </summary>
   public class ImGearXMPVersion : ImGearXMPStructure
   {
      /// <summary>
      /// The type URI and default prefix used for the stVer fields.
      /// </summary>
      internal const string StructVersionType = "http://ns.adobe.com/xap/1.0/sType/Version#";
      internal const string StructVersionPrefix = "stVer";

      ImGearXMPString comments;
      /// <summary>
      /// The @ is needed because event is a C# keyword.
      /// </summary>
      ImGearXMPResourceEvent @event;
      ImGearXMPDate modifyDate;
      ImGearXMPString modifier;
      ImGearXMPString version;

      #region /// Public Constructors ///

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <see cref="ImGearXMPVersion"/> class.
      ///		Returns:
      ///			A new instance of the <see cref="ImGearXMPVersion"/> class.
      /// <remarks>
      ///		Creates a new <c>ImGearXMPVersion</c> instance.
      /// </remarks>
      ///	</summary>
      public ImGearXMPVersion()
      {
      }

      /// <summary>
      /// The base constructor calls the SetKeyValues override, so the fields are filled before this
      /// empty body runs.
      /// </summary>
      internal ImGearXMPVersion(ImGearXMPKeyValue[] keyValues) : base(keyValues)
      {
      }
      #endregion

      #region /// Public Properties ///
      /// <summary>
      /// Summary:   
      ///     {stVer:comments}
      ///		Gets or sets comments concerning what was changed.
      /// </summary>
      public ImGearXMPString Comments
      {
         get { return comments; }
         set { comments = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stVer:event}
      ///		Gets or sets event that triggered this version.
      /// </summary>
      public ImGearXMPResourceEvent Event
      {
         get { return @event; }
         set { @event = value; }
      }
      
      /// <summary>
      /// Summary:   
      ///    {stVer:modifyDate}
      ///		Gets or sets the modification date.
      /// </summary>
      public ImGearXMPDate ModifyDate
      {
         get { return modifyDate; }
         set { modifyDate = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stVer:modifier}
      ///		Gets or sets the modifier.
      /// </summary>
      public ImGearXMPString Modifier
      {
         get { return modifier; }
         set { modifier = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {stVer:version}
      ///		Gets or sets the version.
      /// </summary>
      public ImGearXMPString Version
      {
         get { return version; }
         set { version = value; }
      }

      #endregion

      internal override void SetStringValue(string str)
	  {
      }

      /// <summary>
      /// Same rules as the event structure: unknown keys are ignored, the last duplicate wins, and
      /// missing keys leave their fields untouched.
      /// </summary>
      internal override void SetKeyValues(ImGearXMPKeyValue[] keyValues)
      {
         for (int i = 0; i < keyValues.Length; i++)
         {
            switch (keyValues[i].Key)
            {
               case "comments":
                  comments = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               // The nested event arrives as a single string value rather than as key/value pairs,
               // so it is handed to ImGearXMPResourceEvent.Parse.
               case "event":
                  @event = ImGearXMPResourceEvent.Parse(keyValues[i].Value);
                  break;
               case "modifyDate":
                  modifyDate = ImGearXMPDate.Parse(keyValues[i].Value);
                  break;
               case "modifier":
                  modifier = ImGearXMPString.Parse(keyValues[i].Value);
                  break;
               case "version":
                  version = ImGearXMPString.Parse(keyValues[i].Value);
                  break;

            }
         }
      }

      /// <summary>
      /// Pairs come out in a fixed order with only the non-null fields; with nothing set, the
      /// result is null rather than an empty array.
      /// </summary>
      internal override ImGearXMPKeyValue[] GetKeyValues()
      {
         List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();
         if (comments != null)
            list.Add(new ImGearXMPKeyValue("comments", comments.Value.ToString()));

         if (@event != null)
            list.Add(new ImGearXMPKeyValue("event", @event.ToString()));

         if (modifyDate != null)
            list.Add(new ImGearXMPKeyValue("modifyDate", modifyDate.ToString()));

         if (modifier != null)
            list.Add(new ImGearXMPKeyValue("modifier", modifier.Value.ToString()));

         if (version != null)
            list.Add(new ImGearXMPKeyValue("version", version.Value.ToString()));

         if (list.Count > 0)
            return list.ToArray();

         return null;
      }
   }
}
