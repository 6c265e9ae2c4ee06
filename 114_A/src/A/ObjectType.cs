/*
 * Two object kinds, Primary and Secondary, valued 0 and 1.
 */
namespace A
{
    // object types
    internal enum ObjectType
    {
        Primary = 0x0,
        Secondary = 0x1,
    }
}
