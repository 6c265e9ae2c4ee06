using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using System.Web;
using ImageGear.Web;
using ImageGear.Core;

#region Namespace A

namespace A
{
#region InternalClass ReflectedImageComponent

/// <summary>
/// Wraps a component found by reflection in an assembly. Every call is forwarded through reflection
/// once DiscoverComponent has found the component's type.
/// </summary>
internal class ReflectedImageComponent : IImageComponent

    {   // class
        #region PrivateFields

        private object _component;
        private Assembly _assembly;
        private Type _componentType;  // class definition
        private List<MemberSignature> _dllMembers;
        private List<MemberSignature> _referenceMembers;
        private ImagingLog _log;
        private bool _allMembersMatched;
        private ConstructorInfo _constructor;
        private ImageComponentData _imageComponentData;

    #endregion PrivateFields
    #region PublicConstructors

        internal ReflectedImageComponent(Assembly assembly)
        {
            _assembly = assembly;
            _dllMembers = new List<MemberSignature>(1);
            _referenceMembers = new List<MemberSignature>(1);
            _log = ImagingLog.GetInstance();
            _imageComponentData = new ImageComponentData();
            InitializeMemberNames();
        }   // End of ReflectedImageComponent constructor

    #endregion PublicConstructors

    #region IImageComponent Members
        public PegasusComponentData ImageDataRequest
        {
            get
            {
                return _imageComponentData;
            }
            set
            {
                // The cast throws if the value is any other PegasusComponentData subtype.
                _imageComponentData = (ImageComponentData)value;
            }
        }

        public bool IsControlLicensed
        {
            get
            {
                // Until a component type is discovered, the getter reports unlicensed and the
                // setter does nothing.
                if (_componentType != null)
                {
                    PropertyInfo property = _componentType.GetProperty("IsControlLicensed");
                    return (bool)property.GetValue(_component, null);
                }
                return false;
            }
            set
            {
                if (_componentType != null)
                {
                    PropertyInfo property = _componentType.GetProperty("IsControlLicensed");
                    property.SetValue(_component, value, null);
                }
            }
        }

        /// <summary>
        /// Copies the request data into the component's own request object, runs its PerformTask,
        /// and returns that result. It returns -1 when no component type was found.
        /// </summary>
        public int PerformTask()
        {
            if (_componentType != null)
            {
                PropertyInfo p;
                MethodInfo m;
                p = _componentType.GetProperty("ImageDataRequest");
                Object incoming_data = p.GetValue(_component, null);

                // The component's request object must be filled in before the task runs, because
                // the task reads its inputs from it.
                ComponentToImGearDataConvert(incoming_data, _imageComponentData);

                m = _componentType.GetMethod("PerformTask");
                int retVal = (int)m.Invoke(_component, null);

                PegasusComponentData icd = ImGearToComponentDataConvert(incoming_data, _imageComponentData);

                return retVal;
            }
            return -1;
        }
        public void Shutdown()
        {
            if (_componentType != null)
            {
                MethodInfo m;
                m = _componentType.GetMethod("Shutdown");
                m.Invoke(_component, null);
            }
        }
        public int PerformUnlicensedTask(ImageComponentData imageComponentdata)
        {
            if (_componentType != null)
            {
                MethodInfo m;
                m = _componentType.GetMethod("PerformUnlicensedTask");
                return (int)m.Invoke(_component, new object[] { imageComponentdata });
            }
            // Returns 0, not -1, when no component type was found.
            return 0;
        }

        public IImageComponent GetImageComponent()
        {
            return this;
        }
    #endregion

    #region InternalMethods

        /// <summary>
        /// Returns true only when a single type in the assembly matched every reference signature.
        /// </summary>
        internal bool DiscoverComponent()
        {
            EnumerateManagedDllForReferenceImGearPegasusMembers();
            return _allMembersMatched;
        }

        /// <summary>
        /// Requires DiscoverComponent to have succeeded and the type to have a public parameterless
        /// constructor; otherwise a null type or constructor makes this throw.
        /// </summary>
        internal void CreateInstance()
        {
            _constructor = _componentType.GetConstructor(new Type[0]); // parameterless constructor
            _component = _constructor.Invoke(null);
        }

