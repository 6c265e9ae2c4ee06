using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Windows.Forms.Tests
{
    /// <summary>
    /// The load and save boxes of ImGearWinForms, answered as a user would: the path typed, the
    /// format picked from the list the registered filters give, OK pressed.
    /// </summary>
    public class FormatBoxesTests
    {
        /// <summary>
        /// Registers the common formats as their entry class does behind the licence, here in
        /// evaluation.
        /// </summary>
        internal static void RegisterFormats()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            if (!ImGearFileFormats.Filters.Contains(ImGearFormats.BMP))
                ImGearCommonFormats.Initialize();
        }

        private static T Answer<T>(string title, string path, Func<T> show, bool pickBmp = true)
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (box == null)
                    return;
                Application.Idle -= idle;
                Control[] controls = Descendants(box).ToArray();
                controls.OfType<TextBox>().First().Text = path;
                if (pickBmp)
                {
                    ComboBox formats = controls.OfType<ComboBox>().Last();
                    IImGearFormat bmp = ImGearFileFormats.Filters.Get(ImGearFormats.BMP);
                    formats.SelectedIndex = formats.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == bmp.FullName + " (" + bmp.DefaultExtension + ")");
                }
                ((Button)box.AcceptButton).PerformClick();
            };
            Application.Idle += idle;
            RegisterFormats();
            return show();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        [Fact]
        public void LoadBoxGivesTheFileAndTheChosenFormat()
        {
            string path = Path.GetTempFileName();
            try
            {
                ImGearLoadingSelection selection = Answer("Open", path, () => ImGearWinForms.SelectLocalFileToLoad(null, "Open"));
                Assert.Equal(path, selection.File.Path);
                Assert.Equal(ImGearFormats.BMP, selection.Format);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SaveBoxOffersTheRegisteredFormats()
        {
            ImGearPage page = PageViewTests.MakePage(255, 255);
            ImGearSavingSelection selection = Answer("Save", "out.bmp", () => ImGearWinForms.SelectLocalFileToSave(null, "Save", page));
            Assert.IsType<ImGearLocalFile>(selection.File);
            Assert.Equal(ImGearSavingFormats.BMP, selection.Format);
        }

        [Fact]
        public void SavePageAndLoadPageBoxesWriteAndReadThePage()
        {
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(Answer("Save Page", path, () => ImGearWinForms.SavePage(null, PageViewTests.MakePage(255, 255))));
                ImGearPage page = Answer("Load Page", path, () => ImGearWinForms.LoadPage(null));
                Assert.Equal(40, page.DIB.Width);
                Assert.Equal(20, page.DIB.Height);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadPageBoxDetectsTheFormatWhenNoneIsPicked()
        {
            RegisterFormats();
            string path = Path.GetTempFileName();
            try
            {
                using (FileStream stream = File.Create(path))
                {
                    ImGearFileFormats.SavePage(PageViewTests.MakePage(255, 255), stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
                }
                ImGearPage page = Answer("Load Page", path, () => ImGearWinForms.LoadPage(null), pickBmp: false);
                Assert.Equal(40, page.DIB.Width);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FileInfoBoxDescribesTheFileAndItsPage()
        {
            RegisterFormats();
            string path = Path.GetTempFileName();
            try
            {
                using (FileStream stream = File.Create(path))
                {
                    ImGearFileFormats.SavePage(PageViewTests.MakePage(255, 255), stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
                }
                string pageCount = null, pageSize = null;
                EventHandler idle = null;
                idle = (sender, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "IGFileInfoBox");
                    if (box == null)
                        return;
                    Application.Idle -= idle;
                    pageCount = box.Controls.Find("pageCount", true)[0].Text;
                    pageSize = box.Controls.Find("pageSize", true)[0].Text;
                    ((Button)box.CancelButton).PerformClick();
                };
                Application.Idle += idle;
                ImGearWinForms.ShowFileInfo(null, path);
                Assert.Equal("1", pageCount);
                Assert.Equal("40x20 pixels", pageSize);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
