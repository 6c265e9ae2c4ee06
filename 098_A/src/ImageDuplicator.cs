using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>Helper for duplicating images and transferring their ownership between image objects by way of an hDIB </summary>
internal class ImageDuplicator
{
    /// <summary>Delegate that builds a result from an hDIB </summary>
    public delegate B HdibConverter<A, B>(A arg);

    /// <summary>
    /// Frees the global memory block that holds the duplicated DIB.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.Winapi)]
    private static extern IntPtr GlobalFree(IntPtr hDIB);

    public ImageDuplicator()
	{
    }

    /// <summary>
    /// Method internal to the ImageGear assembly that returns a duplicate of the
    /// given Source object to the destination object.
    /// </summary>
    public static void DuplicateFrom(object Source, object Destination)
    {
        // The type check compares the start of the full type name, namespace included, so any type
        // in a namespace starting with one of these prefixes passes.
        const string strPrefix = "A";
        const string strPrefixIG9 = "ImageGear";

        Type TypeOfDestination = Destination.GetType();
        Type TypeOfSource = Source.GetType();
        string strTypeOfDestination = TypeOfDestination.ToString();
        string strTypeOfSource = TypeOfSource.ToString();
        if (strTypeOfDestination.StartsWith(strPrefix) == false && strTypeOfDestination.StartsWith(strPrefixIG9) == false)
            throw new System.ArgumentException("GCB.DuplicateFrom(): destination object not of type PrintImageCore");
        if (strTypeOfSource.StartsWith(strPrefix) == false && strTypeOfSource.StartsWith(strPrefixIG9) == false)
            throw new System.ArgumentException("GCB.DuplicateFrom(): source object not of type PrintImageCore");

        var FcbIn  = MethodFinder.CreateFcbIn(Destination);
        if (FcbIn.method == null)
            throw new System.ArgumentException("GCB.DuplicateFrom(): destination object not of type PrintImageCore");
        var FcbOut = MethodFinder.CreateFcbOut(Source);
        if (FcbOut.method == null)
            throw new System.ArgumentException("GCB.DuplicateFrom(): source object not of type PrintImageCore");

        // The source is asked for a duplicate, so it keeps its own image.
        object[] argsOut = { FcbOut.enumVal2 };  //Get the IntPtr to hDIB by which means
        object[] args = { FcbOut.method.Invoke(Source, argsOut), FcbIn.enumVal3 };  //the destination object will duplicate the source object
        FcbIn.method.Invoke(Destination, args);
    }

    /// <summary>
    /// Method internal to the ImageGear assembly that transfers ownership of the
    /// given Source object to the destination object.  Destination is the
    /// recipient of ownership of the image.  Source is the object that
    /// relinquishes ownership.
    /// </summary>
    public static void TransferOwnershipFrom(object Source, object Destination)
    {
        const string strPrefix = "A";
        const string strPrefixIG9 = "ImageGear";

        Type TypeOfDestination = Destination.GetType();
        Type TypeOfSource = Source.GetType();
        string strTypeOfDestination = TypeOfDestination.ToString();
        string strTypeOfSource = TypeOfSource.ToString();
        if (strTypeOfDestination.StartsWith(strPrefix) == false && strTypeOfDestination.StartsWith(strPrefixIG9) == false)
            throw new System.ArgumentException("GCB.TransferOwnershipFrom(): destination object not of type PrintImageCore");
        if (strTypeOfSource.StartsWith(strPrefix) == false && strTypeOfSource.StartsWith(strPrefixIG9) == false)
            throw new System.ArgumentException("GCB.TransferOwnershipFrom(): source object not of type PrintImageCore");

        var FcbIn  = MethodFinder.CreateFcbIn(Destination);
        if (FcbIn.method == null)
            throw new System.ArgumentException("GCB.TransferOwnershipFrom(): destination object not of type PrintImageCore");
        var FcbOut = MethodFinder.CreateFcbOut(Source);
        if (FcbOut.method == null)
            throw new System.ArgumentException("GCB.TransferOwnershipFrom(): source object not of type PrintImageCore");

        // The source is asked with TransferInternal, so what it returns is its own image and not a
        // copy.
        object[] argsOut = { FcbOut.enumVal3 };  //Get the IntPtr to hDIB by which means
        object[] args = { FcbOut.method.Invoke(Source, argsOut), FcbIn.enumVal3 };  //the destination object takes ownership of the source object
        object ignore = FcbIn.method.Invoke(Destination, args);
    }

