/*
 * An attribute taking one string argument and storing nothing from it.
 */
using System;

namespace A {
/// <exclude />
public class AssemblyInfoAttribute : System.Attribute
{
    public AssemblyInfoAttribute(string str)
    {
    }
}
} // namespace A
