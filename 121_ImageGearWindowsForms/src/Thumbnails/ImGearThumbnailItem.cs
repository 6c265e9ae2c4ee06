using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Windows.Forms.Thumbnails
{
	/// <summary>
	/// One item of ImGearThumbnailCtl: the thumbnail of a page, fitted into the item with the
	/// control's border, interior and shadow, and its title below it.
	/// </summary>
	public class ImGearThumbnailItem : System.Windows.Forms.UserControl
	{
		private ImGearThumbnailCtl parentCtl;
		private ImGearLoadingSelection source;
		private ImGearPage pageToLoad;
		private ImGearFormats format;
		private int pageNumber;
		private string title;
		private bool selected;
		private bool highlighted;
		private Bitmap image;

		/// <summary>
		/// An item for a page of a file; the page is read from the file when needed.
		/// </summary>
		public ImGearThumbnailItem(ImGearThumbnailCtl parent, ImGearLoadingSelection loadingSelection, string title, int pageNumber)
			: this(parent, title, pageNumber)
		{
			this.source = loadingSelection;
			this.format = loadingSelection.Format;
			Reload();
		}

		/// <summary>
		/// An item for a page in memory; format is the one the page is saved in if needed.
		/// </summary>
		public ImGearThumbnailItem(ImGearThumbnailCtl parent, ImGearPage pageToLoad, string title, int pageNumber, ImGearFormats format)
			: this(parent, title, pageNumber)
		{
			this.pageToLoad = pageToLoad;
			this.format = format;
			Reload();
		}

		private ImGearThumbnailItem(ImGearThumbnailCtl parent, string title, int pageNumber)
		{
			this.parentCtl = parent;
			this.title = title;
			this.pageNumber = pageNumber;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.Size = new Size(parent.ItemWidth, parent.ItemHeight);
		}

		public ImGearThumbnailCtl ParentCtl
		{
			get { return parentCtl; }
		}

		/// <summary>
		/// The page: the one given, or else the page read anew from the source file.
		/// </summary>
		public ImGearPage Page
		{
			get
			{
				if (pageToLoad != null)
					return pageToLoad;
				if (source != null)
				{
					using (FileStream stream = ((ImGearLocalFile)source.File).OpenToRead())
					{
						return ImGearFileFormats.LoadPage(stream, pageNumber);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The thumbnail image drawn in the item.
		/// </summary>
		public Bitmap Image
		{
			get { return image; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; Invalidate(); }
		}

		public bool Selected
		{
			get { return selected; }
			set { selected = value; Invalidate(); }
		}

		public bool Highlighted
		{
			get { return highlighted; }
			set { highlighted = value; Invalidate(); }
		}

		public int PageNumber
		{
			get { return pageNumber; }
		}

		public ImGearLoadingSelection Source
		{
			get { return source; }
		}

		public ImGearFormats Format
		{
			get { return format; }
		}

		/// <summary>
		/// Makes the thumbnail of the page again, fitted into the item's image area.
		/// </summary>
		public void Reload()
		{
			ImGearPage page = Page;
			Bitmap old = image;
			image = null;
			if (page != null && page.DIB != null)
			{
				Rectangle area = ImageArea();
				double scale = Math.Min((double)area.Width / page.DIB.Width, (double)area.Height / page.DIB.Height);
				int width = Math.Max(1, (int)(page.DIB.Width * scale));
				int height = Math.Max(1, (int)(page.DIB.Height * scale));
				image = IGThumbnail.Create(page, width, height, parentCtl.BackColor, 72, 72);
			}
			if (old != null)
				old.Dispose();
			Invalidate();
		}

		/// <summary>
		/// Takes the control's new layout or colours; a new layout makes the thumbnail again.
		/// </summary>
		internal void UpdateVisuals(ItemUpdateOptions updateOptions)
		{
			if (updateOptions == ItemUpdateOptions.LayoutOnly)
				Reload();
			else
				Invalidate();
		}

		/// <summary>
		/// The area inside the border, interior and shadow, above the title.
		/// </summary>
		private Rectangle ImageArea()
		{
			int inset = parentCtl.BorderWidth + parentCtl.Interior;
			int titleHeight = parentCtl.ShowTitles ? parentCtl.TitleHeight : 0;
			return new Rectangle(inset, inset,
				Math.Max(1, Width - 2 * inset - parentCtl.ShadowWidth),
				Math.Max(1, Height - 2 * inset - parentCtl.ShadowWidth - titleHeight));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(parentCtl.BackColor);
			int titleHeight = parentCtl.ShowTitles ? parentCtl.TitleHeight : 0;
			int shadow = parentCtl.ShadowWidth;
			Rectangle frame = new Rectangle(0, 0, Width - shadow - 1, Height - shadow - titleHeight - 1);
			if (!parentCtl.Flat && shadow > 0)
			{
				using (SolidBrush brush = new SolidBrush(SystemColors.ControlDark))
				{
					g.FillRectangle(brush, frame.Left + shadow, frame.Top + shadow, frame.Width + 1, frame.Height + 1);
				}
			}
			using (SolidBrush brush = new SolidBrush(SystemColors.Control))
			{
				g.FillRectangle(brush, frame);
			}
			if (parentCtl.BorderWidth > 0)
			{
				if (parentCtl.Flat)
					ControlPaint.DrawBorder(g, frame, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
				else
					ControlPaint.DrawBorder3D(g, frame, Border3DStyle.Raised);
			}
			if (image != null)
			{
				Rectangle area = ImageArea();
				g.DrawImage(image, area.Left + (area.Width - image.Width) / 2, area.Top + (area.Height - image.Height) / 2, image.Width, image.Height);
			}
			if (titleHeight > 0)
			{
				Color back = parentCtl.BackColor;
				Color fore = ForeColor;
				if (selected)
				{
					back = parentCtl.SelectionBackColor.IsEmpty ? SystemColors.Highlight : parentCtl.SelectionBackColor;
					fore = parentCtl.SelectionForeColor.IsEmpty ? SystemColors.HighlightText : parentCtl.SelectionForeColor;
				}
				else if (highlighted)
				{
					back = parentCtl.HighlightBackColor.IsEmpty ? SystemColors.HotTrack : parentCtl.HighlightBackColor;
					fore = parentCtl.HighlightForeColor.IsEmpty ? SystemColors.HighlightText : parentCtl.HighlightForeColor;
				}
				Rectangle titleRect = new Rectangle(0, Height - titleHeight, Width, titleHeight);
				using (SolidBrush brush = new SolidBrush(back))
				{
					g.FillRectangle(brush, titleRect);
				}
				TextRenderer.DrawText(g, title, parentCtl.TitleFont, titleRect, fore,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			Highlighted = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Highlighted = false;
			base.OnMouseLeave(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && image != null)
			{
				image.Dispose();
				image = null;
			}
			base.Dispose(disposing);
		}
	}
}