    #endregion InternalMethods

        #region PrivateMethods

    /// <summary>
    /// helper function
    /// </summary>
    /// <param name="referenceMember"></param>
    /// <param name="dllMember"></param>
    /// <returns></returns>
    private bool Permute(string referenceMember, string dllMember)
    {
        // Tokens are compared position by position. The DLL signature may have extra trailing
        // tokens, but every reference token must match or be an accepted type pair.
        bool retVal = false;

        if (string.IsNullOrEmpty(referenceMember) || string.IsNullOrEmpty(dllMember))
            return retVal;

        List<string> referenceTokens = ExtractMemberInfoNames(referenceMember);
        List<string> dllTokens = ExtractMemberInfoNames(dllMember);

        if (referenceTokens == null || dllTokens == null)
            return retVal;

        // Note use for loop and not foreach loop, in order to index in parallel, from zero for both lists
        if (dllTokens.Count < referenceTokens.Count)
            return retVal;

        for (int i = 0; i < referenceTokens.Count; i++)
        {
            if (dllTokens[i] != referenceTokens[i])
            {
                // Accepted pairs are IntPtr for Int64, String for StringBuilder, Void for
                // HandleRef, and Int64 for Int32. Each pair is one-way: the DLL type goes on the
                // left and the reference type on the right.
                if (
                   ("IntPtr".Equals(dllTokens[i], StringComparison.OrdinalIgnoreCase) &&
                    "Int64".Equals(referenceTokens[i], StringComparison.OrdinalIgnoreCase)) ||
                   ("String".Equals(dllTokens[i], StringComparison.OrdinalIgnoreCase) &&
                    "StringBuilder".Equals(referenceTokens[i], StringComparison.OrdinalIgnoreCase)) ||
                   ("Void".Equals(dllTokens[i], StringComparison.OrdinalIgnoreCase) &&
                    "HandleRef".Equals(referenceTokens[i], StringComparison.OrdinalIgnoreCase)) ||
                   ("Int64".Equals(dllTokens[i], StringComparison.OrdinalIgnoreCase) &&
                    "Int32".Equals(referenceTokens[i], StringComparison.OrdinalIgnoreCase))
                    )
                    continue ;
                return false ;
            }
        }

        return true;
    }    // End of Permute()

    /// <summary>
    /// helper function
    /// </summary>
    private void InitializeMemberNames()
    {

        // The numbers are the members' ids. A type qualifies only when each of these signatures is
        // matched by one of its public members.
        _referenceMembers.Add(new MemberSignature(0, "Void __thiscall ImGearPegasusCOM::ImGearPegasus::__ctor(void)"));
        _referenceMembers.Add(new MemberSignature(1, "void(__clrcall *)(::ImageGear::Web::PegasusComponentData ^)"));
        _referenceMembers.Add(new MemberSignature(2, "virtual int __clrcall ImGearPegasusCOM::ImGearPegasus::PerformTask(void)"));
        _referenceMembers.Add(new MemberSignature(6, "int __clrcall ImGearPegasusCOM::ImGearPegasus::PerformLicensedTask(::System::Web::Management::HealthMonitoringSectionHelper ^)"));
        _referenceMembers.Add(new MemberSignature(7, "void __clrcall ImGearPegasusCOM::ImGearPegasus::ProcessRequest(::System::Web::HttpContext ^)"));

    }    // End of InitializeMemberNames()

