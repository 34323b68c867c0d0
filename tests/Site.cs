/*
 * Test support that runs the web site as a real process and drives it over HTTP. Site copies the
 * built source tree to a temporary folder without any SQLite file, launches the start script on
 * two free loopback ports and polls until a page answers; Query reads a single number straight
 * from a database file. Browser wraps an HttpClient with its own cookies and no automatic
 * redirects, and turns each response into a Page holding status, Location and body. SeededSite
 * registers four accounts through the running site and, on Dispose, stops the process before
 * deleting the copied folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace ZenreTec.Tests
{
    /// <summary>
    /// The site started the README's way (002_ZenreTec/start) on free ports, on a copy of the
    /// built site with a fresh App_Data.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Four directories above the folder the test binaries run from; the paths of the start and
        /// migrate scripts and of the example are all built from it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public readonly string Folder;
        public readonly string Address;
        readonly Process process;

        public Site() : this(CopyOfTheSite()) { }

        public Site(string folder)
        {
            Folder = folder;
            int port = FreePort();
            Address = "http://127.0.0.1:" + port;
            var start = new ProcessStartInfo("bash", Path.Combine(Root, "002_ZenreTec/start")) { UseShellExecute = false };
            start.EnvironmentVariables["SITE"] = folder;
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            process = Process.Start(start);
            // Up to 120 tries, with the one-second sleep in the iterator clause so it runs only
            // after a failed try, which gives about two minutes before giving up.
            for (int i = 0; i < 120; i++, Thread.Sleep(1000))
            {
                // A refused connection surfaces from the blocking Result as an AggregateException,
                // so it simply retries; any status other than 200 also retries.
                try { if (new Browser(this).Get("/Home/AboutUs").Status == HttpStatusCode.OK) return; }
                catch (AggregateException) { }
            }
            // Stops the script that did start before reporting the timeout, so no process outlives
            // the failed constructor.
            Dispose();
            throw new TimeoutException("The site did not start.");
        }

        static string CopyOfTheSite()
        {
            string source = Path.Combine(Root, "002_ZenreTec/src"), folder = Path.Combine(Path.GetTempPath(), "zenretec-" + Guid.NewGuid());
            // Skipping .sqlite files gives the copy an App_Data with no database, so the site
            // builds and seeds a fresh one; paths containing /obj/ are left out too.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/obj/") && !f.EndsWith(".sqlite")))
            {
                // Keeps the path relative to the source: a file at source + "/App_Data/x" lands at
                // folder + "/App_Data/x".
                string copy = folder + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return folder;
        }

        static int FreePort()
        {
            // Port 0 lets the operating system pick an unused loopback port; the listener is
            // stopped at once so the site can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The first column of the first row of a query on a SQLite file of App_Data.
        /// </summary>
        public static long Query(string file, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                // ExecuteScalar gives the first column of the first row; Convert.ToInt64 turns a
                // null result into 0.
                return Convert.ToInt64(new SqliteCommand(sql, connection).ExecuteScalar());
            }
        }

        public long Query(string sql)
        {
            return Query(Path.Combine(Folder, "App_Data/ZenreTec.sqlite"), sql);
        }

        public void Dispose()
        {
            // Sends SIGTERM to the start script through bash, waits for the kill command itself to
            // finish, then for the script to exit.
            Process.Start("bash", "-c 'kill -TERM " + process.Id + "'").WaitForExit();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// A visitor with its own cookies, who sees each redirect rather than following it.
    /// </summary>
    public class Browser
    {
        readonly HttpClient client;

        public Browser(Site site)
        {
            // Redirects are not followed so tests can assert the 302 and read its Location; the
            // CookieContainer belongs to this instance, so a sign-in holds only for this Browser.
            client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(site.Address) };
        }

        public static Browser SignedIn(Site site, string user)
        {
            var browser = new Browser(site);
            Assert.Equal(HttpStatusCode.Found, browser.Post("/Account/LogOn", "UserName", user, "Password", "secret1").Status);
            return browser;
        }

        public Page Get(string path)
        {
            return new Page(client.GetAsync(path).Result);
        }

        public Page Post(string path, params string[] fields)
        {
            // Fields come as name, value pairs and the count is halved with integer division, so
            // an odd trailing name is dropped: ("a", "1", "b") posts only a=1.
            var form = Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1]));
            return new Page(client.PostAsync(path, new FormUrlEncodedContent(form)).Result);
        }

        public Page Register(string user, string role, string companyId = "1", string employeeId = "1", string confirm = "secret1")
        {
            // Field names carry the registerModel. prefix; the e-mail is derived from the user
            // name, and the confirmation differs from the password only when a caller passes
            // confirm.
            return Post("/Account/Register", "registerModel.UserName", user, "registerModel.Email", user + "@example.com", "registerModel.Password", "secret1",
                "registerModel.ConfirmPassword", confirm, "Role", role, "CompanyId", companyId, "EmployeeId", employeeId);
        }
    }

    public class Page
    {
        public readonly HttpStatusCode Status;
        public readonly string Location;
        public readonly string Body;

        public Page(HttpResponseMessage response)
        {
            Status = response.StatusCode;
            // OriginalString keeps a relative Location exactly as sent, so tests can compare it
            // with paths such as "/Company".
            Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString;
            Body = response.Content.ReadAsStringAsync().Result;
        }

        public int Count(string text)
        {
            // Occurrences are the pieces minus one, counted without overlap: splitting "aXbXc" on
            // "X" gives three pieces, so 2.
            return Body.Split(new[] { text }, StringSplitOptions.None).Length - 1;
        }
    }

    /// <summary>
    /// One site for the tests of the jobs, with the users of the seed registered through Account/Register:
    /// admin (administrators), walmart and canadiantire (companies), homer (employees).
    /// </summary>
    public sealed class SeededSite : IDisposable
    {
        public readonly Site Site = new Site();

        public SeededSite()
        {
            // This Browser is not signed in; the four registrations go through the anonymous form,
            // each expected to answer 302.
            var admin = new Browser(Site);
            Assert.Equal(HttpStatusCode.Found, admin.Register("admin", "administrators").Status);
            Assert.Equal(HttpStatusCode.Found, admin.Register("walmart", "companies", companyId: "2").Status);
            Assert.Equal(HttpStatusCode.Found, admin.Register("homer", "employees", employeeId: "1").Status);
            Assert.Equal(HttpStatusCode.Found, admin.Register("canadiantire", "companies", companyId: "5").Status);
        }

        public void Dispose()
        {
            Site.Dispose();
            // Runs only after Dispose has waited for the process to exit.
            Directory.Delete(Site.Folder, true);
        }
    }
}
