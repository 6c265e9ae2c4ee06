using System;
using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Data of a poly mark's PointsRemoved event: the index the points were removed from (Count)
    /// and the points the mark had before.
    /// </summary>
    internal class PointsRemovedArgs : ImGearARTMarkEventArgs
    {
        public PointsRemovedArgs(int index, ImGearPoint[] points, ImGearARTMark mark)
            : base(mark)
        {
            Count = index;
            Points = points;
        }

        public int Count { get; private set; }

        public ImGearPoint[] Points { get; private set; }
    }
}
