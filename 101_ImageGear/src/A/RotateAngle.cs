/*
 * Names three rotation settings, each mapped to a fixed integer code.
 */
namespace A
{
    internal enum RotateAngle : int
    {
        RotateAngleNone = 0,
        RotateAngleInRight = 56,
        RotateAngleUpsideDown = 102
    };
} // A
