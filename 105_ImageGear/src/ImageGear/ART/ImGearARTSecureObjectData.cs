/*
 * Base type whose serialization string and clone are both null unless a subclass overrides them.
 */
using System;
namespace ImageGear.ART
{
  public class ImGearARTSecureObjectData: ICloneable
  {
    public ImGearARTSecureObjectData() {}
    public virtual string GetSerializationString()
    {
      return null;
    }
    public virtual object Clone() {
      return null;
    }
  }
}
