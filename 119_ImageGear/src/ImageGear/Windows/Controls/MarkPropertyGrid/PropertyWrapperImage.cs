namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    using ImageGear.ART;
    using ImageGear.Core;
    using ImageGear.Display;
    using ImageGear.Formats;
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// Wraps an ImGearARTImage. The border is exposed through a cached border object so that its
    /// settings can still be edited while the mark has no border.
    /// </summary>
    internal sealed class PropertyWrapperImage : ArtMarkPropertyWrapper
    {
        #region Private Variables

        /// <summary>
        /// The ImGearARTImage object wrapped by this class
        /// </summary>
        private ImGearARTImage mark;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyWrapperImage"/> class.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="res">The resolution.</param>
        public PropertyWrapperImage(ImGearARTMark mark, IImGearResolution res)
        {
            // Stores the resolution and the untyped mark for the base class; the cast below throws
            // if the mark is not an ImGearARTImage.
            this.resolution = res;
            this.untypedMark = mark;
            this.mark = (ImGearARTImage)mark;
            this.MarkTypeName = "Image";
            // Caches the mark's own border object when it has one, so edits made through this
            // wrapper apply to the border the mark already uses.
            this.border = this.mark.Border;

            if (this.border == null)
            {
                this.border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 0, ImGearARTPenStyle.Solid);
            }
        }

        #endregion

        #region Accessors

        #region Border Accessors

        /// <summary>
        /// Gets or sets the color of the border of the image.
        /// </summary>
        [Category("Border")]
        [DisplayName("Color")]
        public Color BorderColor
        {
            get
            {
                // Read from the cached border rather than the mark, so this works the same whether
                // or not the border is visible.
                return ArtMarkPropertyWrapper.ToWPFColor(this.border.Color);
            }

            set
            {
                // The edit always goes to the cached border; it is pushed to the mark only if the
                // mark currently shows a border.
                this.border.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                // When the border is hidden, the mark is left without one, and the edit waits in
                // the cache until BorderVisible is turned on.
                if (this.mark.Border != null)
                {
                    this.mark.Border = this.border;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style of the border of the image.
        /// </summary>
        [DisplayName("Style")]
        [Category("Border")]
        public ImGearARTPenStyle BorderStyle
        {
            get
            {
                return this.border.Style;
            }

            set
            {
                // Follows the same rule as BorderColor: edit the cache, then push it to the mark
                // only while the border is visible.
                this.border.Style = value;
                if (this.mark.Border != null)
                {
                    this.mark.Border = this.border;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the width of the border of the image.
        /// </summary>
        [DisplayName("Width")]
        [Category("Border")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        public int BorderWidth
        {
            get
            {
                return this.border.Width;
            }

            set
            {
                // Follows the same rule as BorderColor. The 0 to 10 range comes from the attribute
                // only.
                this.border.Width = value;
                if (this.mark.Border != null)
                {
                    this.mark.Border = this.border;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the border of the image should be visible.
        /// </summary>
        [DisplayName("Visibility")]
        [Category("Border")]
        public bool BorderVisible
        {
            get
            {
                // Visibility is not stored anywhere; it is derived from whether the mark's border
                // is null.
                return (this.mark.Border != null);
            }

            set
            {
                // Hiding the border detaches it from the mark, but the cached border and its
                // settings are kept for when it is shown again.
                if (value == false)
                {
                    this.mark.Border = null;
                }
                else
                {
                    // Attaches the cached border only if none is attached, so turning visibility
                    // on again does not replace a border that is already there.
                    if (this.mark.Border == null)
                    {
                        this.mark.Border = this.border;
                    }
                }

                this.OnPropertyChanged();
            }
        }

        #endregion

        #region General Accessors

        /// <summary>
        /// Gets or sets a value indicating whether this image mark is visible or invisible.
        /// </summary>
        [DisplayName("Visibility")]
        [Category("General")]
        public bool Visibility
        {
            get
            {
                return this.mark.Visible;
            }

            set
            {
                this.mark.Visible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the aspect ratio of the image in this mark, relative to the image's physical aspect. 
        /// </summary>
        /// <value>
        /// The aspect ratio.
        /// </value>
        [ArtMarkPropertyWrapper.MinMaxValue(1, 20)]
        [Category("General")]
        [DisplayName("Aspect Ratio")]
        public int AspectRatio
        {
            get
            {
                // The cast to int drops the fraction, so a mark ratio of 2.5 is shown as 2.
                // Writing that back would store 2.
                return (int)this.mark.AspectRatio;
            }

            set
            {
                // Whole values from 1 to 20 only, as set by the attribute; the int is widened to
                // the mark's type.
                this.mark.AspectRatio = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment mode of the image within the mark.
        /// </summary>
        /// <value>
        /// The type of the algn.
        /// </value>
        [DisplayName("Alignment, Horizontal")]
        [Category("General")]
        public ImGearAlignmentHModes AlignmentH
        {
            get
            {
                return this.mark.AlignmentH;
            }

            set
            {
                this.mark.AlignmentH = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment mode of the image within the mark.
        /// </summary>
        /// <value>
        /// The type of the algn.
        /// </value>
        [Category("General")]
        [DisplayName("Alignment, Vertical")]
        public ImGearAlignmentVModes AlignmentV
        {
            get
            {
                return this.mark.AlignmentV;
            }

            set
            {
                this.mark.AlignmentV = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the image after rendering.
        /// </summary>
        /// <value>
        /// The ImGearOrientationModes value.
        /// </value>
        [DisplayName("Orientation")]
        [Category("General")]
        public ImGearOrientationModes Orientation
        {
            get
            {
                return this.mark.Orientation;
            }

            set
            {
                this.mark.Orientation = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the fit mode of the image when rendering.
        /// </summary>
        /// <value>
        /// The type of the fit.
        /// </value>
        [Category("General")]
        [DisplayName("Fit Mode")]
        public ImGearFitModes FitMode
        {
            get
            {
                return this.mark.FitMode;
            }

            set
            {
                this.mark.FitMode = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        [DisplayName("File Name")]
        [Editor("ImageGear.Windows.Controls.MarkPropertyGrid.FileNameEditor")]
        [Category("General")]
        public string FileName
        {
            get
            {
                // A null file name is shown as an empty string so the grid never has to handle
                // null.
                if (this.mark.FileName != null)
                {
                    return this.mark.FileName;
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                // Clears both image sources first, so whichever branch runs next leaves the mark
                // with at most one source.
                ImGearPage previousPage = this.mark.Page;
                string previousFileName = this.mark.FileName;
                this.mark.Page = null;
                this.mark.FileName = string.Empty;

                // A null or empty value leaves the mark with neither a page nor a file name.
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        // Asks whether to embed the image data in the mark. Yes loads the pixels;
                        // No keeps only the path.
                        if (System.Windows.MessageBox.Show("Load image in to image mark? New mark will be larger if pressed", "File Data", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                        {
                            // The file is opened read-only and is shared for reading. An open
                            // failure is raised here because it is outside the try block.
                            using (System.IO.Stream input = System.IO.File.Open(value, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                            {
                                try
                                {
                                    // Only the first page, index 0, of a multi-page file is
                                    // loaded.
                                    ImGearPage p = ImGearFileFormats.LoadPage(input, 0);
                                    // If loading throws, the mark's previous page and file
                                    // name are put back and the error is passed on, so the
                                    // grid's row reports it through ValueError.
                                    this.mark.Page = p;
                                }
                                catch (Exception)
                                {
                                    this.mark.Page = previousPage;
                                    this.mark.FileName = previousFileName;
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            // Stores only the path; no file data is read in this branch.
                            this.mark.FileName = value;
                        }
                    }
                }

                // Passes the property name explicitly, while the other setters call
                // OnPropertyChanged with no argument.
                this.OnPropertyChanged("FileName");
            }
        }

        #endregion

        #endregion
    }
}