    /// <summary>
    /// Method internal to the ImageGear assembly that gets a duplicate of the
    /// hDIB associated with the given input Source object, passes it to FcbIn
    /// and returns what FcbIn builds from it.  The duplicate hDIB is freed
    /// afterwards.
    /// </summary>
    public static B ReturnDuplicate<B>(HdibConverter<IntPtr, B> FcbIn, object Source)
    {
        // This check matches the one in DuplicateFrom; only the source is checked because the
        // destination is whatever FcbIn builds.
        const string strPrefix = "A";
        const string strPrefixIG9 = "ImageGear";

        Type TypeOfSource = Source.GetType();
        string strTypeOfSource = TypeOfSource.ToString();
        if (strTypeOfSource.StartsWith(strPrefix) == false && strTypeOfSource.StartsWith(strPrefixIG9) == false)
            throw new System.ArgumentException("GCB.ReturnDuplicate(): source object not of type PrintImageCore");
        var FcbOut = MethodFinder.CreateFcbOut(Source);
        if (FcbOut.method == null)
            throw new System.ArgumentException("GCB.ReturnDuplicate(): source object not of type PrintImageCore");

        object[] argsOut = { FcbOut.enumVal2 };  //Get the IntPtr to hDIB
        // The returned handle belongs to this method, and it is freed in the finally block below.
        IntPtr hDib = (IntPtr)FcbOut.method.Invoke(Source, argsOut);

        B ret = default(B);
        try
        {
            // FcbIn must finish with hDib before it returns, because the memory is freed right
            // after it, even when FcbIn throws.
            ret = FcbIn(hDib);
        }
        finally
        {
            // A zero handle is not passed to GlobalFree; FcbIn still gets it and decides what to
            // return.
            if (hDib != IntPtr.Zero)
            {
                // GlobalFree returns zero on success and the handle on failure; the result is not
                // checked.
                IntPtr stubber = GlobalFree(hDib);
            }
        }
        return ret;
    }

    /// <summary>Reflection class helper for class ImageDuplicator </summary>
    internal class MethodFinder
    {
        public System.Reflection.MethodInfo method = null;
        /// <summary>
        /// enumVal and enumVal3 are filled by CreateFcbIn, and enumVal2 and enumVal3 by
        /// CreateFcbOut; each holds the flag value that matches the enum kind, public or nonpublic,
        /// of the method that was found.
        /// </summary>
        public Object enumVal, enumVal2, enumVal3;

