/*
 * Turns a mouse move over the thumbnail control into a system drag of the selected items' file
 * paths. StartDrag arms the operation, and a later DoDrag call with the mouse event starts the
 * drag only while the left button is down. DoDrag builds a file-drop data object from the
 * collection and runs DragDrop.DoDragDrop. IsDragging is true only during that call. When the
 * target reports a move, the selected items are deleted from the control.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using ImageGear.WPF;

namespace A
{
    // defines the drag operation on ThumbnailCtl
    internal class ImGearDragOperation
    {
        /// <summary>
        /// Set by StartDrag and cleared by DoDrag once the left button is seen pressed, so each
        /// StartDrag allows at most one drag.
        /// </summary>
        private bool m_bInDrag = false;
        private bool m_bDragging = false;

        public ImGearDragOperation()
        {
        }
        #region properties
        public bool IsDragging
        {
            get
            {
                return m_bDragging;
            }
        }
        #endregion

        #region interface
        public void StartDrag()
        {
            m_bInDrag = true;
        }

        /// <summary>
        /// Collects the path of every non-null, selected item whose Source and Source.File are set,
        /// or returns null when none qualifies. For example, 3 items with 2 selected files give a
        /// two-path array.
        /// </summary>
        private IDataObject GetDataObjectForDrag(bool bCopy, ObservableCollection<ImGearThumbnailItem> collection)
        {
            int nCount = 0;
            // count the items
            foreach (ImGearThumbnailItem thumbItem in collection)
            {
                if (thumbItem == null)
                    continue;

                if (thumbItem.Selected)
                {
                    if (thumbItem.Source != null)
                    {
                        if (thumbItem.Source.File != null)
                        {
                            nCount++;
                        }
                    }
                }
            }
            // Both passes use the same filter, so the second pass fills exactly nCount slots and i
            // never runs past the array.
            string[] rgFiles = new string[nCount];

            int i = 0;
            foreach (ImGearThumbnailItem thumbItem in collection)
            {
                if (thumbItem == null)
                    continue;

                if (thumbItem.Selected)
                {
                    if (thumbItem.Source != null)
                    {
                        if (thumbItem.Source.File != null)
                        {
                           rgFiles[i] = thumbItem.Source.File.Path;
                           ++i;
                        }
                    }
                }
            }

            if (rgFiles != null && rgFiles.Length > 0)
            {
                DataObject fileDataObject = new DataObject(DataFormats.FileDrop, rgFiles);

                MemoryStream dropEffect = new MemoryStream(4);
                byte[] effect = { (byte)(bCopy ? 2 : 5), 0, 0, 0 };
                dropEffect.Write(effect, 0, effect.Length);

                return fileDataObject;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the target reported a move and the selected items were deleted.
        /// </summary>
        public bool DoDrag(ImGearThumbnailCtl ctlThumb, ObservableCollection<ImGearThumbnailItem> collection, MouseEventArgs e)
        {
            if (m_bInDrag)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // If the button was not pressed, m_bInDrag stays set and a later mouse event
                    // can still start the drag.
                    m_bInDrag = false;
                    m_bDragging = true;

                    IDataObject data = GetDataObjectForDrag(false, collection);
                    // With no file to drag, the drag is skipped and the method returns false.
                    if (data != null)
                    {
                        //start system drag-and-drop
                        DragDropEffects de = DragDrop.DoDragDrop(ctlThumb, data, DragDropEffects.Copy | DragDropEffects.Move);

                        m_bDragging = false;

                        // Copy or None results leave the items in place.
                        if (de == DragDropEffects.Move)
                        {
                            // Selected items are gathered first, so DeleteItem never runs while
                            // the collection is being indexed.
                            ArrayList arr = new ArrayList();
                            for (int i = collection.Count - 1; i >= 0; --i)
                            {
                                if (collection[i].Selected)
                                {
                                    arr.Add(collection[i]);
                                }
                            }

                            for (int i = 0; i < arr.Count; i++)
                            {
                                ctlThumb.DeleteItem((ImGearThumbnailItem)arr[i]);
                            }
                            return true;
                        }
                    }
                    m_bDragging = false;
                }
            }
            return false;
        }
        #endregion
    }
}
