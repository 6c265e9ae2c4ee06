// Stand-in for GalraNoPdfConverter.exe, the process the image processor (004) starts to rasterize
// a PDF page; the real program is not among these files. It serves 075's IPDFConversion over WCF
// (BasicHttp) on http://localhost:<port>/PdfConversion and hands the work on to Poppler's
// pdfinfo (the page count) and pdftoppm (the page, 0-based iPageNumber, as a 150 dpi JPEG).
// Run: mono GalraNoPdfConverter.exe <keepAliveMs> <port> [<parentPid>]; it ends after keepAliveMs
// without a call, on SigTerminate, or when the parent process is gone.
namespace GalraNo.Stubs.PdfConverter
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.Text.RegularExpressions;
    using System.Threading;
    using GalraNo.Contract.ImageProcessor;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class PdfConversion : IPDFConversion
    {
        internal static DateTime LastCall = DateTime.Now;
        internal static bool Terminated;

        public ngIGConversionDataReturn ConvertPdf(ngIGConversionData _ngIGConversionData)
        {
            LastCall = DateTime.Now;
            string pdf = Path.GetTempFileName();
            try
            {
                using (FileStream file = File.Create(pdf))
                {
                    _ngIGConversionData.InputFileStream.CopyTo(file);
                }
                int pages = int.Parse(Regex.Match(Run("pdfinfo", "\"" + pdf + "\""), @"^Pages:\s*(\d+)", RegexOptions.Multiline).Groups[1].Value);
                int page = _ngIGConversionData.iPageNumber + 1;
                Run("pdftoppm", "-jpeg -r 150 -singlefile -f " + page + " -l " + page + " \"" + pdf + "\" \"" + pdf + "\"");
                var jpg = new MemoryStream(File.ReadAllBytes(pdf + ".jpg"));
                File.Delete(pdf + ".jpg");
                return new ngIGConversionDataReturn { TotalPages = pages, jpg = jpg };
            }
            finally
            {
                File.Delete(pdf);
            }
        }

        public void SigTerminate()
        {
            Terminated = true;
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(program + " failed: " + error);
                }
                return output;
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int keepAlive = args.Length > 0 ? int.Parse(args[0]) : 30000;
            string port = args.Length > 1 ? args[1] : "9010";
            int parent = args.Length > 2 ? int.Parse(args[2]) : 0;
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            using (var host = new ServiceHost(new PdfConversion()))
            {
                host.AddServiceEndpoint(typeof(IPDFConversion), binding, "http://localhost:" + port + "/PdfConversion");
                host.Open();
                while (!PdfConversion.Terminated && DateTime.Now - PdfConversion.LastCall < TimeSpan.FromMilliseconds(keepAlive) && (parent == 0 || ParentAlive(parent)))
                {
                    Thread.Sleep(500);
                }
            }
        }

        private static bool ParentAlive(int parent)
        {
            try
            {
                return !Process.GetProcessById(parent).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
