using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ImageGear.Core;
using ImageGear.WPF;
namespace A
{
    internal class XDF
    {
        private bool dragPending;
        private bool isDragging;
        public XDF()
        {
        }

        public bool C
        {
            get
            {
                return this.isDragging;
            }
        }

        public void D()
        {
            this.dragPending = true;
        }
        /// <summary>
        /// Counts the selected items with a file first, so the path array matches exactly. Returns
        /// null when nothing qualifies, and then no drag starts.
        /// </summary>
        private IDataObject CreateDataObject(bool move, ObservableCollection<ImGearThumbnailItem> items)
        {
            int selectedCount = 0;
            foreach (var item in items)
            {
                if (item != null)
                    if (item.Selected)
                    {
                        if (item.Source != null)
                            if (item.Source.File != null)
                            {
                                selectedCount++;
                            }
                    }
            }
            string[] paths = new string[selectedCount];
            int index = 0;
            foreach (var item in items)
            {
                if (item != null)
                    if (item.Selected)
                        if (item.Source != null)
                            if (item.Source.File != null)
                            {
                                paths[index++] = item.Source.File.Path;
                            }
            }
            if (paths != null)
                if (paths.Length > 0)
                {
                    IDataObject dataObject = new DataObject(DataFormats.FileDrop, paths);
                    MemoryStream effectStream = new MemoryStream(4);
                    {
                        byte[] effectBytes = new byte[4];
                        {
                            effectBytes[0] = (byte)(move ? 2 : 5);
                            effectStream.Write(effectBytes, 0, effectBytes.Length);
                        }
                    }
                    return dataObject;
                }
            return null;
        }

        /// <summary>
        /// Starts a drag only once after D is called, and only while the left button is down. After
        /// a Move drop, the selected items with a file (the ones dragged) are collected first and
        /// then deleted, so the deletions do not shift the indexes being read. Returns true only in
        /// that case.
        /// </summary>
        public bool F(ImGearThumbnailCtl control, ObservableCollection<ImGearThumbnailItem> items, MouseEventArgs e)
        {
            if (this.dragPending)
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.dragPending = false;
                    {
                        this.isDragging = true;
                        IDataObject dataObject = this.CreateDataObject(false, items);
                        if (dataObject != null)
                        {
                            DragDropEffects effect = DragDrop.DoDragDrop(control, dataObject, DragDropEffects.Copy | DragDropEffects.Move);
                            this.isDragging = false;
                            if (effect == DragDropEffects.Move)
                            {
                                ArrayList movedItems = new ArrayList();
                                for (int index = items.Count - 1; index >= 0; index--)
                                {
                                    if (items[index].Selected && items[index].Source != null && items[index].Source.File != null)
                                    {
                                        movedItems.Add(items[index]);
                                    }
                                }
                                for (int index = 0; index < movedItems.Count; index++)
                                {
                                    control.DeleteItem((ImGearThumbnailItem)movedItems[index]);
                                }
                                return true;
                            }
                        }
                        this.isDragging = false;
                    }
                }
            return false;
        }
    }
}
