using System;

namespace ImageGear.Vector
{
    
    public class ImGearVectorObject
    {
/// <summary>
/// The handle is zero until code in this assembly assigns A; Handle only reads it.
/// </summary>
internal nint A = System.IntPtr.Zero;
public ImGearVectorObject()
        {
        }
/// <summary>
/// The same handle under the names the object model's classes set and read it by.
/// </summary>
internal nint m_ptr
        {
            get { return this.A; }
            set { this.A = value; }
        }
internal nint mHandle
        {
            get { return this.A; }
            set { this.A = value; }
        }
public nint Handle
        {
            get
            {
                return this.A;
            }
        }
    }
}
