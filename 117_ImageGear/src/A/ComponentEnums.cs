/*
 * Declares internal enumerations and a delegate type for namespace A; none of them holds logic, so
 * callers give the values meaning.
 */
#region Namespace ImageGear.Web

using ImageGear.Web;


#endregion


#region Namespace A

namespace A
{
#region InternalEnumeration ImageTaskOptions

/// <summary>
/// Each member after None takes its own bit, so values can be ORed, e.g. Task1 | Task4 = 0x0009;
/// with no Flags attribute, ToString prints such a combination as a number.
/// </summary>
internal enum ImageTaskOptions
{   
    None = 0x0000,
    Task1 = 0x0001,
    Task2 = 0x0002,
    Task3 = 0x0004,
    Task4 = 0x0008,
    Task5 = 0x0010,
    Task6 = 0x0020,
    Task7 = 0x0040,
    Task8 = 0x0080,
    Task9 = 0x0100,
    } // End of ImageTaskOptions enumeration

#endregion InternalEnumeration ImageTaskOptions


#region InternalEnumeration ComponentLibrary

/// <summary>
/// Plain sequential numbers, not bits: Library1 | Library2 gives Library3.
/// </summary>
internal enum ComponentLibrary
{   
    None = 0,
    Library1 = 1,
    Library2 = 2,
    Library3 = 3,
    Library4 = 4,
    Library5 = 5,
    Library6 = 6,
    Library7 = 7,
    } // End of ComponentLibrary enumeration

#endregion InternalEnumeration ComponentLibrary


#region InternalDelegates ComponentEventHandler

internal delegate void ComponentEventHandler(object sender, ComponentEventArgs e);

#endregion InternalDelegates ComponentEventHandler


#region InternalEnumeration ComponentSwitch

internal enum ComponentSwitch
{   
    Off = 0,
    On = 1,
    } // End of ComponentSwitch enumeration

#endregion InternalEnumeration ComponentSwitch

}

#endregion Namespace A
