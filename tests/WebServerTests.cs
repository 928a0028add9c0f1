/*
 * Starts WebServer.exe under mono on a free loopback port and checks each of the six page
 * addresses it prints. For each one it reads the page's markup from the checkout, takes its
 * $create statement, then requests the page and expects an OK form page that references
 * ScriptResource.axd and contains that same statement.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class WebServerTests
    {
        [Fact]
        public async System.Threading.Tasks.Task SitesServeTheirSixPagesThroughMonosAspNet()
        {
            var root = Site.Root;
            // Port 0 makes the system pick a free port, which is released again so the server can
            // bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var start = new ProcessStartInfo("mono", Path.Combine(root, "bin", "WebServer.exe") + " " + port) { RedirectStandardOutput = true };
            using var server = Process.Start(start);
            try
            {
                // Reads one address per line and blocks until the server has printed six of them.
                var pages = Enumerable.Range(0, 6).Select(i => server.StandardOutput.ReadLine()).ToArray();
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(120) };
                foreach (var address in pages)
                {
                    Assert.StartsWith("http://127.0.0.1:" + port + "/", address);
                    var markup = File.ReadAllText(Path.Combine(root, address.Substring(("http://127.0.0.1:" + port + "/").Length)));
                    var create = Regex.Match(markup, @"\$create\([^;]*;").Value;

                    var response = await client.GetAsync(address);
                    var html = await response.Content.ReadAsStringAsync();
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Contains("<form method=\"post\"", html);
                    Assert.Contains("id=\"form1\"", html);
                    Assert.Contains("/ScriptResource.axd?", html);
                    Assert.Contains(create, html);
                }
                // The six addresses must all differ.
                Assert.Equal(6, pages.Distinct().Count());
            }
            finally
            {
                // Runs even after a failed assertion, so the server never outlives the test.
                server.Kill();
            }
        }
    }
}
