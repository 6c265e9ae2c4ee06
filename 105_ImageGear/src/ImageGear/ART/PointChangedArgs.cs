using System;
using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Data of a poly mark's PointChanged event: the index of the point, its old and new value.
    /// </summary>
    internal class PointChangedArgs : ImGearARTMarkPointEventArgs
    {
        public PointChangedArgs(int index, ImGearPoint oldPointValue, ImGearPoint point, ImGearARTMark mark)
            : base(point, mark)
        {
            Index = index;
            OldPointValue = oldPointValue;
        }

        public int Index { get; private set; }

        public ImGearPoint OldPointValue { get; private set; }
    }
}
