/*
 * Presents an image annotation's visibility, aspect ratio, alignment, orientation, fit mode and
 * source file to the property grid, each read from and written to the mark directly. Setting a
 * file name either embeds the image by loading a page into the mark, or links it by storing the
 * path, as chosen in a yes/no dialog.
 */
using System;
using System.ComponentModel;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using System.IO;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperImage : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTImage mark;

        public PropertyWrapperImage(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = mark;
            this.mark = (ImGearARTImage)mark;
            this.MarkTypeName = "Image";
        }

        [Category("General"), DisplayName("Visibility")]
        public bool Visibility
        {
            get { return ((ImGearARTMark)mark).Visible; }
            set
            {
                ((ImGearARTMark)mark).Visible = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Aspect Ratio"), MinMaxValue(1.0, 20.0)]
        public int AspectRatio
        {
            // The mark's aspect ratio is truncated to an int for display, so 1.75 shows as 1, and
            // any value set here is whole.
            get { return (int)mark.AspectRatio; }
            set
            {
                mark.AspectRatio = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Alignment, Horizontal")]
        public ImGearAlignmentHModes AlignmentH
        {
            get { return mark.AlignmentH; }
            set
            {
                mark.AlignmentH = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Alignment, Vertical")]
        public ImGearAlignmentVModes AlignmentV
        {
            get { return mark.AlignmentV; }
            set
            {
                mark.AlignmentV = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Orientation")]
        public ImGearOrientationModes Orientation
        {
            get { return mark.Orientation; }
            set
            {
                mark.Orientation = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Fit Mode")]
        public ImGearFitModes FitMode
        {
            get { return mark.FitMode; }
            set
            {
                mark.FitMode = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("File Name"), Editor("ImageGear.ART.Windows.Controls.MarkPropertyGrid.FileNameEditor")]
        public string FileName
        {
            // A null file name is shown as an empty string.
            get { return mark.FileName ?? ""; }
            set
            {
                // Both sources are cleared first, so a null or empty value leaves the mark with
                // neither an embedded page nor a linked file.
                mark.Page = null;
                mark.FileName = "";
                if (value != null && value.Length > 0)
                {
                    if (System.Windows.MessageBox.Show("Do you want to embed the Image file?", "Annotator", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        // The file is opened for reading with FileShare.Read, so other readers are
                        // not blocked, and the stream is disposed once loading ends.
                        using (Stream stream = File.Open(value, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            try
                            {
                                // Loads page index 0; if loading throws, the exception is caught
                                // and ignored, and Page stays null from the clearing above, so the
                                // mark ends with no image.
                                mark.Page = ImGearFileFormats.LoadPage(stream, 0);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        mark.FileName = value;
                    }
                }
                // Only "FileName" is raised here, not the all-properties change that the other
                // setters use.
                this.OnPropertyChanged("FileName");
            }
        }
    }

}
