// Stand-in for the product-updates web site: serves the folder given as the first argument
// (default: Releases beside this program) at http://localhost:8736/ProductUpdates/.
using System;
using System.IO;

namespace ProductUpdates
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Releases");
            string prefix = args.Length > 1 ? args[1] : "http://localhost:8736/ProductUpdates/";
            using (ProductUpdatesServer server = new ProductUpdatesServer(folder, prefix))
            {
                server.Start();
                Console.WriteLine("Serving " + folder + " at " + prefix + ". Press Enter to stop.");
                if (Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
