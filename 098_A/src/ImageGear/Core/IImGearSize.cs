using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A width cX and a height cY.
    /// </summary>
    public interface IImGearSize
    {
        int cX { get; set; }

        int cY { get; set; }
    }
}
