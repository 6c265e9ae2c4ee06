// Stand-in for the product-updates web site: serves a folder of releases over HTTP on this
// machine, laid out as <component>\<version>\ with <component>.manifest and the files, and
// ProductCompatibilityMatrix.xml at the top. A folder's URL answers with its sub-folder names,
// one a line; a file's URL with the file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ProductUpdates
{
    public class ProductUpdatesServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly string _prefix;

        /// <summary>prefix such as http://localhost:8736/ProductUpdates/</summary>
        public ProductUpdatesServer(string folder, string prefix)
        {
            _folder = Path.GetFullPath(folder);
            _prefix = prefix;
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(new Uri(_prefix).AbsolutePath.Length));
            string path = Path.GetFullPath(Path.Combine(_folder, relative.Replace('/', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(_folder))
            {
                context.Response.StatusCode = 403;
            }
            else if (Directory.Exists(path))
            {
                string list = String.Join("\n", Directory.GetDirectories(path).Select(Path.GetFileName).OrderBy(n => n));
                byte[] bytes = Encoding.UTF8.GetBytes(list);
                context.Response.ContentType = "text/plain";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else if (File.Exists(path))
            {
                using (FileStream file = File.OpenRead(path))
                    file.CopyTo(context.Response.OutputStream);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