        /// <summary>
        /// Returns true if both enum types have the same values in the same order
        /// and, when fPublic is set, also the same names.
        /// </summary>
        private static bool CompareWithEnumeratedNames(System.Type TypeArrayValues, System.Type TypeInput, bool fPublic)
        {
            if (fPublic)
            {
                string[] StringsArrayValues = Enum.GetNames(TypeArrayValues);
                string[] StringArrayInput = Enum.GetNames(TypeInput);
                if (StringsArrayValues.Length != StringArrayInput.Length)
                    return false;

                for (int n = 0; n < StringsArrayValues.Length; n++)
                {
                    if (StringsArrayValues[n].Equals(StringArrayInput[n]) == false)
                        return false;
                }
            }

            // Enum.GetValues returns the values sorted by value rather than by declaration order.
            // For example, 3929 and 3931 compare equal to an enum declaring 3931 first and 3929
            // second.
            Array EnumArrayValues = Enum.GetValues(TypeArrayValues);
            Array EnumArrayInput = Enum.GetValues(TypeInput);
            if (EnumArrayValues.Length != EnumArrayInput.Length)
                return false;

            for (int n = 0; n < EnumArrayValues.Length; n++)
            {
                // The unboxing cast to int throws InvalidCastException when either enum's
                // underlying type is not int.
                if ((int)EnumArrayValues.GetValue(n) != (int)EnumArrayInput.GetValue(n))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the input object's method that takes an hDIB and an enum flag,
        /// by which the object receives an image.
        /// </summary>
        public static MethodFinder CreateFcbIn(object SourceObject)
        {
            MethodFinder ontoNextInline = new MethodFinder();

            System.Type TypeOfObject = SourceObject.GetType();
            System.Reflection.BindingFlags[] BindingFlagsArray = new BindingFlags[2] { BindingFlags.Public, BindingFlags.NonPublic };

            // Public methods are tried first and the first match wins; nonpublic methods are used
            // only when no public one qualifies.
            foreach (BindingFlags bindingFlag in BindingFlagsArray)  //First search the public methods, then nonpublic
            {
                foreach (MethodInfo m in TypeOfObject.GetMethods(BindingFlags.Instance | bindingFlag))
                {
                    // The only public method accepted is one with exactly this name; every other
                    // public method is skipped before its parameters are looked at.
                    if (m.IsPublic && !m.Name.Equals("ReturnDuplicate in derived class"))
                        continue;  //protect consumers of the public API from unspecified ordering changes in the nonstatic public methods
                    var flags = m.GetParameters();
                    if (flags.Length == 2)
                    {
                        //Type of first parameter, an HDIB, is all the methods have in common
                        if (flags[0].ParameterType == typeof(IntPtr) && flags[1].ParameterType.BaseType == typeof(System.Enum))
                        {
                            // Public candidates must match the expected enum by names and values,
                            // nonpublic ones by values only, so a nonpublic enum with other names
                            // but the same values still qualifies.
                            if (m.IsPublic) {
                                if (!CompareWithEnumeratedNames(typeof(ExpectedPublicFromHdibMethods), flags[1].ParameterType, m.IsPublic))
                                    continue;  //don't use public methods with unexpected values
                            } else {
                                if (!CompareWithEnumeratedNames(typeof(ExpectedPrivateFromHdibMethods), flags[1].ParameterType, m.IsPublic))
                                    continue;  //don't use nonpublic methods with unexpected values
                            }
                            if (m.IsPublic)
                            {
                                ontoNextInline.method = m;
                                ontoNextInline.enumVal = ExpectedPublicFromHdibMethods.CreateCopy;
                                ontoNextInline.enumVal3 = ExpectedPublicFromHdibMethods.TransferInternal;
                                return ontoNextInline;
                            }
                            else if (ontoNextInline.method == null)
                            {
                                ontoNextInline.method = m;
                                ontoNextInline.enumVal = ExpectedPrivateFromHdibMethods.CreateCopy;
                                ontoNextInline.enumVal3 = ExpectedPrivateFromHdibMethods.TransferInternal;
                            }
                            else
                            {
                                // A null method tells the caller to throw, the same as when
                                // nothing matched at all.
                                ontoNextInline.method = null;  //more than one candidate,
                                return ontoNextInline;         //so none is used
                            }
                        }
                    }
                }
            }
            return ontoNextInline;
        }

        /// <summary>
        /// Finds the input object's method that takes an enum flag and returns
        /// the image it encapsulates packaged in an hDIB.
        /// </summary>
        public static MethodFinder CreateFcbOut(object SourceObject)
        {
            MethodFinder ontoNextInline = new MethodFinder();

            System.Type TypeOfObject = SourceObject.GetType();

            System.Reflection.BindingFlags[] BindingFlagsArray = new BindingFlags[2] { BindingFlags.Public, BindingFlags.NonPublic };

            // Same search order as CreateFcbIn: the first public match wins, and nonpublic methods
            // must match exactly once.
            foreach (BindingFlags bindingFlag in BindingFlagsArray)  //First search the public methods, then nonpublic
            {
                foreach (MethodInfo m in TypeOfObject.GetMethods(BindingFlags.Instance | bindingFlag))
                {
                    // The only public method accepted is the one named ReturnDuplicate.
                    if (m.IsPublic && !m.Name.Equals("ReturnDuplicate"))
                        continue;  //protect consumers of the public API from unspecified ordering changes in the nonstatic public methods
                    var flags = m.GetParameters();
                    // A single parameter that is an enum is the whole signature test here; the
                    // return type is not checked, and callers cast or pass on the result as an
                    // hDIB.
                    if (flags.Length == 1)
                    {
                        if (flags[0].ParameterType.BaseType == typeof(System.Enum))
                        {
                            if (m.IsPublic) {
                                if (!CompareWithEnumeratedNames(typeof(ExpectedPublicToHdibMethods), flags[0].ParameterType, m.IsPublic))
                                    continue;  //don't use public methods with unexpected values
                            } else {
                                if (!CompareWithEnumeratedNames(typeof(ExpectedPrivateToHdibMethods), flags[0].ParameterType, m.IsPublic))
                                    continue;  //don't use nonpublic methods with unexpected values
                            }
                            if (m.IsPublic)
                            {
                                ontoNextInline.method = m;
                                ontoNextInline.enumVal2 = ExpectedPublicToHdibMethods.ReturnDuplicate;
                                ontoNextInline.enumVal3 = ExpectedPublicToHdibMethods.TransferInternal;
                                return ontoNextInline;
                            }
                            else if (ontoNextInline.method == null)
                            {
                                ontoNextInline.method = m;
                                ontoNextInline.enumVal2 = ExpectedPrivateToHdibMethods.ReturnDuplicate;
                                ontoNextInline.enumVal3 = ExpectedPrivateToHdibMethods.TransferInternal;
                            }
                            else
                            {
                                // Ambiguity among nonpublic candidates yields no method, and the
                                // caller throws.
                                ontoNextInline.method = null;  //more than one candidate,
                                return ontoNextInline;         //so none is used
                            }
                        }
                    }
                }
            }
            return ontoNextInline;
        }
    }//EndClass MethodFinder

    //These two enums must match the enum parameter of the image classes' methods
    //that return an hDIB
    internal enum ExpectedPublicToHdibMethods { ReturnDuplicate, TransferInternal };
    /// <summary>
    /// The values 3929 and 3931 must equal those of the image classes' nonpublic enum, because only
    /// the values are compared for nonpublic methods.
    /// </summary>
    internal enum ExpectedPrivateToHdibMethods { ReturnDuplicate = 3929, TransferInternal = 3931 };

    //These two enums must match the enum parameter of the image classes' methods
    //that take an hDIB
    internal enum ExpectedPublicFromHdibMethods { CreateCopy, TransferInternal };
    /// <summary>
    /// The values 3943 and 3947 must equal those of the image classes' nonpublic enum; the names
    /// here are not checked against the image classes.
    /// </summary>
    internal enum ExpectedPrivateFromHdibMethods { CreateCopy = 3943, TransferInternal = 3947 };
}//EndClass ImageDuplicator
}//EndNamespace A
