/*
 * Defines an attribute whose string constructor argument is discarded.
 */
using System;
using System.Runtime.CompilerServices;

namespace ImageGear.Presentation
{
    public class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(String str)
        { }
    }
}
