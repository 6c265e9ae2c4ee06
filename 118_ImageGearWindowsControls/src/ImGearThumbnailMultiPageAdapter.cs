/*
 * Turns a bound ItemsSource into a flat private list with one ImGearThumbnailPage per page, and
 * enumerates that list. When ItemsSource changes, the static callback clears the list and moves
 * the collection-changed subscription to the new source. It then expands each entry: a page gives
 * one entry, while a document, stream or existing file path gives one entry per page. Any change
 * inside an observable source resets ItemsSource to null and back, which reruns the rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using ImageGear.Core;
using ImageGear.Formats;
using System.IO;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls
{
	public class ImGearThumbnailMultiPageAdapter : DependencyObject, IEnumerable<ImGearThumbnailPage>
	{
		private List<ImGearThumbnailPage> items = new List<ImGearThumbnailPage>();

		public ImGearThumbnailMultiPageAdapter()
		{

		}

		public static readonly DependencyProperty ItemsSourceProperty =
				DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ImGearThumbnailMultiPageAdapter), new PropertyMetadata(null, OnItemsSourceChanged));

		public IEnumerable ItemsSource
		{
			get { return GetValue(ItemsSourceProperty) as IEnumerable; }
			set { SetValue(ItemsSourceProperty, value); }
		}

		private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ImGearThumbnailMultiPageAdapter adapter = d as ImGearThumbnailMultiPageAdapter;
			// The list is cleared before the null check, so assigning null leaves the adapter
			// empty.
			adapter.items.Clear();

			// Unhooking the old source stops its changes from triggering rebuilds of this adapter.
			if (e.OldValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)e.OldValue).CollectionChanged -= new NotifyCollectionChangedEventHandler(adapter.ImGearThumbnailMultiPageAdapter_CollectionChanged);

			if (adapter.ItemsSource == null)
				return;


			// Removing before adding keeps at most one subscription of this handler on the source.
			if (adapter.ItemsSource is INotifyCollectionChanged)
			{
				((INotifyCollectionChanged)adapter.ItemsSource).CollectionChanged -= new NotifyCollectionChangedEventHandler(adapter.ImGearThumbnailMultiPageAdapter_CollectionChanged);
				((INotifyCollectionChanged)adapter.ItemsSource).CollectionChanged += new NotifyCollectionChangedEventHandler(adapter.ImGearThumbnailMultiPageAdapter_CollectionChanged);
			}

			foreach (var item in adapter.ItemsSource)
			{
				// An ImGearThumbnailPage input is unwrapped to its Source and Caption, and that
				// source is expanded below. Any other item gets an empty caption.
				object thumbsource = item;
				string caption = "";
				if (thumbsource is ImGearThumbnailPage)
				{
					thumbsource = ((ImGearThumbnailPage)item).Source;
					caption = ((ImGearThumbnailPage)item).Caption;
				}

				// A failure while expanding one item is swallowed; the pages it added before the
				// exception stay, and the loop moves on. Items of any other type add nothing.
				try
				{
					if (thumbsource is ImGearPage)
					{
						adapter.items.Add(new ImGearThumbnailPage((ImGearPage)thumbsource, caption));
					}
					else if (thumbsource is ImGearDocument)
					{
						int doccount = ((ImGearDocument)thumbsource).Pages.Count;
						for (int i = 0; i < doccount; i++)
						{
							// Each page keeps its zero-based index within the document.
							ImGearThumbnailPage pg = new ImGearThumbnailPage(((ImGearDocument)thumbsource).Pages[i], i, caption);
							adapter.items.Add(pg);
						}
					}
					else if (thumbsource is Stream)
					{
						// The page count is read from the stream itself. Every entry holds that
						// same stream plus its index; a three-page stream yields indexes 0, 1 and
						// 2.
						int pgcount = ImGearFileFormats.GetPageCount((Stream)thumbsource, default(ImGearFormats));
						for (int i = 0; i < pgcount; i++)
						{
							ImGearThumbnailPage pg = new ImGearThumbnailPage(thumbsource, i, caption);
							adapter.items.Add(pg);
						}
					}
					else if (thumbsource is string)
					{
						// A path to a file that does not exist adds no entries.
						if (File.Exists((string)thumbsource))
						{
							int pgcount = 1;
							// The file is opened read-only with FileShare.ReadWrite and is closed
							// once counting is done, so the entries hold only the path string and
							// an index.
							using (FileStream stream = new FileStream(thumbsource.ToString(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
							{
								pgcount = ImGearFileFormats.GetPageCount(stream, default(ImGearFormats));
								stream.Close();
							}

							for (int i = 0; i < pgcount; i++)
							{
								ImGearThumbnailPage pg = new ImGearThumbnailPage(thumbsource, i, caption);
								adapter.items.Add(pg);
							}
						}
					}
				}
				catch (Exception)
				{ 
				}
			}
		}

		/// <summary>
		/// A dependency property callback fires only when the value actually changes, so
		/// reassigning the same source would do nothing. Going through null runs the callback
		/// twice: once to clear and unhook, and once to resubscribe and rebuild.
		/// </summary>
		void ImGearThumbnailMultiPageAdapter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			//force refresh - perhaps not efficient but this should do for now
			var tmp = ItemsSource;
			ItemsSource = null;
			ItemsSource = tmp;
		}

		#region IEnumerable<ImGearThumbnailPage> Members

		/// <summary>
		/// Both enumerators walk the list as rebuilt by the last callback.
		/// </summary>
		public IEnumerator<ImGearThumbnailPage> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion

	}
}
