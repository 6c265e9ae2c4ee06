using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Base class used to represent a selection made by a user in the ARTWindow
    /// </summary>

    public abstract class ImGearARTSelection
    {
        #region Properties
        
        /// <summary>
        /// Return the selection type
        /// </summary>
        /// 
        /// <remarks>See ImGearARTSelectionType enumeration</remarks>

        public abstract ImGearARTSelectionType SelectionType { get; }
 

        /// <summary>
        /// Return the selection points that describe the selection
        /// </summary>
        /// 
        /// <remarks>
        /// Because this class is abstract, the points returned do not 
        /// represent any selection.
        /// </remarks>

        public abstract System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> SelectionPoints { get; }


        #endregion Properties
    }
}
