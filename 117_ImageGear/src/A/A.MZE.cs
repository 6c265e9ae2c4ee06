/*
 * Finds the first type in a given assembly whose public members match a fixed list of required
 * signatures, then drives that type through reflection behind the IImageComponent interface.
 * Construction fills the required list, and AllCoreComponentTasksFound scans the assembly and
 * records the matching type. CreateCoreComponentInstance must then run before the licensing,
 * shutdown and task members, because their reflective calls all target the instance it creates.
 * PerformTask copies the request fields into a data object held by the component, invokes the
 * component's operation and copies the fields back, so callers read the results from
 * ImageDataRequest.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace A
{
    /// <summary>
    /// A generic wrapper that locates an image component type in an
    /// assembly and invokes it by reflection.
    /// </summary>
    internal class MZE : ImageGear.Web.IImageComponent
    {
        /// <summary>
        /// The instance of the wrapped component
        /// </summary>
        private object _coreImageComponentInstance;

        /// <summary>
        /// The members the wrapped component type must provide.
        /// </summary>
        private List<MemberSignature>
            _coreImageComponentMemberList;

        /// <summary>
        /// The assembly searched for the component. 
        /// </summary>
        private Assembly _coreImageComponentAssembly;

        /// <summary>
        /// The type of the component handling this call
        /// </summary>
        private Type
            _coreImageComponentType;

        /// <summary>
        /// The members discovered in the assembly.
        /// </summary>
        private List<MemberSignature>
            _coreImageComponentTaskList;

        /// <summary>
        /// Event logger.
        /// </summary>
        private PAF
            _webServiceEventLogger;

        /// <summary>
        /// flag that all required members were found.
        /// </summary>
        private bool _coreComponentsFound;

        /// <summary>
        /// The component constructor reference
        /// </summary>
        private System.Reflection.ConstructorInfo
            _constructorInfo;

        /// <summary>
        /// The request data passed to the component
        /// </summary>
        private ImageGear.Web.ImageComponentData
            _imageComponentData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="assembly">Assembly to search for the component.</param>
        internal MZE(System.Reflection.Assembly assembly)
        {
            // look up assembly and type and score them.
            _coreImageComponentAssembly = assembly;
            // Both lists start with capacity 1 and grow as needed. The task list collects the
            // signature of every public member seen in every scanned type, so it keeps growing
            // across scans.
            _coreImageComponentTaskList = new List<MemberSignature>(1);
            _coreImageComponentMemberList = new List<MemberSignature>(1);
            // The logger is only used when a type fails to load during the scan.
            _webServiceEventLogger = PAF.D();
            _imageComponentData = new ImageGear.Web.ImageComponentData();

            // The required signatures have to exist before AllCoreComponentTasksFound scans,
            // because every discovered member is compared against this list.
            UpdateCoreTaskTable();
        }

        /// <summary>
        /// Input and output data of the request
        /// </summary>
        public ImageGear.Web.PegasusComponentData ImageDataRequest
        {
            get { return _imageComponentData; }
            // The cast requires an ImageComponentData at run time, so any other
            // PegasusComponentData object throws InvalidCastException, while null is stored as is.
            set { _imageComponentData = (ImageGear.Web.ImageComponentData)value; }
        }

        /// <summary>
        /// Whether the wrapped component is licensed
        /// </summary>
        public bool IsControlLicensed
        {
            get
            {
                // Without a discovered type, reads return false and writes are ignored. The
                // property is looked up by name on every access.
                if (_coreImageComponentType != null) {
                    PropertyInfo pInfo = _coreImageComponentType.GetProperty(UAF.GetString(110));
                    // The boxed result is unboxed to bool, so the component's property must be
                    // exactly of type bool.
                    return (bool)pInfo.GetValue(_coreImageComponentInstance, null);
                }
                return false;
            }
            set
            {
                if (_coreImageComponentType != null)
                {
                    PropertyInfo pInfo =
                        _coreImageComponentType.GetProperty(UAF.GetString(110));
                    pInfo.SetValue(_coreImageComponentInstance, value, null);
                }
            }
        }

        /// <summary>
        /// Shuts down the wrapped component.
        /// </summary>
        public void Shutdown()
        {
            // Does nothing when no type was found. Otherwise the named method is invoked with no
            // arguments on the created instance.
            if (_coreImageComponentType != null)
            {
                MethodInfo mInfo = _coreImageComponentType.GetMethod(UAF.GetString(201));
                mInfo.Invoke(_coreImageComponentInstance, null);
            }
        }

        /// <summary>
        /// Execute the wrapped component's operation.
        /// </summary>
        /// <returns>
        /// The result returned from the operation, or -1 when no component was found.
        /// </returns>
        public int PerformTask()
        {
            if (_coreImageComponentType != null)
            {
                // This property holds the component's own data object, which the two copy steps
                // below write and read in place.
                PropertyInfo pInfo = _coreImageComponentType.GetProperty(UAF.GetString(145));
                object coreImgComponent = pInfo.GetValue(
                    _coreImageComponentInstance, null);

                // set the input values.
                SetClassValues(coreImgComponent, _imageComponentData);

                // retrieve the execute method to execute the API call.
                MethodInfo mInfo = _coreImageComponentType.GetMethod(UAF.GetString(178));
                // The component's method takes no arguments, and its boxed result is unboxed
                // directly, so it must return an int.
                int result = (int)mInfo.Invoke(_coreImageComponentInstance, null);

                // get the completed data from the operation
                GetClassValues(coreImgComponent, _imageComponentData);

                // By this point the copy back has overwritten _imageComponentData with the
                // component's values, so ImageDataRequest shows the finished operation.
                return result;
            }
            // -1 means no component type was found, which differs from the 0 that
            // PerformUnlicensedTask returns in the same case.
            return -1;
        }

        /// <summary>
        /// A function to execute the operation without a 
        /// license key.
        /// </summary>
        /// <returns></returns>
        public int PerformUnlicensedTask(ImageGear.Web.ImageComponentData imageComponentdata)
        {
            // Unlike PerformTask, no fields are copied: the caller's data object is passed
            // straight to the component's method as its single argument, and that method's int
            // result is returned, or 0 when no type was found.
            if (_coreImageComponentType != null)
            {
                 // retrieve the execute method to execute the API call.
                MethodInfo mInfo = 
                    _coreImageComponentType.GetMethod(UAF.GetString(218));

                
                object[] methodParams = { imageComponentdata };
                return (int)mInfo.Invoke(_coreImageComponentInstance, methodParams);
            }
            return 0;
        }

        /// <summary>
        /// Returns this component.
        /// </summary>
        /// <returns>
        /// This instance as a ImageGear.Web.IImageComponent
        /// </returns>
        public ImageGear.Web.IImageComponent GetImageComponent()
        {
            return this;
        }

        /// <summary>
        /// Searches the assembly and tells whether all required members were found.
        /// </summary>
        /// <returns></returns>
        internal bool AllCoreComponentTasksFound()
        {
            // Every call rescans the assembly and appends to the task list again.
            // _coreComponentsFound is only ever set to true, so once a type has matched, later
            // calls keep returning true.
            CountTasks();

            return _coreComponentsFound;
        }

        /// <summary>
        /// Requires AllCoreComponentTasksFound to have returned true first, because until then
        /// _coreImageComponentType is null. The found type also needs a public parameterless
        /// constructor.
        /// </summary>
        internal void CreateCoreComponentInstance()
        {
            //// Acquire the API object constructor
            _constructorInfo = _coreImageComponentType.GetConstructor(Type.EmptyTypes);
            // Invoking with null passes no arguments, and the new object replaces any instance
            // created earlier.
            _coreImageComponentInstance = _constructorInfo.Invoke(null);
        }


        /// <summary>
        /// True when the signature parameters of both items match.
        /// </summary>
        /// <param name="coreItem">
        /// Required member signature.
        /// </param>
        /// <param name="testItem">
        /// Discovered member signature.
        /// </param>
        /// <returns></returns>
        private bool ItemFound(string coreItem, string testItem)
        {
            // An empty signature on either side counts as no match.
            if (String.IsNullOrEmpty(coreItem) || String.IsNullOrEmpty(testItem))
                return false;

            // Both signatures become tokens with namespaces removed. For example, "Void
            // Run(System.IO.Stream, Int32)" gives Void, Run, Stream, Int32.
            List<string> coreList = ExtractSignatureParams(coreItem);
            List<string> testList = ExtractSignatureParams(testItem);

            if (coreList == null || testList == null)
                return false;

            // The discovered signature needs at least as many tokens as the required one, and
            // extra trailing tokens are ignored, so the required signature only has to be a
            // prefix. For example, required Int32, Run matches discovered Int32, Run, String.
            if (testList.Count < coreList.Count)
                return false;

            for (int i = 0; i < coreList.Count; i++)
            {
                // Tokens are compared exactly and case-sensitively. A mismatch is forgiven only
                // for the four token pairs below; each pair is checked one way only (discovered
                // token against required token) and ignores case.
                if (testList[i] != coreList[i])
                {
                    if (testList[i].Equals(UAF.GetString(261), StringComparison.OrdinalIgnoreCase))
                    {
                        if (coreList[i].Equals(UAF.GetString(272), StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    if (testList[i].Equals(UAF.GetString(279), StringComparison.OrdinalIgnoreCase))
                    {
                        if (coreList[i].Equals(UAF.GetString(294), StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    if (testList[i].Equals(UAF.GetString(303), StringComparison.OrdinalIgnoreCase))
                    {
                        if (coreList[i].Equals(UAF.GetString(316), StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    if (testList[i].Equals(UAF.GetString(329), StringComparison.OrdinalIgnoreCase))
                    {
                        if (coreList[i].Equals(UAF.GetString(340), StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    // Any other differing token rejects the candidate.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills the required list with five signatures, identified 0, 1, 2, 6 and 7, and one type
        /// must satisfy all of them to be accepted. The list order decides which required entry a
        /// discovered member is tried against first.
        /// </summary>
        private void UpdateCoreTaskTable()
        {
            _coreImageComponentMemberList.Add(
                new MemberSignature(
                    0,
                    UAF.GetString(349)
                )
            );
            _coreImageComponentMemberList.Add(
                new MemberSignature(
                    1,
                    UAF.GetString(442)
                )
            );
            _coreImageComponentMemberList.Add(
                new MemberSignature(
                    2,
                    UAF.GetString(505)
                )
            );
            _coreImageComponentMemberList.Add(
                new MemberSignature(
                    6,
                    UAF.GetString(554)
                )
            );
            _coreImageComponentMemberList.Add(
                new MemberSignature(
                    7,
                    UAF.GetString(599)
                )
            );

        }

        /// <summary>
        /// Marks at most one required entry per discovered signature: the first entry in list order
        /// that is still unmarked and that ItemFound accepts. Entries already marked are skipped,
        /// so a second member fitting the same entry goes on to the next unmarked one.
        /// </summary>
        private bool CheckForTaskOwner(MemberSignature dataItemRef)
        {
            bool result = false; // exclusively asume false


            foreach (MemberSignature item in _coreImageComponentMemberList)
            {
                MemberSignature member = (MemberSignature)item;
                if (member.Matched == true)
                    continue;

                // find the required member matching dataItem
                if (ItemFound(member.Signature, dataItemRef.Signature) == true)
                {
                    // This marks the shared MemberSignature object, so the flag persists in the member list
                    // until AllTasksMatch resets it.
                    member.Matched = true;
                    result = true;
                    break; // discovered existence of surrogate dataItem.
                }
            }

            // True when this call marked a required entry.
            return result;
        }

        /// <summary>
        /// Splits a member's ToString text on spaces, commas and parentheses, drops the empty
        /// pieces and keeps only the text after the last dot of each piece. A piece ending in a dot
        /// yields nothing.
        /// </summary>
        private List<string> ExtractSignatureParams(string method)
        {
            string[] memberMethodSignature;
            char[] argumentDelimiters = {' ',
                                            ',',
                                            '(',
                                            ')',
                                        };


            memberMethodSignature = method.Split(argumentDelimiters);

            if (memberMethodSignature.Length < 1)
            {
                return null;
            }

            List<string> rslt = new List<string>(1);

            foreach (string item in memberMethodSignature)
            {
                string argument; // place holder for the larger set argument.

                if (String.IsNullOrEmpty(item))
                    continue;

                if (item.Contains('.') == true)
                {
                    // LastIndexOf plus one is the first character after the last dot. For
                    // "System.IO.Stream" that is index 10, which leaves "Stream".
                    int delimeterLocation = item.LastIndexOf('.') + 1;
                    argument = item.Remove(0, delimeterLocation);
                    if (argument.Length > 0)
                    {
                        rslt.Add(argument);
                    }
                }
                else
                {
                    rslt.Add(item);
                }

            }


            return rslt;
        }

        /// <summary>
        /// This function examines the list of required members 
        /// and determines if all of them were found.
        /// </summary>
        /// <remarks>
        /// When any member was not found, all found flags are reset.
        /// </remarks>
        private bool AllTasksMatch()
        {
            // Succeeds only when every required entry is marked. On the first unmarked entry all
            // marks are cleared, so matches from one type never carry over to the next type
            // scanned.
            bool result = false;

            foreach (MemberSignature memberItem in _coreImageComponentMemberList)
            {
                MemberSignature member = (MemberSignature)memberItem;
                if (member.Matched == false)
                {
                    foreach (MemberSignature item in _coreImageComponentMemberList)
                    {
                        MemberSignature otherMember = (MemberSignature)item;
                        otherMember.Matched = false;
                    }
                    result = false;
                    return result; // not found.
                }
            }

            // The success is kept in the field that AllCoreComponentTasksFound reports.
            _coreComponentsFound = true;
            return _coreComponentsFound;
        }

        /// <summary>
        /// Walks every type of every loaded module in order, skips eight type names compared
        /// exactly, and passes each public member of the remaining types through CheckForTaskOwner.
        /// After each type it calls AllTasksMatch, and the first type that satisfies all
        /// requirements is recorded and ends the scan. If no type matches, the scan runs to the end
        /// and _coreImageComponentType keeps its earlier value.
        /// </summary>
        private int CountTasks()
        {
            Type[] classes;
            string ctxName;

            try
            {
                foreach (Module mod in _coreImageComponentAssembly.GetLoadedModules())
                {
                    // GetTypes throws ReflectionTypeLoadException when a type cannot be loaded.
                    // That ends the whole scan, because the catch lies outside both loops.
                    classes = mod.GetTypes();
                    foreach (Type ctx in classes)
                    {
                        ctxName = ctx.Name;

                        // skip the excluded class types
                        if (!(string.Equals(ctxName, UAF.GetString(704), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(737), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(770), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(787), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(828), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(865), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(888), StringComparison.Ordinal) ||
                            string.Equals(ctxName, UAF.GetString(921), StringComparison.Ordinal)))
                        {
                            // Members are gathered whether instance or static, but only public
                            // ones, of whatever kinds GetMembers returns for these flags.
                            BindingFlags flags =
                                BindingFlags.Instance |
                                BindingFlags.Static |
                                BindingFlags.Public;
                            MemberInfo[] members;
                            MemberSignature pItem;

                            members = ctx.GetMembers(flags);
                            foreach (MemberInfo memberInfo in members)
                            {
                                // Records the kind and the ToString text of the member, then tries
                                // it against the required entries.
                                pItem = new MemberSignature(memberInfo.MemberType.ToString(),
                                                        memberInfo.ToString());
                                // determine if dataItem corresponds to a
                                // required member.
                                CheckForTaskOwner(pItem);

                                // Every discovered member is kept whether it matched or not, so
                                // the returned count covers all members of every type scanned so
                                // far, across calls.
                                _coreImageComponentTaskList.Add(pItem);
                            }

                            // The first type whose members satisfy every requirement wins. The
                            // found flags are cleared and the scan ends there.
                            if (AllTasksMatch() == true)
                            {
                                // Only the Type is kept here; the instance is created later by
                                // CreateCoreComponentInstance.
                                _coreImageComponentType = ctx;
                                foreach (MemberSignature item in _coreImageComponentMemberList)
                                    item.Matched = false;
                                return _coreImageComponentTaskList.Count;
                            }
                        }

                    }

                }
            }
            catch (System.Reflection.ReflectionTypeLoadException le)
            {
                // The exception is logged and not rethrown, so _coreComponentsFound keeps its
                // previous value. Logging is skipped when PAF.D() gave no logger, and other
                // exception types propagate to the caller.
                if (_webServiceEventLogger != null)
                {
                    int eventCode = 999;
                    // The message uses the inner exception's text when there is one, otherwise the
                    // exception's own text, formatted with the invariant culture and logged with
                    // event code 999.
                    string message = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            UAF.GetString(940),
                            le.InnerException != null ? le.InnerException.Message : le.Message
                        );
                    _webServiceEventLogger.F(eventCode, message);

                    // Each loader exception is logged as its own entry through the second logging
                    // call.
                    foreach (Exception item in le.LoaderExceptions)
                    {
                        _webServiceEventLogger.I(
                            string.Format(System.Globalization.CultureInfo.InvariantCulture
                                , UAF.GetString(987),
                                item.Message));
                    }
                }
            }
            return _coreImageComponentTaskList.Count;
        }

        /// <summary>
        /// A function that copies the data items from the 
        /// completed component call.
        /// </summary>
        /// <param name="coreService">
        /// The component object.
        /// </param>
        /// <param name="compData">
        /// The data object to fill.
        /// </param>
        /// <returns>
        /// Returns the filled data object.
        /// </returns>
        private ImageGear.Web.PegasusComponentData GetClassValues(
            object coreService,
            ImageGear.Web.ImageComponentData compData)
        {
            // Reads 22 properties of the component's data object by name and stores them in
            // compData, which is filled in place and also returned. Each UAF offset names the same
            // property here as in SetClassValues, so the two copies stay in step. A missing
            // property makes GetProperty return null, so the call throws. Each value-type result
            // is unboxed, so its type must match exactly; a property of type long fails the int
            // cast.
            if (coreService != null)
            {
                Type coreType = coreService.GetType();

                if (coreType != null)
                {
                    compData.DirectoryImage = (string)coreType.GetProperty(UAF.GetString(1058)).GetValue(coreService, null);
                    compData.DirectoryTemp = (string)coreType.GetProperty(UAF.GetString(1087)).GetValue(coreService, null);
                    compData.ThreadRef = (int)coreType.GetProperty(UAF.GetString(1114)).GetValue(coreService, null);
                    compData.ThreadIdentity = (int)coreType.GetProperty(UAF.GetString(1133)).GetValue(coreService, null);
                    compData.HttpContentType = (string)coreType.GetProperty(UAF.GetString(1162)).GetValue(coreService, null);
                    compData.ImageDestinationStream = (Stream)coreType.GetProperty(UAF.GetString(1193)).GetValue(coreService, null);
                    compData.ImageSourceStream = (Stream)coreType.GetProperty(UAF.GetString(1238)).GetValue(coreService, null);
                    compData.ImageRequestUrl = (Uri)coreType.GetProperty(UAF.GetString(1273)).GetValue(coreService, null);
                    compData.ImageProcessedUrl = (Uri)coreType.GetProperty(UAF.GetString(1304)).GetValue(coreService, null);
                    compData.IsVectorOutput = (bool)coreType.GetProperty(UAF.GetString(1339)).GetValue(coreService, null);
                    compData.ImageThumbnail = (Size)coreType.GetProperty(UAF.GetString(1368)).GetValue(coreService, null);
                    compData.ImageQuality = (int)coreType.GetProperty(UAF.GetString(1397)).GetValue(coreService, null);
                    compData.PageIndex = (int)coreType.GetProperty(UAF.GetString(1422)).GetValue(coreService, null);
                    compData.IgContentType = (string)coreType.GetProperty(UAF.GetString(1441)).GetValue(coreService, null);
                    compData.ImageFormat = (string)coreType.GetProperty(UAF.GetString(1468)).GetValue(coreService, null);
                    compData.ImageResolution = (SizeF)coreType.GetProperty(UAF.GetString(1491)).GetValue(coreService, null);
                    compData.ImageBitDepth = (int)coreType.GetProperty(UAF.GetString(1522)).GetValue(coreService, null);
                    compData.Action = (ImageGear.Web.ImageAction)coreType.GetProperty(UAF.GetString(1549)).GetValue(coreService, null);
                    compData.ImageCropBox = (RectangleF)coreType.GetProperty(UAF.GetString(1562)).GetValue(coreService, null);
                    compData.ImageDimensions = (Size)coreType.GetProperty(UAF.GetString(1587)).GetValue(coreService, null);
                    compData.ImageScale = (double)coreType.GetProperty(UAF.GetString(1618)).GetValue(coreService, null);
                    compData.QueryOptions = (System.Collections.Specialized.NameValueCollection)coreType.GetProperty(UAF.GetString(1639)).GetValue(coreService, null);
                }
            }
            return compData;
        }

        /// <summary>
        /// Copies the request data into the component.
        /// </summary>
        /// <param name="coreService">
        /// The component object acquired by
        /// reflection.
        /// </param>
        /// <param name="compData">
        /// The request data.
        /// </param>
        private void SetClassValues(
            object coreService,
            ImageGear.Web.ImageComponentData compData)
        {
            // Writes the same 22 properties, in the same order, from compData into the component's
            // data object. Each property is found by name and must be writable.
            if (coreService != null)
            {
                Type coreType = coreService.GetType();

                if (coreType != null)
                {
                    coreType.GetProperty(UAF.GetString(1058)).SetValue(coreService, compData.DirectoryImage, null);
                    coreType.GetProperty(UAF.GetString(1087)).SetValue(coreService, compData.DirectoryTemp, null);
                    coreType.GetProperty(UAF.GetString(1114)).SetValue(coreService, compData.ThreadRef, null);
                    coreType.GetProperty(UAF.GetString(1133)).SetValue(coreService, compData.ThreadIdentity, null);
                    coreType.GetProperty(UAF.GetString(1162)).SetValue(coreService, compData.HttpContentType, null);
                    coreType.GetProperty(UAF.GetString(1193)).SetValue(coreService, compData.ImageDestinationStream, null);
                    coreType.GetProperty(UAF.GetString(1238)).SetValue(coreService, compData.ImageSourceStream, null);
                    coreType.GetProperty(UAF.GetString(1273)).SetValue(coreService, compData.ImageRequestUrl, null);
                    coreType.GetProperty(UAF.GetString(1304)).SetValue(coreService, compData.ImageProcessedUrl, null);
                    coreType.GetProperty(UAF.GetString(1339)).SetValue(coreService, compData.IsVectorOutput, null);
                    coreType.GetProperty(UAF.GetString(1368)).SetValue(coreService, compData.ImageThumbnail, null);
                    coreType.GetProperty(UAF.GetString(1397)).SetValue(coreService, compData.ImageQuality, null);
                    coreType.GetProperty(UAF.GetString(1422)).SetValue(coreService, compData.PageIndex, null);
                    coreType.GetProperty(UAF.GetString(1441)).SetValue(coreService, compData.IgContentType, null);
                    coreType.GetProperty(UAF.GetString(1468)).SetValue(coreService, compData.ImageFormat, null);
                    coreType.GetProperty(UAF.GetString(1491)).SetValue(coreService, compData.ImageResolution, null);
                    coreType.GetProperty(UAF.GetString(1522)).SetValue(coreService, compData.ImageBitDepth, null);
                    coreType.GetProperty(UAF.GetString(1549)).SetValue(coreService, compData.Action, null);
                    coreType.GetProperty(UAF.GetString(1562)).SetValue(coreService, compData.ImageCropBox, null);
                    coreType.GetProperty(UAF.GetString(1587)).SetValue(coreService, compData.ImageDimensions, null);
                    coreType.GetProperty(UAF.GetString(1618)).SetValue(coreService, compData.ImageScale, null);
                    coreType.GetProperty(UAF.GetString(1639)).SetValue(coreService, compData.QueryOptions, null);
                }
            }
        }
    }
}
