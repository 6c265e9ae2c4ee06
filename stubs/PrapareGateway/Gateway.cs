// Stand-in for the API gateway that the PRAPARE web-form validator (125) calls: an OAuth token
// endpoint (client credentials), the custom pick-list items and a practice's options. It serves
// the pick lists and practice options in picklists.txt and practices.txt beside it, filters them
// by the request's OData $filter/$orderby/$top, and answers only bearers of tokens it issued.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace PrapareGateway
{
    public class Gateway : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly HashSet<string> m_Tokens = new HashSet<string>();
        private readonly List<string[]> m_PickLists;
        private readonly Dictionary<string, string> m_PediatricAges;

        public Gateway(string prefix)
        {
            m_PickLists = ReadData("picklists.txt").Select(x => new[] { Guid.NewGuid().ToString(), x[0], x[1] }).ToList();
            m_PediatricAges = ReadData("practices.txt").ToDictionary(x => x[0], x => x[1]);
            m_Listener.Prefixes.Add(prefix);
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Prefix"];
            using (new Gateway(prefix))
            {
                Console.WriteLine("PRAPARE gateway stand-in listening on " + prefix + " (Enter stops it)");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private static IEnumerable<string[]> ReadData(string fileName)
        {
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName))
                .Where(x => x.Length > 0 && !x.StartsWith("#"))
                .Select(x => x.Split('|'));
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            object body;
            var status = HttpStatusCode.OK;
            Match practice;
            if (request.HttpMethod == "POST" && path.EndsWith("/oauth/token"))
            {
                string form;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form = reader.ReadToEnd();
                }
                // Parsed here rather than by System.Web, whose loading would take over the process's
                // configuration on Mono.
                var fields = new System.Collections.Specialized.NameValueCollection();
                foreach (var pair in form.Split('&').Select(x => x.Split('=')).Where(x => x.Length == 2))
                {
                    fields.Add(Uri.UnescapeDataString(pair[0].Replace('+', ' ')), Uri.UnescapeDataString(pair[1].Replace('+', ' ')));
                }
                body = IssueToken(fields, ref status);
            }
            else if (!IsAuthorized(request.Headers["Authorization"]))
            {
                status = HttpStatusCode.Unauthorized;
                body = new { error = "invalid_token" };
            }
            else if (path.EndsWith("/master/custom-picklist-items"))
            {
                body = PickListItems(request.QueryString);
            }
            else if ((practice = Regex.Match(path, "/master/practices/([^/]+)/options$")).Success
                && m_PediatricAges.ContainsKey(practice.Groups[1].Value))
            {
                body = new { PracticeId = practice.Groups[1].Value, PraparePediatricAge = m_PediatricAges[practice.Groups[1].Value] };
            }
            else
            {
                status = HttpStatusCode.NotFound;
                body = new { error = "not_found" };
            }

            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object IssueToken(System.Collections.Specialized.NameValueCollection form, ref HttpStatusCode status)
        {
            if (form["grant_type"] != "client_credentials" || string.IsNullOrEmpty(form["client_id"])
                || string.IsNullOrEmpty(form["client_secret"]) || string.IsNullOrEmpty(form["site_id"]))
            {
                status = HttpStatusCode.BadRequest;
                return new { error = "invalid_request" };
            }
            var token = Guid.NewGuid().ToString("N");
            lock (m_Tokens)
            {
                m_Tokens.Add(token);
            }
            return new { access_token = token, token_type = "bearer", expires_in = 3600 };
        }

        private bool IsAuthorized(string authorization)
        {
            lock (m_Tokens)
            {
                return authorization != null && authorization.StartsWith("Bearer ")
                    && m_Tokens.Contains(authorization.Substring(7));
            }
        }

        private object PickListItems(System.Collections.Specialized.NameValueCollection query)
        {
            var names = new HashSet<string>(
                Regex.Matches(query["$filter"] ?? "", "pickListName eq '([^']*)'", RegexOptions.IgnoreCase)
                    .Cast<Match>().Select(x => x.Groups[1].Value),
                StringComparer.OrdinalIgnoreCase);
            var items = m_PickLists.Where(x => query["$filter"] == null || names.Contains(x[1]));
            if (string.Equals(query["$orderby"], "listItemDescription", StringComparison.OrdinalIgnoreCase))
            {
                items = items.OrderBy(x => x[2], StringComparer.OrdinalIgnoreCase);
            }
            int top;
            if (int.TryParse(query["$top"], out top))
            {
                items = items.Take(top);
            }
            var page = items.Select(x => new { Id = x[0], PicklistName = x[1], ListItemDescription = x[2] }).ToList();
            return new { Items = page, NextPageLink = (string)null, Count = page.Count };
        }
    }
}
