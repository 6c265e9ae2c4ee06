// Stand-in for Mono's ASP.NET server xsp4, whose Debian build (mono-xsp4 4.2) stops at start on
// Mono 6.8. It serves the ASP.NET application in the current folder on localhost: each request is
// handed to ASP.NET (HttpRuntime) in the application's domain, and its reply sent back.
// Usage: mono xsp4.exe [--port N] (8080 by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace Xsp4
{
    /// <summary>A reply of the application: status, headers and body.</summary>
    public class Reply : MarshalByRefObject
    {
        public int Status = 200;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }

    /// <summary>The application's side: runs one request through ASP.NET.</summary>
    public class Application : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Reply Process(string verb, string page, string query, string contentType, byte[] body)
        {
            Reply reply = new Reply();
            MemoryStream output = new MemoryStream();
            HttpRuntime.ProcessRequest(new Request(verb, page, query, contentType, body, reply, output));
            reply.Body = output.ToArray();
            return reply;
        }
    }

    /// <summary>One request as ASP.NET sees it.</summary>
    internal class Request : SimpleWorkerRequest
    {
        private readonly string verb;
        private readonly string contentType;
        private readonly byte[] body;
        private readonly Reply reply;
        private readonly MemoryStream output;

        public Request(string verb, string page, string query, string contentType, byte[] body, Reply reply, MemoryStream output)
            : base(page, query, TextWriter.Null)
        {
            this.verb = verb;
            this.contentType = contentType;
            this.body = body;
            this.reply = reply;
            this.output = output;
        }

        public override string GetHttpVerbName()
        {
            return verb;
        }

        public override string GetKnownRequestHeader(int index)
        {
            switch (index)
            {
                case HeaderContentType:
                    return contentType;
                case HeaderContentLength:
                    return body.Length.ToString();
                default:
                    return base.GetKnownRequestHeader(index);
            }
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            reply.Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            reply.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            reply.Headers.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            output.Write(data, 0, length);
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 8080;
            Application application = (Application)ApplicationHost.CreateApplicationHost(typeof(Application), "/", Environment.CurrentDirectory);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://localhost:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                Reply reply = application.Process(context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimStart('/'),
                    context.Request.Url.Query.TrimStart('?'), context.Request.ContentType, body.ToArray());
                context.Response.StatusCode = reply.Status;
                foreach (string[] header in reply.Headers)
                {
                    if (header[0] == "Content-Length")
                    {
                        continue;
                    }
                    context.Response.Headers[header[0]] = header[1];
                }
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
        }
    }
}
