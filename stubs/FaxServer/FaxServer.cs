// Stand-in for the practice's fax server. The API's fax engine (247, FaxEngine) drops each fax
// job in the server's queue folder (the host's "FaxServerQueue" setting). With no fax line here,
// this program takes each job in turn as sent: it reads the number from its "To:" line, moves the
// job to the "sent" folder beside the queue and prints one line a fax.
// Run: mono GalraNo.Stubs.FaxServer.exe <queue folder>
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace GalraNo.Stubs.FaxServer
{
    public static class FaxServer
    {
        public static void Main(string[] args)
        {
            string queue = Path.GetFullPath(args.Length > 0 ? args[0] : "faxqueue");
            string sent = Path.Combine(Path.GetDirectoryName(queue), "sent");
            Directory.CreateDirectory(queue);
            Directory.CreateDirectory(sent);
            Console.WriteLine("Fax server stand-in: waiting for jobs in " + queue);
            while (true)
            {
                foreach (string job in Directory.GetFiles(queue, "*.fax").OrderBy(File.GetCreationTimeUtc))
                {
                    string to = File.ReadLines(job).FirstOrDefault(l => l.StartsWith("To: ", StringComparison.Ordinal));
                    File.Move(job, Path.Combine(sent, Path.GetFileName(job)));
                    Console.WriteLine("{0:u} sent {1} to {2}", DateTime.UtcNow, Path.GetFileName(job), to == null ? "(no number)" : to.Substring(4));
                }
                Thread.Sleep(1000);
            }
        }
    }
}
