// Stand-in for GalraNoHEDConverter.exe, the process the image processor (004) starts to turn HED
// (HighEdit) documents into RTF; the real program is not among these files. It serves 075's
// IHighEditConversion over WCF (BasicHttp) on http://localhost:<port>/HighEditConversion: the
// document is loaded into the HighEdit editor (124, over its native stand-in) and saved as RTF
// beside it as "<path>.RTF". Run: mono GalraNoHEDConverter.exe <keepAliveMs> <port>; it ends after
// keepAliveMs without a call.
namespace GalraNo.Stubs.HEDConverter
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using GalraNo.Contract.ImageProcessor;
    using GalraNo.HighEdit;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class HighEditConversion : IHighEditConversion
    {
        internal static DateTime LastCall = DateTime.Now;

        private readonly HighEditControl _editor = new HighEditControl();

        public bool ConvertImage(string fileToConvert)
        {
            LastCall = DateTime.Now;
            return _editor.Initialize() && _editor.LoadDocument(fileToConvert) && _editor.SaveRichText(fileToConvert + ".RTF");
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int keepAlive = args.Length > 0 ? int.Parse(args[0]) : 120000;
            string port = args.Length > 1 ? args[1] : "9009";
            using (var host = new ServiceHost(new HighEditConversion()))
            {
                host.AddServiceEndpoint(typeof(IHighEditConversion), new BasicHttpBinding(), "http://localhost:" + port + "/HighEditConversion");
                host.Open();
                while (DateTime.Now - HighEditConversion.LastCall < TimeSpan.FromMilliseconds(keepAlive))
                {
                    Thread.Sleep(500);
                }
            }
        }
    }
}
