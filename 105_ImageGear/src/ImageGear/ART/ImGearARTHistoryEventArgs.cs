using System;

namespace ImageGear.ART
{
    /// <summary>
    /// Carries no data; it only signals a history change.
    /// </summary>
    public class ImGearARTHistoryEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ImGearARTHistoryEventArgs classs.
        /// </summary>
        public ImGearARTHistoryEventArgs()
        {

        }
    }
}