    /// <summary>
    /// helper function
    /// </summary>
    /// <param name="example"></param>
    /// <returns></returns>
    private bool MatchArrayMember(MemberSignature example)
    {
        // look at the 'reference' member function vector to see if a match can be found that permutes a dll member declaration
        foreach (MemberSignature ems in _referenceMembers)
        {
            // Each reference entry can be claimed by only one member, and a member claims the
            // first unmatched entry it fits.
            if (ems.Matched == false)
                if (Permute(ems.Signature, example.Signature))
                {
                    ems.Matched = true;
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// this is the tokenizer used to do intramember tests.
    /// </summary>
    /// <param name="memberName"></param>
    private List<string> ExtractMemberInfoNames(string memberName)
    {
        // Splits on spaces, commas and parentheses, so the empty strings left by adjacent
        // separators are skipped below.
        string[] Tokens = memberName.Split(new char[] { ' ', ',', '(', ')' });
        if (Tokens.Length < 1)
            return null;

        List<string> tokensList = new List<string>(1);

        foreach (string at in Tokens)
        {
            if (string.IsNullOrEmpty(at))
                continue;
            // Namespace-qualified names are reduced to their last segment. For example,
            // "System.String" becomes "String", so qualified and short names compare equal.
            if (at.Contains('.'))
            {
                // only add the last token
                int length = at.LastIndexOf('.') + 1;
                string at_1 = at.Remove(0, length);
                // A token ending in a dot leaves an empty remainder, which is dropped.
                if (at_1.Length > 0)
                    tokensList.Add(at_1);
            }
            else tokensList.Add(at);
        }
        return tokensList;

    }    // End of ExtractMemberInfoNames()

    /// <summary>
    /// checks whether every reference member has been matched.
    /// </summary>
    /// <returns></returns>
    private bool TestAllMemberFunctions()
    {
        // Matched flags build up across one type's members. If any entry is unmatched they are all
        // cleared, so the next type starts fresh.
        foreach (MemberSignature ms in _referenceMembers)
        {
            if (!ms.Matched)
            {
                // reset all matching last time
                foreach (MemberSignature ems in _referenceMembers)
                    ems.Matched = false;

                return false;
            }
        }

        _allMembersMatched = true;
        return _allMembersMatched;

    }    // End of TestAllMemberFunctions()

    /// <summary>
    /// searches the loaded modules of the assembly for the type that holds all reference members.
    /// </summary>
    /// <returns></returns>
    private int EnumerateManagedDllForReferenceImGearPegasusMembers()
    {
        // ok see if what we were called for is present

        try
        {
            foreach (Module module in _assembly.GetLoadedModules())
            {
                Type[] tds = module.GetTypes();

                foreach (Type td in tds)
                {
                    string nameDll = td.Name;
                    // Types with these names are never treated as candidates.
                    if (string.Equals(nameDll, "OutputFormatConversion", StringComparison.Ordinal))
                        continue;
                    if (string.Equals(nameDll, "ProtectTagsImplement", StringComparison.Ordinal))
                        continue;
                    if (string.Equals(nameDll, "SafetyManager", StringComparison.Ordinal) ||
                        string.Equals(nameDll, "SafetyRuntimePermissions", StringComparison.Ordinal) ||
                        string.Equals(nameDll, "ImageComponent", StringComparison.Ordinal)
                        )
                        continue;
                    if (string.Equals(nameDll, "PegasusModules", StringComparison.Ordinal))
                        continue;
                    if (string.Equals(nameDll, "SafePegasusHandle", StringComparison.Ordinal))
                        continue;
                    if (string.Equals(nameDll, "WMIClassHolder", StringComparison.Ordinal))
                        continue;

                    {
                        BindingFlags ImGearFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
                        MemberInfo[] ManagedPegasusMembers = td.GetMembers(ImGearFlags);

                        foreach (MemberInfo mi in ManagedPegasusMembers)
                        {
                            MemberSignature ms = new MemberSignature(mi.MemberType.ToString(), mi.ToString());

                            //this will look at the type already in the vector and figure out if it
                            //permutes itself with an element of the vector
                            bool success = MatchArrayMember(ms);

                            // Every scanned member is recorded, whether or not it matched.
                            _dllMembers.Add(ms);
                        }

                        //test if all reference member got matched up, because
                        // this call will also set the matched flag
                        if (TestAllMemberFunctions())
                        {
                            // The first type whose members match all reference entries becomes the
                            // component type.
                            _componentType = td;
                            break;
                        }
                    }
                }
                if (_componentType != null)
                    break;
            }
        }
        catch (System.Reflection.ReflectionTypeLoadException rtle)
        {
            // A type load failure ends the scan and leaves the component type unset. The loader
            // exceptions are then logged one by one.
            if (_log != null)
            {
                int code = 999;
                string innerMessage = rtle.InnerException != null ? rtle.InnerException.Message : rtle.Message;
                string message = string.Format(CultureInfo.InvariantCulture,
                    "one or more .NET assemblies failed to load, exception message:\n{0}\n", innerMessage);
                _log.LogError(code, message);
                foreach (Exception rtle_e in rtle.LoaderExceptions)
                {
                    _log.LogMessage(string.Format(CultureInfo.InvariantCulture,
                        "Embedded Loader Exception message:\n{0}\n", rtle_e.Message));
                }
            }
        }

        return _dllMembers.Count;

    }    // End of EnumerateManagedDllForReferenceImGearPegasusMembers()

        /// <summary>
        /// Reads each named property from the component's object into imageComponentdata. The
        /// property names and types must exist on the component's type, or GetProperty returns null
        /// and the call throws.
        /// </summary>
        private PegasusComponentData ImGearToComponentDataConvert(object pegasusComponentData, ImageComponentData imageComponentdata)
        {
            if (pegasusComponentData != null)
            {
                Type myType = pegasusComponentData.GetType();

                PropertyInfo propertyInfo;

                // Determine the Type
                if (myType != null)
                {
                    //take each property on the incoming class and copy its value
                    // into the passed in instance based upon
                    // the inspection of the managed component class at run-time!

                    propertyInfo = myType.GetProperty("DirectoryImage");
                    imageComponentdata.DirectoryImage = (String)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("DirectoryTemp");
                    imageComponentdata.DirectoryTemp = (String)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ThreadRef");
                    imageComponentdata.ThreadRef = (Int32)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ThreadIdentity");
                    imageComponentdata.ThreadIdentity = (Int32)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("HttpContentType");
                    imageComponentdata.HttpContentType = (String)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageDestinationStream");
                    imageComponentdata.ImageDestinationStream = (Stream)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageSourceStream");
                    imageComponentdata.ImageSourceStream = (Stream)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageRequestUrl");
                    imageComponentdata.ImageRequestUrl = (Uri)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageProcessedUrl");
                    imageComponentdata.ImageProcessedUrl = (Uri)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("IsVectorOutput");
                    imageComponentdata.IsVectorOutput = (Boolean)propertyInfo.GetValue(pegasusComponentData, null);


                    propertyInfo = myType.GetProperty("ImageThumbnail");
                    // Unboxing needs the exact type: a property of any other type throws
                    // InvalidCastException.
                    imageComponentdata.ImageThumbnail = (Size)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageQuality");
                    imageComponentdata.ImageQuality = (Int32)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("PageIndex");
                    imageComponentdata.PageIndex = (Int32)propertyInfo.GetValue(pegasusComponentData, null);


                    propertyInfo = myType.GetProperty("IgContentType");
                    imageComponentdata.IgContentType = (String)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageFormat");
                    imageComponentdata.ImageFormat = (String)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageResolution");
                    imageComponentdata.ImageResolution = (SizeF)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageBitDepth");
                    imageComponentdata.ImageBitDepth = (Int32)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("Action");
                    imageComponentdata.Action = (ImageAction)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageCropBox");
                    imageComponentdata.ImageCropBox = (RectangleF)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageDimensions");
                    imageComponentdata.ImageDimensions = (Size)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("ImageScale");
                    imageComponentdata.ImageScale = (double)propertyInfo.GetValue(pegasusComponentData, null);

                    propertyInfo = myType.GetProperty("QueryOptions");
                    imageComponentdata.QueryOptions = (NameValueCollection)propertyInfo.GetValue(pegasusComponentData, null);


                }
            }
            return imageComponentdata;
        }

        /// <summary>
        /// This function does the setting of the properties on the manage object by reflection at run time
        /// </summary>
        /// <param name="pegasusComponentData"></param>
        /// <param name="imageComponentdata"></param>
        private void ComponentToImGearDataConvert(object pegasusComponentData, ImageComponentData imageComponentdata)
        {
            if (pegasusComponentData != null)
            {
                Type myType = pegasusComponentData.GetType();

                // Determine the Type
                if (myType != null)
                {
                    //take each property on the incoming class and make an
                    // appropriate setter method call in order to update the passed in instance based upon
                    // the inspection of the managed component class at run-time!
                    myType.GetProperty("DirectoryImage").SetValue(pegasusComponentData, imageComponentdata.DirectoryImage, null);
                    myType.GetProperty("DirectoryTemp").SetValue(pegasusComponentData, imageComponentdata.DirectoryTemp, null);
                    myType.GetProperty("ThreadRef").SetValue(pegasusComponentData, imageComponentdata.ThreadRef, null);
                    myType.GetProperty("ThreadIdentity").SetValue(pegasusComponentData, imageComponentdata.ThreadIdentity, null);
                    myType.GetProperty("HttpContentType").SetValue(pegasusComponentData, imageComponentdata.HttpContentType, null);
                    myType.GetProperty("ImageDestinationStream").SetValue(pegasusComponentData, imageComponentdata.ImageDestinationStream, null);
                    myType.GetProperty("ImageSourceStream").SetValue(pegasusComponentData, imageComponentdata.ImageSourceStream, null);
                    myType.GetProperty("ImageRequestUrl").SetValue(pegasusComponentData, imageComponentdata.ImageRequestUrl, null);
                    myType.GetProperty("ImageProcessedUrl").SetValue(pegasusComponentData, imageComponentdata.ImageProcessedUrl, null);
                    myType.GetProperty("IsVectorOutput").SetValue(pegasusComponentData, imageComponentdata.IsVectorOutput, null);

                    myType.GetProperty("ImageThumbnail").SetValue(pegasusComponentData, imageComponentdata.ImageThumbnail, null);
                    myType.GetProperty("ImageQuality").SetValue(pegasusComponentData, imageComponentdata.ImageQuality, null);
                    myType.GetProperty("PageIndex").SetValue(pegasusComponentData, imageComponentdata.PageIndex, null);

                    myType.GetProperty("IgContentType").SetValue(pegasusComponentData, imageComponentdata.IgContentType, null);
                    myType.GetProperty("ImageFormat").SetValue(pegasusComponentData, imageComponentdata.ImageFormat, null);
                    myType.GetProperty("ImageResolution").SetValue(pegasusComponentData, imageComponentdata.ImageResolution, null);
                    myType.GetProperty("ImageBitDepth").SetValue(pegasusComponentData, imageComponentdata.ImageBitDepth, null);
                    myType.GetProperty("Action").SetValue(pegasusComponentData, imageComponentdata.Action, null);
                    myType.GetProperty("ImageCropBox").SetValue(pegasusComponentData, imageComponentdata.ImageCropBox, null);
                    myType.GetProperty("ImageDimensions").SetValue(pegasusComponentData, imageComponentdata.ImageDimensions, null);
                    myType.GetProperty("ImageScale").SetValue(pegasusComponentData, imageComponentdata.ImageScale, null);
                    myType.GetProperty("QueryOptions").SetValue(pegasusComponentData, imageComponentdata.QueryOptions, null);

                }
            }
        }

    #endregion PrivateMethods
    }

#endregion InternalClass ReflectedImageComponent

}

#endregion Namespace A


#region Namespace ImageGear.Web

namespace ImageGear.Web
{

#region Source File ImageComponentAccess.cs

#region ComponentControl enumeration

    /// <summary>
    /// Numbered values, not flags: ImagXpress (3) equals ImageComponent | DrarivanImage, so these
    /// values must not be combined.
    /// </summary>
    internal enum ComponentControl
    {
        Unknown = 0x0000,
        ImageComponent = 0x0001,
        DrarivanImage = 0x0002,
        ImagXpress = 0x0003,
        PdfXpress = 0x0004,
    }   // End of ComponentControl enumeration

#endregion ComponentControl enumeration


#endregion Source File ImageComponentAccess.cs

    
#region Source File AlignmentType.cs

#region AlignmentVerticleModes enumeration

    /// <summary>
    /// A type used to specify the vertical alignment.
    /// </summary>
    /// <value>
    /// The <b>AlignmentVerticleModes</b> type supports the following values:
    /// </value>
    /// <list type="table">
    /// <listheader><description>Constant Name</description><description>Value</description><description>Description</description></listheader>
    ///  <item><term><b>Top</b></term><term><description>0x0000</description></term><description>This is the top vertical alignment.</description></item>
    ///  <item><term><b>Center</b></term><term><description>0x0001</description></term><description>This is the center vertical alignment.</description></item>
    ///  <item><term><b>Bottom</b></term><term><description>0x0002</description></term><description>This is the bottom vertical alignment.</description></item>
    /// </list>
    public enum AlignmentVerticleModes
    {
        /// <summary>
        /// Vertical values use the low bits and horizontal values use 0x10 and 0x20, so one
        /// vertical and one horizontal value can be OR-ed into a single value without overlap.
        /// </summary>
        Top = 0x0000,
        Center = 0x0001,
        Bottom = 0x0002,
    }   // End of AlignmentVerticleModes enumeration

#endregion AlignmentVerticleModes enumeration


#region AlignmentHorizontalModes enumeration

    /// <summary>
    /// A type used to specify the horizontal alignment.
    /// </summary>
    /// <value>
    /// The <b>AlignmentHorizontalModes</b> type supports the following values:
    /// </value>
    /// <list type="table">
    /// <listheader><description>Constant Name</description><description>Value</description><description>Description</description></listheader>
    ///  <item><term><b>Left</b></term><term><description>0x0000</description></term><description>This is the left horizontal alignment.</description></item>
    ///  <item><term><b>Center</b></term><term><description>0x0010</description></term><description>This is the center horizontal alignment.</description></item>
    ///  <item><term><b>Right</b></term><term><description>0x0020</description></term><description>This is the right horizontal alignment.</description></item>
    /// </list>
    public enum AlignmentHorizontalModes
    {
        /// <summary>
        /// For example, Center | Bottom = 0x12, and its low nibble still holds the vertical mode.
        /// </summary>
        Left = 0x0000,
        Center = 0x0010,
        Right = 0x0020,
    }   // End of AlignmentHorizontalModes enumeration

#endregion AlignmentHorizontalModes enumeration

#endregion Source File AlignmentType.cs


#region Source File FontStyles.cs

#region FontStyles enumeration

    /// <summary>
    /// Specifies style information applied to text. The values can be combined
    ///   with the logical OR operator, i.e. | (vertical bar).
    /// </summary>
    [Flags]
    public enum  FontStyles
    {
        /// <summary>Specifies regular text.</summary>
        Regular = 0x0000,
        /// <summary>Specifies bold text.</summary>
        Bold = 0x0001,
        /// <summary>Specifies italic text.</summary>
        Italic = 0x0002,
        /// <summary>Specifies underlined text.</summary>
        Underline = 0x0004,
        /// <summary>Specifies a line through the middle of the text.</summary>
        Strikeout = 0x0008,	
    }	// End of FontStyles enumeration
 
#endregion FontStyles enumeration


#region CalloutType enumeration

    /// <summary>
    /// A type used to specify the callout shape processing applied to the callout type.
    /// </summary>
    /// <value>
    /// The <b>CalloutType</b> type supports the following values:
    /// </value>
    /// <list type="table">
    /// <listheader><description>Constant Name</description><description>Value</description><description>Description</description></listheader>
    ///  <item><term><b>Line</b></term><term><description>0x0000</description></term><description>This is the callout shape processing for a line to textual entry.</description></item>
    ///  <item><term><b>Triangle</b></term><term><description>0x0001</description></term><description>This is the callout shape processing for a triangle to textual entry.</description></item>
    /// </list>
    public enum CalloutType
    {
        Line = 0x0000,
        Triangle = 0x0001,
        }   // End of CalloutType enumeration

#endregion CalloutType enumeration

#endregion Source File FontStyles.cs

}   // End of ImageGear.Web  namespace

#endregion Namespace ImageGear.Web
