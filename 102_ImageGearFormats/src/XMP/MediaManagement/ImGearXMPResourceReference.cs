using System.Collections.Generic;

namespace ImageGear.Formats.XMP.MediaManagement
{
   /// <summary>
   ///		Summary:
   ///			Provides XMP resource reference access.
   ///		Remarks:
   ///			This class is a resource reference within basic XMP metadata.
   /// </summary>
   public class ImGearXMPResourceReference : ImGearXMPStructure
   {
      /// <summary>
      /// The type URI is used to look up the namespace prefix for stRef fields.
      /// StructResourceReferencePrefix is the fallback when that lookup finds none.
      /// </summary>
      internal const string StructResourceReferenceType = "http://ns.adobe.com/xap/1.0/sType/ResourceRef#";
      internal const string StructResourceReferencePrefix = "stRef";

      /// <summary>
      /// Each field stays null until it is set or loaded; null means the field is absent, and
      /// GetKeyValues leaves it out.
      /// </summary>
      ImGearXMPString instanceID;
      ImGearXMPString documentID;
      ImGearXMPString versionID;
      ImGearXMPString renditionClass;
      ImGearXMPString renditionParams;
      ImGearXMPString manager;
      ImGearXMPString managerVariant;
      ImGearXMPString manageTo;
      ImGearXMPString manageUI;

      #region /// Public Constructors ///

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <see cref="ImGearXMPResourceReference"/> class.
      ///		Returns:
      ///			A new instance of the <see cref="ImGearXMPResourceReference"/> class.
      /// <remarks>
      ///		Creates a new <c>ImGearXMPResourceReference</c> instance.
      /// </remarks>
      ///	</summary>
      public ImGearXMPResourceReference()
      {
      }

      /// <summary>
      /// Fills the fields straight from the pairs. Keys not listed below are ignored, and when a
      /// key repeats, the last pair wins. Callers pass a non-null array.
      /// </summary>
      internal ImGearXMPResourceReference(ImGearXMPKeyValue[] keyValues)
      {
         for (int i = 0; i < keyValues.Length; i++)
         {
            // String switch matching is case-sensitive, so keys must use the exact lowerCamel
            // spelling that GetKeyValues writes.
            switch (keyValues[i].Key)
            {
               case "instanceID":
                  instanceID = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "documentID":
                  documentID = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "versionID":
                  versionID = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "renditionClass":
                  renditionClass = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "renditionParams":
                  renditionParams = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "manager":
                  manager = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "managerVariant":
                  managerVariant = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "manageTo":
                  manageTo = new ImGearXMPString(keyValues[i].Value);
                  break;
               case "manageUI":
                  manageUI = new ImGearXMPString(keyValues[i].Value);
                  break;

            }
         }
      }

      #endregion

      #region /// Public Properties ///

      /// <summary>
      /// Summary:   
      ///     {xmpMM:InstanceID}
      ///		Gets or sets The ID of the original document that is used for the resource, as specified in the referenced resource's xmpMM:InstanceID property.
      /// </summary>
      public ImGearXMPString InstanceID
      {
         // The property returns and stores the same instance; no copy is made.
         get { return instanceID; }
         set { instanceID = value; }
      }

      /// <summary>
      ///		Summary:
      ///     {xmpMM:DocumentID}
      ///			Gets or sets The ID of the original document, as specified in the referenced resource's xmpMM:DocumentID property.
      /// </summary>
      public ImGearXMPString DocumentID
      {
         get { return documentID; }
         set { documentID = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:VersionID}
      ///		Gets or sets The version of the document, as specified in the referenced resource's xmpMM:VersionID property.
      /// </summary>
      public ImGearXMPString VersionID
      {
         get { return versionID; }
         set { versionID = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:RenditionClass}
      ///		Gets or sets The rendition class name for this resource.
      /// </summary>
      public ImGearXMPString RenditionClass
      {
         get { return renditionClass; }
         set { renditionClass = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:RenditionParams}
      ///		Gets or sets A further rendition class - or other supplemental information ('Renditions that need Params' - for example, the crop coordinates within a parent document).
      /// </summary>
      public ImGearXMPString RenditionParams
      {
         get { return renditionParams; }
         set { renditionParams = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:Manager}
      ///		Gets or sets The name of a media asset manager (DAM) that controls the referenced resource.
      /// </summary>
      public ImGearXMPString Manager
      {
         get { return manager; }
         set { manager = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:ManagerVariant}
      ///		Gets or sets If this property is not empty, the referenced resource is managed by a media asset manager(DAM). You can use this property to store the variant of the asset manager’s user interface, for example a specialized UI for a particular media type or application.
      /// </summary>
      public ImGearXMPString ManagerVariant
      {
         get { return managerVariant; }
         set { managerVariant = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:ManageTo}
      ///		Gets or sets An internal identifier that can be used to locate the referenced resource in the media asset manager that controls it.
      /// </summary>
      public ImGearXMPString ManageTo
      {
         get { return manageTo; }
         set { manageTo = value; }
      }

      /// <summary>
      /// Summary:   
      ///     {xmpMM:ManageUI}
      ///		Gets or sets A URI that can be used to access information about the referenced resource in the media asset manager that controls it.
      /// </summary>
      public ImGearXMPString ManageUI
      {
         get { return manageUI; }
         set { manageUI = value; }
      }
      #endregion

      internal override void SetStringValue(string str)
      {
      }

      internal override void SetKeyValues(ImGearXMPKeyValue[] keyValues)
      {
      }

      /// <summary>
      /// Emits pairs in a fixed order and only for non-null fields. For example, with only
      /// documentID and manager set, the result holds two pairs: "documentID", then "manager".
      /// </summary>
      internal override ImGearXMPKeyValue[] GetKeyValues()
      {
         List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();
         if (instanceID != null)
            list.Add(new ImGearXMPKeyValue("instanceID", instanceID.Value));

         if (documentID != null)
            list.Add(new ImGearXMPKeyValue("documentID", documentID.Value));

         if (versionID != null)
            list.Add(new ImGearXMPKeyValue("versionID", versionID.Value));

         if (renditionClass != null)
            list.Add(new ImGearXMPKeyValue("renditionClass", renditionClass.Value));

         if (renditionParams != null)
            list.Add(new ImGearXMPKeyValue("renditionParams", renditionParams.Value));

         if (manager != null)
            list.Add(new ImGearXMPKeyValue("manager", manager.Value));

         if (managerVariant != null)
            list.Add(new ImGearXMPKeyValue("managerVariant", managerVariant.Value));

         if (manageTo != null)
            list.Add(new ImGearXMPKeyValue("manageTo", manageTo.Value));

         if (manageUI != null)
            list.Add(new ImGearXMPKeyValue("manageUI", manageUI.Value));

         // Returns null rather than an empty array when no field is set, so a reference with no
         // fields is passed on the same way as no reference at all.
         if (list.Count > 0)
            return list.ToArray();

         return null;

      }
   }
}
