/*
 * Shows a read-only dialog describing an image file: its path, size, detected format and page
 * count, plus details and a thumbnail for one chosen page. The constructor opens the file once to
 * fill the file-level fields and lists the zero-based page numbers in the combo box. Selecting the
 * first entry raises SelectedIndexChanged, which runs UpdatePageInfo. UpdatePageInfo reopens the
 * file by the path stored in the path box, loads just that page and fills the page pane.
 * GetColorProfileDescription walks the bytes of an embedded ICC profile to find its description
 * text, and GetUnitsName turns resolution units into short labels.
 */
namespace ImageGear.Windows.Forms
{
  using ImageGear.Core;
  using ImageGear.Formats;
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Windows.Forms;
  using System.Text;

  /// <summary>
  /// Summary description for IGFileInfoBox.
  /// </summary>
  internal class IGFileInfoBox : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button close;
    private System.Windows.Forms.ComboBox pageNumbers;
        private System.Windows.Forms.TextBox filePath;
    private System.Windows.Forms.Label filePathHead;
    private System.Windows.Forms.Label fileFormatHead;
    private System.Windows.Forms.TextBox fileFormat;
    private System.Windows.Forms.Label pageCountHead;
    private System.Windows.Forms.TextBox pageCount;
    private System.Windows.Forms.TextBox fileSize;
        private System.Windows.Forms.Label fileSizeHead;
    private System.Windows.Forms.GroupBox pageBox;
    private System.Windows.Forms.Label pageSizeHead;
        private System.Windows.Forms.Label pageBitDepthHead;
    private System.Windows.Forms.Label pageResolutionHead;
        private System.Windows.Forms.TextBox pageBitDepth;
    private System.Windows.Forms.TextBox pageSize;
    private System.Windows.Forms.TextBox pageResolution;
    private System.Windows.Forms.PictureBox pagePreviewBox;
        private System.Windows.Forms.TextBox pageColorSpace;
    private System.Windows.Forms.Label pageSpaceHead;
        private System.Windows.Forms.TextBox pageChannelDepths;
    private System.Windows.Forms.Label pageChannelDepthsHead;
    /// <summary>
    /// Index of the page whose details are shown; -1 means none yet, so the first selection always
    /// loads a page.
    /// </summary>
    private int currPageNumber = -1;
  
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox pageCompression;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox pageResolutionCount;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox pageColorProfile;

