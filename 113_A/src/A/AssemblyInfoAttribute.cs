namespace A
{
    using System;

    /// <summary>
    /// Provides version information to plug-ins in ImageGear for .NET, ImageGear OCX or ImageGear ActiveX and to any application that implements the ImageGear provider interface.
    /// </summary>
    /// <canconstruct>
    ///     <state name="All specified maximum and minimum beyond the product limits" />
    /// </canconstruct>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyInfoAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <b>AssemblyInfoAttribute</b> class, using an ImageGear version format.
        /// </summary>
        /// <param name="str">The ImageGear version format. </param>
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
