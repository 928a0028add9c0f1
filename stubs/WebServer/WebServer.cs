// Stand-in for the ASP.NET host of the sample sites (Debian's xsp4, which fails to start with
// Debian's mono 6.8): serves every site's pages, and the files beside them, on 127.0.0.1 through
// Mono's own ASP.NET runtime (System.Web.Hosting), one SimpleWorkerRequest a request. The
// application is the checkout's root, so bin/ holds this program and the sites' code-behind.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebServer
{
    [Serializable]
    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/html";
        public byte[] Body;
    }

    /// <summary>Runs in the application's domain: one request through HttpRuntime.</summary>
    public class Host : MarshalByRefObject
    {
        public Response Process(string page, string query)
        {
            var body = new MemoryStream();
            var request = new WorkerRequest(page, query, body);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            request.Response.Body = body.ToArray();
            return request.Response;
        }

        public override object InitializeLifetimeService() => null;
    }

    /// <summary>
    /// A SimpleWorkerRequest for a page in a folder (the base class takes all after the first '/' for
    /// path info) that keeps the status, the content type and the body's bytes.
    /// </summary>
    public class WorkerRequest : SimpleWorkerRequest
    {
        private readonly string m_path;
        private readonly Stream m_body;
        public readonly Response Response = new Response();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string page, string query, Stream body) : base(page, query, TextWriter.Null)
        {
            m_path = "/" + page;
            m_body = body;
        }

        public override string GetUriPath() => m_path;

        public override string GetFilePath() => m_path;

        public override string GetPathInfo() => "";

        public override string GetFilePathTranslated() => Path.Combine(HttpRuntime.AppDomainAppPath, m_path.Substring(1));

        public override void SendStatus(int statusCode, string statusDescription) => Response.Status = statusCode;

        public override void SendKnownResponseHeader(int index, string value)
        {
            if (index == HeaderContentType)
            {
                Response.ContentType = value;
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length) => m_body.Write(data, 0, length);

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var data = new byte[length < 0 ? file.Length - offset : length];
                int read = 0;
                while (read < data.Length)
                {
                    read += file.Read(data, read, data.Length - read);
                }
                m_body.Write(data, 0, data.Length);
            }
        }

        public override void EndOfRequest()
        {
            base.EndOfRequest();
            Done.Set();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono bin/WebServer.exe PORT");
                return 2;
            }
            var root = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(typeof(Program).Assembly.Location)));
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
            var listener = new HttpListener();
            var prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            foreach (var page in Directory.GetFiles(root, "*.aspx", SearchOption.AllDirectories).OrderBy(p => p))
            {
                Console.WriteLine(prefix + page.Substring(root.Length + 1).Replace('\\', '/'));
            }
            Console.Out.Flush();
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    var url = context.Request.Url;
                    var response = host.Process(Uri.UnescapeDataString(url.AbsolutePath.TrimStart('/')), url.Query.TrimStart('?'));
                    context.Response.StatusCode = response.Status;
                    context.Response.ContentType = response.ContentType;
                    context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