    public IGFileInfoBox(string filePath)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      //
      // Checking whether file actually exists.
      //
      if (!File.Exists(filePath))
      {
        // The check runs before the try block, so this error is not turned into the "Unknown"
        // state by the catch below.
        ImGearException.ThrowError(ImGearErrorCodes.FILE_NOT_FOUND, "Path '" + filePath + "' doesn't exists.");
      }
      //
      // Let edit box display file name
      //
      this.filePath.Text = filePath;
      try
      {
        // The file is opened read-only and shared for reading; the stream is closed before any
        // page is loaded, because UpdatePageInfo opens its own stream.
        using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          // Retrieve size of opened file
          fileSize.Text = String.Format("{0:F1} Kb", stream.Length / 1024.0);
          // Detect file format
          IImGearFormat format = ImGearFileFormats.Detect(stream);
          // An unknown format is raised inside the try, so it ends in the catch, which shows
          // "Unknown" and disables the page pane.
          if (format.ID == ImGearFormats.UNKNOWN)
            ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT, "Failed to detect file format.");
          // Get descriptive name of file format.
          fileFormat.Text = format.FullName;
          // Retrieve number of pages containing in file
          int nPages = ImGearFileFormats.GetPageCount(stream, format.ID);
          // A count of zero or less shows "Unknown" and leaves the combo box empty, so no page is
          // ever selected or loaded.
          if (nPages > 0)
            pageCount.Text = nPages.ToString();
          else
            pageCount.Text = "Unknown";
          // Fill page numbers combobox
          for (int i = 0; i < nPages; i++)
            pageNumbers.Items.Add(i);                  
        }
        // Select first page if any
        if (pageNumbers.Items.Count > 0)
          pageNumbers.SelectedIndex = 0;
      }
      catch
      {
        // Couldn't detect file format
        fileFormat.Text = "Unknown";
        // UpdatePageInfo enables the pane again when a page load is attempted.
        pageBox.Enabled = false; // Let disable page information
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if(components != null) components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.close = new System.Windows.Forms.Button();
      this.pageNumbers = new System.Windows.Forms.ComboBox();
      this.filePath = new System.Windows.Forms.TextBox();
      this.filePathHead = new System.Windows.Forms.Label();
      this.fileFormatHead = new System.Windows.Forms.Label();
      this.fileFormat = new System.Windows.Forms.TextBox();
      this.pageCountHead = new System.Windows.Forms.Label();
      this.pageCount = new System.Windows.Forms.TextBox();
      this.fileSize = new System.Windows.Forms.TextBox();
      this.fileSizeHead = new System.Windows.Forms.Label();
      this.pageBox = new System.Windows.Forms.GroupBox();
      this.pageSizeHead = new System.Windows.Forms.Label();
      this.pageBitDepthHead = new System.Windows.Forms.Label();
      this.pageResolutionHead = new System.Windows.Forms.Label();
      this.pageBitDepth = new System.Windows.Forms.TextBox();
      this.pageSize = new System.Windows.Forms.TextBox();
      this.pageResolution = new System.Windows.Forms.TextBox();
      this.pagePreviewBox = new System.Windows.Forms.PictureBox();
      this.pageColorSpace = new System.Windows.Forms.TextBox();
      this.pageSpaceHead = new System.Windows.Forms.Label();
      this.pageChannelDepths = new System.Windows.Forms.TextBox();
      this.pageChannelDepthsHead = new System.Windows.Forms.Label();
      this.pageCompression = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.pageColorProfile = new System.Windows.Forms.TextBox();
      this.pageResolutionCount = new System.Windows.Forms.TextBox();
      this.pageBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pagePreviewBox)).BeginInit();
      this.SuspendLayout();
      // 
      // close
      // 
      this.close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.close.Location = new System.Drawing.Point(445, 356);
      this.close.Name = "close";
      this.close.Size = new System.Drawing.Size(90, 27);
      this.close.TabIndex = 0;
      this.close.Text = " Close";
      // 
      // pageNumbers
      // 
      this.pageNumbers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.pageNumbers.Location = new System.Drawing.Point(55, 106);
      this.pageNumbers.Name = "pageNumbers";
      this.pageNumbers.Size = new System.Drawing.Size(67, 24);
      this.pageNumbers.TabIndex = 9;
      this.pageNumbers.SelectedIndexChanged += new System.EventHandler(this.UpdatePageInfo);
      // 
      // filePath
      // 
      this.filePath.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.filePath.Location = new System.Drawing.Point(87, 18);
      this.filePath.Name = "filePath";
      this.filePath.ReadOnly = true;
      this.filePath.Size = new System.Drawing.Size(442, 15);
      this.filePath.TabIndex = 2;
      this.filePath.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // filePathHead
      // 
      this.filePathHead.Location = new System.Drawing.Point(19, 18);
      this.filePathHead.Name = "filePathHead";
      this.filePathHead.Size = new System.Drawing.Size(48, 19);
      this.filePathHead.TabIndex = 1;
      this.filePathHead.Text = "Path:";
      // 
      // fileFormatHead
      // 
      this.fileFormatHead.Location = new System.Drawing.Point(19, 55);
      this.fileFormatHead.Name = "fileFormatHead";
      this.fileFormatHead.Size = new System.Drawing.Size(58, 19);
      this.fileFormatHead.TabIndex = 5;
      this.fileFormatHead.Text = "Format:";
      // 
      // fileFormat
      // 
      this.fileFormat.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.fileFormat.Location = new System.Drawing.Point(97, 55);
      this.fileFormat.Name = "fileFormat";
      this.fileFormat.ReadOnly = true;
      this.fileFormat.Size = new System.Drawing.Size(432, 15);
      this.fileFormat.TabIndex = 6;
      this.fileFormat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageCountHead
      // 
      this.pageCountHead.Location = new System.Drawing.Point(19, 74);
      this.pageCountHead.Name = "pageCountHead";
      this.pageCountHead.Size = new System.Drawing.Size(87, 18);
      this.pageCountHead.TabIndex = 7;
      this.pageCountHead.Text = "Page Count:";
      // 
      // pageCount
      // 
      this.pageCount.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageCount.Location = new System.Drawing.Point(126, 74);
      this.pageCount.Name = "pageCount";
      this.pageCount.ReadOnly = true;
      this.pageCount.Size = new System.Drawing.Size(403, 15);
      this.pageCount.TabIndex = 8;
      this.pageCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // fileSize
      // 
      this.fileSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.fileSize.Location = new System.Drawing.Point(87, 37);
      this.fileSize.Name = "fileSize";
      this.fileSize.ReadOnly = true;
      this.fileSize.Size = new System.Drawing.Size(442, 15);
      this.fileSize.TabIndex = 4;
      this.fileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // fileSizeHead
      // 
      this.fileSizeHead.Location = new System.Drawing.Point(19, 37);
      this.fileSizeHead.Name = "fileSizeHead";
      this.fileSizeHead.Size = new System.Drawing.Size(48, 18);
      this.fileSizeHead.TabIndex = 3;
      this.fileSizeHead.Text = "Size:";
      // 
      // pageBox
      // 
      this.pageBox.Controls.Add(this.pageSizeHead);
      this.pageBox.Controls.Add(this.pageBitDepthHead);
      this.pageBox.Controls.Add(this.pageResolutionHead);
      this.pageBox.Controls.Add(this.pageBitDepth);
      this.pageBox.Controls.Add(this.pageSize);
      this.pageBox.Controls.Add(this.pageResolution);
      this.pageBox.Controls.Add(this.pagePreviewBox);
      this.pageBox.Controls.Add(this.pageColorSpace);
      this.pageBox.Controls.Add(this.pageSpaceHead);
      this.pageBox.Controls.Add(this.pageChannelDepths);
      this.pageBox.Controls.Add(this.pageChannelDepthsHead);
      this.pageBox.Controls.Add(this.pageCompression);
      this.pageBox.Controls.Add(this.label1);
      this.pageBox.Controls.Add(this.label2);
      this.pageBox.Controls.Add(this.label3);
      this.pageBox.Controls.Add(this.pageColorProfile);
      this.pageBox.Controls.Add(this.pageResolutionCount);
      this.pageBox.Location = new System.Drawing.Point(10, 111);
      this.pageBox.Name = "pageBox";
      this.pageBox.Size = new System.Drawing.Size(531, 239);
      this.pageBox.TabIndex = 10;
      this.pageBox.TabStop = false;
      this.pageBox.Text = "Page";
      // 
      // pageSizeHead
      // 
      this.pageSizeHead.Location = new System.Drawing.Point(269, 28);
      this.pageSizeHead.Name = "pageSizeHead";
      this.pageSizeHead.Size = new System.Drawing.Size(86, 18);
      this.pageSizeHead.TabIndex = 0;
      this.pageSizeHead.Text = "Dimensions:";
      // 
      // pageBitDepthHead
      // 
      this.pageBitDepthHead.Location = new System.Drawing.Point(269, 86);
      this.pageBitDepthHead.Name = "pageBitDepthHead";
      this.pageBitDepthHead.Size = new System.Drawing.Size(96, 19);
      this.pageBitDepthHead.TabIndex = 6;
      this.pageBitDepthHead.Text = "Bit Depth:";
      // 
      // pageResolutionHead
      // 
      this.pageResolutionHead.Location = new System.Drawing.Point(269, 106);
      this.pageResolutionHead.Name = "pageResolutionHead";
      this.pageResolutionHead.Size = new System.Drawing.Size(96, 18);
      this.pageResolutionHead.TabIndex = 8;
      this.pageResolutionHead.Text = "Resolution:";
      // 
      // pageBitDepth
      // 
      this.pageBitDepth.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageBitDepth.Location = new System.Drawing.Point(385, 85);
      this.pageBitDepth.Name = "pageBitDepth";
      this.pageBitDepth.ReadOnly = true;
      this.pageBitDepth.Size = new System.Drawing.Size(134, 15);
      this.pageBitDepth.TabIndex = 7;
      this.pageBitDepth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageSize
      // 
      this.pageSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageSize.Location = new System.Drawing.Point(375, 28);
      this.pageSize.Name = "pageSize";
      this.pageSize.ReadOnly = true;
      this.pageSize.Size = new System.Drawing.Size(144, 15);
      this.pageSize.TabIndex = 1;
      this.pageSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageResolution
      // 
      this.pageResolution.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageResolution.Location = new System.Drawing.Point(385, 104);
      this.pageResolution.Name = "pageResolution";
      this.pageResolution.ReadOnly = true;
      this.pageResolution.Size = new System.Drawing.Size(134, 15);
      this.pageResolution.TabIndex = 9;
      this.pageResolution.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pagePreviewBox
      // 
      this.pagePreviewBox.BackColor = System.Drawing.SystemColors.Control;
      this.pagePreviewBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pagePreviewBox.Location = new System.Drawing.Point(19, 28);
      this.pagePreviewBox.Name = "pagePreviewBox";
      this.pagePreviewBox.Size = new System.Drawing.Size(240, 194);
      this.pagePreviewBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pagePreviewBox.TabIndex = 2;
      this.pagePreviewBox.TabStop = false;
      // 
      // pageColorSpace
      // 
      this.pageColorSpace.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageColorSpace.Location = new System.Drawing.Point(375, 47);
      this.pageColorSpace.Name = "pageColorSpace";
      this.pageColorSpace.ReadOnly = true;
      this.pageColorSpace.Size = new System.Drawing.Size(144, 15);
      this.pageColorSpace.TabIndex = 3;
      this.pageColorSpace.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageSpaceHead
      // 
      this.pageSpaceHead.Location = new System.Drawing.Point(269, 47);
      this.pageSpaceHead.Name = "pageSpaceHead";
      this.pageSpaceHead.Size = new System.Drawing.Size(86, 19);
      this.pageSpaceHead.TabIndex = 2;
      this.pageSpaceHead.Text = "ColorSpace:";
      // 
      // pageChannelDepths
      // 
      this.pageChannelDepths.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageChannelDepths.Location = new System.Drawing.Point(394, 66);
      this.pageChannelDepths.Name = "pageChannelDepths";
      this.pageChannelDepths.ReadOnly = true;
      this.pageChannelDepths.Size = new System.Drawing.Size(125, 15);
      this.pageChannelDepths.TabIndex = 5;
      this.pageChannelDepths.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageChannelDepthsHead
      // 
      this.pageChannelDepthsHead.Location = new System.Drawing.Point(269, 67);
      this.pageChannelDepthsHead.Name = "pageChannelDepthsHead";
      this.pageChannelDepthsHead.Size = new System.Drawing.Size(105, 18);
      this.pageChannelDepthsHead.TabIndex = 4;
      this.pageChannelDepthsHead.Text = "Channel Depths:";
      // 
      // pageCompression
      // 
      this.pageCompression.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageCompression.Location = new System.Drawing.Point(385, 123);
      this.pageCompression.Name = "pageCompression";
      this.pageCompression.ReadOnly = true;
      this.pageCompression.Size = new System.Drawing.Size(134, 15);
      this.pageCompression.TabIndex = 9;
      this.pageCompression.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(269, 125);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(96, 18);
      this.label1.TabIndex = 8;
      this.label1.Text = "Compression:";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(269, 165);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(91, 18);
      this.label2.TabIndex = 8;
      this.label2.Text = "Color profile:";
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(269, 144);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(187, 18);
      this.label3.TabIndex = 8;
      this.label3.Text = "Number of resolution levels:";
      // 
      // pageColorProfile
      // 
      this.pageColorProfile.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageColorProfile.Location = new System.Drawing.Point(366, 165);
      this.pageColorProfile.Name = "pageColorProfile";
      this.pageColorProfile.ReadOnly = true;
      this.pageColorProfile.Size = new System.Drawing.Size(153, 15);
      this.pageColorProfile.TabIndex = 9;
      this.pageColorProfile.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // pageResolutionCount
      // 
      this.pageResolutionCount.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.pageResolutionCount.Location = new System.Drawing.Point(479, 144);
      this.pageResolutionCount.Name = "pageResolutionCount";
      this.pageResolutionCount.ReadOnly = true;
      this.pageResolutionCount.Size = new System.Drawing.Size(40, 15);
      this.pageResolutionCount.TabIndex = 9;
      this.pageResolutionCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // IGFileInfoBox
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.CancelButton = this.close;
      this.ClientSize = new System.Drawing.Size(553, 395);
      this.Controls.Add(this.pageNumbers);
      this.Controls.Add(this.filePath);
      this.Controls.Add(this.fileFormat);
      this.Controls.Add(this.pageCount);
      this.Controls.Add(this.fileSize);
      this.Controls.Add(this.filePathHead);
      this.Controls.Add(this.fileFormatHead);
      this.Controls.Add(this.pageCountHead);
      this.Controls.Add(this.fileSizeHead);
      this.Controls.Add(this.pageBox);
      this.Controls.Add(this.close);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "IGFileInfoBox";
      this.ShowInTaskbar = false;
      this.Text = "File Information";
      this.Load += new System.EventHandler(this.IGFileInfoBox_Load);
      this.pageBox.ResumeLayout(false);
      this.pageBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pagePreviewBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Returns resolution units name
    /// </summary>
    /// <param name="units">Resolution units which name to be taken</param>
    private static string GetUnitsName(ImGearResolutionUnits units)
    {
      // Any value not listed below yields "Unknown" rather than an exception.
      switch (units)
      {
        case ImGearResolutionUnits.UNSPECIFIED:
          return "None";
        case ImGearResolutionUnits.PPM:
          return "PPM";
        case ImGearResolutionUnits.DPI:
          return "DPI";
        case ImGearResolutionUnits.PPCM:
          return "PPCm";
        case ImGearResolutionUnits.DP10I:
          return "DP10I";
        case ImGearResolutionUnits.PP10CM:
          return "PP10Cm";
        default:
          return "Unknown";
      }
    }

    /// <summary>
    /// Runs on each page selection and refills every page field. The combo items are the ints added
    /// in the constructor, so they parse back to the zero-based page index. Reselecting the page
    /// already shown does nothing.
    /// </summary>
    private void UpdatePageInfo(object sender, System.EventArgs e)
    {
      // Retrieve zero-based index
      int pageNumber = int.Parse(pageNumbers.SelectedItem.ToString());
      // Check whether imaged page switched
      if (currPageNumber!=pageNumber)
      {
        // Backup of file name currently selected
        string currentPath = filePath.Text;
        // Any failure from opening, loading or thumbnail creation falls to the catch, which blanks
        // the pane instead of closing the dialog.
        try
        {                    
          pageBox.Enabled = true; // Enable page info pane, disabled earlier because of opening failure
          using (FileStream stream = new FileStream(currentPath, FileMode.Open, FileAccess.Read, FileShare.Read))
          {
            // Only the requested page is decoded, not the whole file.
            ImGearPage page = ImGearFileFormats.LoadPage(stream, pageNumber);
            ImGearDIB pageDIB = page.DIB;
            // Retrieve image size in pixels
            pageSize.Text = pageDIB.Width + "x" + pageDIB.Height + " pixels";
            // Retrieving color depth
            pageBitDepth.Text = pageDIB.BitDepth.ToString();
            // Get color space string
            pageColorSpace.Text = (pageDIB.ColorSpace.Value & ImGearColorSpaceIDs.ImG_CS_ID).ToString();
            if ((pageDIB.ColorSpace.ContainsAlpha))
              pageColorSpace.Text += "+Alpha";
            if ((pageDIB.ColorSpace.ContainsExtra))
              pageColorSpace.Text += "+Extra";
            // Convert array of depths into string if exists
            pageChannelDepths.Text = IGConverter.ArrayToString(pageDIB.ChannelDepths);
            ImGearResolution res = pageDIB.ImageResolution;
            double resX = (double)res.XNumerator/res.XDenominator;
            double resY = (double)res.YNumerator/res.YDenominator;
            pageResolution.Text = resX.ToString("0.00") + "x" + resY.ToString("0.00") + " " + GetUnitsName(res.Units);
            // A missing compression value and an explicit NONE both show "Unknown".
            pageCompression.Text = (page.Metadata.Common.Compression != null && page.Metadata.Common.Compression.Value != ImGearCompressions.NONE) ? 
                page.Metadata.Common.Compression.Value.ToString() : "Unknown";
            pageResolutionCount.Text = (page.Metadata.Common.ResolutionLayersCount != null) ? 
                page.Metadata.Common.ResolutionLayersCount.Value.ToString() : "N/A";
            // A page without an embedded profile shows "None"; otherwise the profile bytes are
            // parsed for a description.
            byte[] profile = page.Metadata.Common.ColorProfile;
            pageColorProfile.Text = (profile == null) ? "None" : GetColorProfileDescription(profile);
            // Figure out appropriate thumbnail size, i.e. size of this image, but
            // we need to recalculate size of the image considering device resolution
            Graphics graphics = this.CreateGraphics();
            try
            {
            double width = pageDIB.Width * (resY>0? resY : 1);
            double height = pageDIB.Height * (resX>0? resX : 1);
            // The smaller scale factor makes both sides fit the preview box while keeping the
            // aspect ratio, e.g. box 240x194 and scaled size 480x194 give ratios 0.5 and 1.0, so
            // 0.5 gives 240x97.
            double ratio = Math.Min(pagePreviewBox.Width / width, pagePreviewBox.Height / height);
            width *= ratio;
            // Clamping to at least one pixel keeps very thin images from producing a zero-sized
            // thumbnail.
            if (width<1)
              width = 1;
            height *= ratio;
            if (height<1)
              height = 1;
            // Read current page and create thumbnail
            pagePreviewBox.BackColor = Color.Gray;
            // The previous thumbnail is disposed only after the new one is assigned, so the
            // picture box never holds a disposed image.
            System.Drawing.Image oldImage = pagePreviewBox.Image;
            pagePreviewBox.Image = IGThumbnail.Create(page, (int)width, (int)height,
                                                      pagePreviewBox.BackColor,
                                                     (int)graphics.DpiX, (int)graphics.DpiY);
            if (oldImage != null)
              oldImage.Dispose();
            }
            finally
            {
              graphics.Dispose();
            }

            // Updated only after success, so a failed load leaves the previous index and a later
            // selection of that page tries again.
            currPageNumber = pageNumber;
          }      
        }
        catch
        {
          // Clears and disposes the thumbnail and marks every page field as failed; the pane stays
          // enabled so another page can be chosen.
          System.Drawing.Image oldImage = pagePreviewBox.Image;
          pagePreviewBox.Image = null;
          if (oldImage != null)
            oldImage.Dispose();
          pageResolution.Text = pageBitDepth.Text = pageChannelDepths.Text = pageColorSpace.Text = pageSize.Text = pageCompression.Text = pageResolutionCount.Text = pageColorProfile.Text = "Failed to retrieve";
        }
      }  
    }

    /// <summary>
    /// Extracts internal color profile description if it exists.
    /// </summary>
    /// <param name="ProfileData">Bytes holding ICC profile data</param>
    /// <returns>Preferred profile description or an error message if it cannot be read</returns>
    // The code below based on document "File Formats for Version 2 Profiles" from
    // http://www.color.org
    internal string GetColorProfileDescription(byte[] ProfileData)
    {
      // Used both as the tag signature searched in the tag table and as the type signature of the
      // tag data.
      const uint DESCRIPTION_TAG = 0x64657363; // 'desc'
      const uint MULTI_LOCALIZED_TAG = 0x6D6C7563; // 'mluc'
      uint position = 0;
      // Read ICC profile header
      // Retrieve profile size.
      uint tag = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
      position += 4;
      // Check if it fits to size of profile constrained in header
      if (ProfileData.Length < tag)
        return "Error reading profile.";
      // Skip preferred CMM type
      position += 4;
      // Skip profile version
      position += 4;
      // Read device class of profile
      const int SIGNATURE_COUNT = 7;
      // 'scnr', 'mntr', 'prtr', 'link', 'spac', 'abst', 'nmcl'
      uint[] signature = new uint[SIGNATURE_COUNT] {0x73636E72, 0x6D6E7472, 0x70727472, 0x6C696E6B, 
                        0x73706163, 0x61627374, 0x6E6D636C };
      bool colorSpaceFound = false;
      // The device class must be one of the seven signatures above, otherwise the bytes are not
      // treated as a profile.
      uint colorSpace = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
      position += 4;
      foreach (uint u in signature)
        if (colorSpace == u)
          colorSpaceFound = true;
      if (!colorSpaceFound)
        return "Error reading profile.";
      // Skip the rest of profile header
      position = 128;
      // Read number of tags.
      uint tagCount = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
      position += 4;
      // Now we need to find pattern 'desc', which corresponds to profile description
      uint descriptionTag = DESCRIPTION_TAG;
      uint nextTagOffset = 0;
      uint nextTagSize = 0;
      uint nextTag = 0;
      bool found = false;
      // Each entry is 12 bytes: signature, offset and size. E.g. the first entry starts at 132 and
      // the second at 144. The loop stops at the first matching entry.
      for (int i=0; i<tagCount; i++)
      {
        nextTag = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
        position += 4;
        nextTagOffset = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
        position += 4;
        nextTagSize = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
        position += 4;
        if (nextTag == descriptionTag)
        {
          found = true;
          break;
        }
      }
      if (!found)
        return "Error reading profile.";
      // Next block is description block
      position = nextTagOffset;
      // Check if we are in profile data body range
      if ((position + nextTagSize) > ProfileData.Length)
        return "Error reading profile.";
      // Read tag signature and switch to appropriate handler
      string description = null;
      // The tag data starts with a type signature that picks how the text is stored.
      uint sign = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
      position += 4;
      switch (sign)
      {
        // Description type
        case DESCRIPTION_TAG:
        {
          // Skips four bytes following the type signature before the text length.
          position += 4;
          uint descriptionLength = IGConverter.ToUInt32(ProfileData, (int)position, IGByteOrder.BigEndian);
          position += 4;
          // The text must fit inside both the tag and the buffer; long arithmetic keeps the sums
          // from wrapping as uint.
          if ((long)position + descriptionLength > (long)nextTagOffset + nextTagSize || (long)position + descriptionLength > ProfileData.Length)
            return "Error reading profile.";
          // Decoded with the system's default code page; the length read from the tag is used as
          // given.
          description = Encoding.Default.GetString(ProfileData, (int)position, (int)descriptionLength);
          break;
        }
        // Multi-localized unicode type
        case MULTI_LOCALIZED_TAG:
        {
          // Multi-localized text is recognised but not decoded, so a distinct message is returned.
          return "Error: unsupported tag in profile header.";
        }
        default:
        {
          return "Error reading profile.";
        }
      }
      return description;
    }

    private void IGFileInfoBox_Load(object sender, System.EventArgs e)
    {

    }
  }
}
