/*
 * Declares an attribute that takes one string argument, which its constructor discards.
 */
using System;

namespace AssemblyInfo;

public class AssemblyInfoAttribute : Attribute
{
    public AssemblyInfoAttribute(string str) { }
}
