/*
 * End-to-end tests that sign in as the seeded accounts and check what each role sees and may
 * change, reading the database directly where the pages do not show a value. SiteTests share one
 * SeededSite through the class fixture, so rows a test adds are removed again before it ends
 * wherever other tests count them. RestartTests starts a site twice on the same folder to check
 * that the seed runs once. ToolTests runs the migrate script and the recruitment example as
 * separate processes, checking their exit code and the rows they leave.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace ZenreTec.Tests
{
    /// <summary>
    /// The jobs of the site, each through the running site over HTTP.
    /// </summary>
    public class SiteTests : IClassFixture<SeededSite>
    {
        readonly Site site;
        /// <summary>
        /// xUnit creates the fixture once for the class and hands the same instance to every test,
        /// so all tests here hit one running site and share its database.
        /// </summary>
        public SiteTests(SeededSite seeded) { site = seeded.Site; }

        // Start, and the seed of the first start

        [Fact]
        public void AboutUsAnswersThroughTheLayoutAndHomeAsksForSignIn()
        {
            var visitor = new Browser(site);
            var about = visitor.Get("/Home/AboutUs");
            Assert.Contains("<h2>About us</h2>", about.Body);
            Assert.Contains("href=\"/Employee\"", about.Body);
            // An anonymous visitor to Home is redirected to LogOn with ReturnUrl set to "/",
            // URL-encoded as %2f.
            Assert.Equal("/Account/LogOn?ReturnUrl=%2f", visitor.Get("/").Location);
        }

        [Fact]
        public void FirstStartSeedsTheDatabase()
        {
            Assert.Equal(6, site.Query("SELECT COUNT(*) FROM Companies"));
            Assert.Equal(12, site.Query("SELECT COUNT(*) FROM Contacts"));
            Assert.Equal(5, site.Query("SELECT COUNT(*) FROM Employees"));
            // Counting through both joins checks that all seven appointments point at an existing
            // company and employee.
            Assert.Equal(7, site.Query("SELECT COUNT(*) FROM Appointments a JOIN Companies c ON c.CompanyId = a.CompanyId JOIN Employees e ON e.EmployeeId = a.EmployeeId"));
            Assert.Equal(9, site.Query("SELECT COUNT(*) FROM AppointmentLines"));
        }

        // Account

        [Fact]
        public void SignInReachesHomeAndSignOutEndsTheSession()
        {
            var admin = Browser.SignedIn(site, "admin");
            Assert.Contains("Welcome <strong>admin</strong>", admin.Get("/Home/Index").Body);
            admin.Get("/Account/LogOff");
            // After LogOff the same cookie jar no longer reaches a protected page and is sent back
            // to LogOn.
            Assert.StartsWith("/Account/LogOn", admin.Get("/Company").Location);
        }

        [Fact]
        public void WrongPasswordShowsTheFormWithAnError()
        {
            // A fresh Browser, so no earlier sign-in affects the result; a failed sign-in renders
            // the form again with 200 instead of redirecting.
            var page = new Browser(site).Post("/Account/LogOn", "UserName", "admin", "Password", "wrong11");
            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.Contains("The user name or password provided is incorrect.", page.Body);
        }

        [Fact]
        public void AdministratorRegistersAnEmployeeAndStaysSignedIn()
        {
            var admin = Browser.SignedIn(site, "admin");
            // Registering while signed in as administrator must not switch the session to the new
            // user, which the following Welcome check confirms.
            Assert.Equal(HttpStatusCode.Found, admin.Register("lisa", "employees", employeeId: "5").Status);
            Assert.Contains("Welcome <strong>admin</strong>", admin.Get("/Home/Index").Body);
            // The new account is linked to employee 5, so its employee list shows that record and
            // not the one linked to homer.
            var lisa = Browser.SignedIn(site, "lisa").Get("/Employee").Body;
            Assert.Contains("<td>Lisa</td>", lisa);
            Assert.DoesNotContain("<td>Homer</td>", lisa);
        }

        [Fact]
        public void FailedRegistrationShowsTheFormWithTheReason()
        {
            var visitor = new Browser(site);
            // homer is already registered by the fixture, so the name check fails; the next two
            // posts fail on the password confirmation and on the minimum length.
            Assert.Contains("User name already exists.", visitor.Register("homer", "employees").Body);
            Assert.Contains("do not match", visitor.Register("bart", "employees", confirm: "other11").Body);
            Assert.Contains("must be at least 6", visitor.Post("/Account/Register", "registerModel.UserName", "bart", "registerModel.Email", "b@example.com",
                "registerModel.Password", "short", "registerModel.ConfirmPassword", "short", "Role", "employees").Body);
        }

        // Companies

        [Fact]
        public void IndexAndDetailsShowTheCompaniesOfTheUsersRole()
        {
            // Counts links to detail pages, one per company row: the administrator sees all six
            // seeded companies.
            Assert.Equal(6, Browser.SignedIn(site, "admin").Get("/Company").Count("/Company/Details/"));
            var walmart = Browser.SignedIn(site, "walmart");
            Assert.Equal(new[] { "Walmart" }, Names(walmart.Get("/Company").Body));
            // The walmart account is linked to company 2, so company 5, which belongs to the
            // canadiantire account, is refused.
            Assert.Contains("There is no such company for you.", walmart.Get("/Company/Details/5").Body);
            // The employee account sees two companies, in this order.
            Assert.Equal(new[] { "Walmart", "Canadian Tire" }, Names(Browser.SignedIn(site, "homer").Get("/Company").Body));
        }

        static string[] Names(string index)
        {
            // Captures the text of the first cell of each table row, which on the company index is
            // the name; whitespace between <tr> and <td> is allowed.
            return Regex.Matches(index, @"<tr>\s*<td>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void AdministratorCreatesEditsAndDeletesACompany()
        {
            var admin = Browser.SignedIn(site, "admin");
            Assert.Contains("The Name field is required.", admin.Post("/Company/Create", "Company.Username", "acme", "Company.Name", "").Body);
            Assert.Contains("The Name field is required.", admin.Post("/Company/Create", "Company.Username", "", "Company.Name", "").Body);
            // A username already held by an account brings the form back with 200 instead of a
            // redirect.
            Assert.Equal(HttpStatusCode.OK, admin.Post("/Company/Create", "Company.Username", "walmart", "Company.Name", "Taken").Status);
            // A valid create redirects to registration with the chosen username, so an account can
            // be made for the new company.
            Assert.Equal("/Account/Register?username=acme", admin.Post("/Company/Create", "Company.Username", "acme", "Company.Name", "Acme", "Company.AddressInfo.City", "Toronto").Location);
            // Query returns a long; ToString gives the id used in the Edit, Details and Delete
            // URLs.
            string id = site.Query("SELECT CompanyId FROM Companies WHERE Name = 'Acme'").ToString();
            admin.Post("/Company/Edit/" + id, "Company.CompanyId", id, "Company.Username", "acme", "Company.Name", "Acme", "Company.Phone", "4165550199", "Company.AddressInfo.City", "Toronto");
            Assert.Contains("4165550199", admin.Get("/Company/Details/" + id).Body);
            // A contact under the new company, so the delete below can be checked to remove it
            // too.
            admin.Post("/Contact/Create", "Contact.CompanyId", id, "Contact.FName", "Wile");
            Assert.Equal("/Company", admin.Post("/Company/Delete/" + id).Location);
            Assert.DoesNotContain("Acme", admin.Get("/Company").Body);
            // Deleting the company also removed its contact.
            Assert.Equal(0, site.Query("SELECT COUNT(*) FROM Contacts WHERE FName = 'Wile'"));
            // The rejected create with the taken username left no row.
            Assert.Equal(0, site.Query("SELECT COUNT(*) FROM Companies WHERE Name = 'Taken'"));
        }

        // Employees

        [Fact]
        public void IndexShowsTheEmployeesOfTheUsersRole()
        {
            // The administrator sees all five seeded employees; the employee account sees only its
            // own.
            Assert.Equal(5, Browser.SignedIn(site, "admin").Get("/Employee").Count("/Employee/Details/"));
            Assert.Equal(1, Browser.SignedIn(site, "homer").Get("/Employee").Count("/Employee/Details/"));
            var canadianTire = Browser.SignedIn(site, "canadiantire").Get("/Employee").Body;
            Assert.Contains("<td>March</td>", canadianTire);
            Assert.Contains("<td>Lisa</td>", canadianTire);
            Assert.Contains("<td>Homer</td>", canadianTire);
            // The company account sees a subset: the three records above but not this fourth one.
            Assert.DoesNotContain("<td>Bart</td>", canadianTire);
        }

        [Fact]
        public void AdministratorCreatesEditsAndDeletesAnEmployee()
        {
            var admin = Browser.SignedIn(site, "admin");
            // A blank first name renders the form again with the required message; the date is
            // valid, so only that field fails.
            Assert.Contains("The FName field is required.", admin.Post("/Employee/Create", "Employee.FName", "", "Employee.DateHired", "2013-03-04").Body);
            Assert.Equal("/Employee", admin.Post("/Employee/Create", "Employee.FName", "Ned", "Employee.LName", "Flanders", "Employee.Position", "Tester",
                "Employee.DateHired", "2013-03-04", "Employee.AddressInfo.City", "Toronto").Location);
            Assert.Contains("<td>Ned</td>", admin.Get("/Employee").Body);
            string id = site.Query("SELECT EmployeeId FROM Employees WHERE FName = 'Ned'").ToString();
            admin.Post("/Employee/Edit/" + id, "Employee.EmployeeId", id, "Employee.FName", "Ned", "Employee.Position", "Manager", "Employee.DateHired", "2013-03-04", "Employee.AddressInfo.City", "Toronto");
            Assert.Contains("<td>Manager</td>", admin.Get("/Employee").Body);
            // Removing the added row keeps the employee count of five that other tests check.
            admin.Post("/Employee/Delete/" + id);
            Assert.DoesNotContain("<td>Ned</td>", admin.Get("/Employee").Body);
        }

        // Home: the calendar feed and appointment details

        [Fact]
        public void FeedHoldsTheAppointmentsOfTheUsersRole()
        {
            var admin = Browser.SignedIn(site, "admin").Get("/Home/GetEventsJsonResult");
            // Each event carries one startDateString key, so the count is the number of events:
            // seven for the administrator, matching the seeded appointments.
            Assert.Equal(7, admin.Count("\"startDateString\""));
            Assert.Contains("\"startDateString\":\"2012-07-01T00:00:00\"", admin.Body);
            var homer = Browser.SignedIn(site, "homer").Get("/Home/GetEventsJsonResult");
            // Titles read "employee at company", so the employee account's two events start with
            // its name and the company account's three end with its company.
            Assert.Equal(2, homer.Count("\"title\":\"Homer at "));
            Assert.Equal(2, homer.Count("\"startDateString\""));
            Assert.Equal(3, Browser.SignedIn(site, "canadiantire").Get("/Home/GetEventsJsonResult").Count("at Canadian Tire\""));
        }

        [Fact]
        public void HomeListsTheFeedAndAnAppointmentShowsItsLines()
        {
            var admin = Browser.SignedIn(site, "admin");
            // The home page fetches the feed from script instead of rendering the events itself.
            Assert.Contains("request.open(\"GET\", \"/Home/GetEventsJsonResult\")", admin.Get("/Home/Index").Body);
            var details = admin.Get("/Appointment/Details/1");
            Assert.Contains("<h2>Remove the problem</h2>", details.Body);
            // Appointment 1 has three lines, each rendered with the text "job detail".
            Assert.Equal(3, details.Count("job detail"));
        }

        // Contacts

        [Fact]
        public void AdministratorKeepsTheContactsOfACompany()
        {
            var admin = Browser.SignedIn(site, "admin");
            // The company details page links to the contact list filtered by that company's id.
            Assert.Contains("/Contact?companyId=2", admin.Get("/Company/Details/2").Body);
            var walmart = admin.Get("/Contact?companyId=2").Body;
            Assert.Contains("<td>Kate</td>", walmart);
            Assert.Contains("<td>Carlisle</td>", walmart);
            // Opening Create with a companyId preselects that company in the drop-down.
            Assert.Contains("<option selected=\"selected\" value=\"2\">Walmart</option>", admin.Get("/Contact/Create?companyId=2").Body);
            Assert.Contains("The FName field is required.", admin.Post("/Contact/Create", "Contact.CompanyId", "2", "Contact.FName", "").Body);
            // Create and Delete both redirect back to the contact list of the same company.
            Assert.Equal("/Contact?companyId=2", admin.Post("/Contact/Create", "Contact.CompanyId", "2", "Contact.FName", "Ben", "Contact.LName", "Linus").Location);
            Assert.Contains("<td>Linus</td>", admin.Get("/Contact?companyId=2").Body);
            string id = site.Query("SELECT ContactId FROM Contacts WHERE FName = 'Ben'").ToString();
            admin.Post("/Contact/Edit/" + id, "Contact.ContactId", id, "Contact.CompanyId", "2", "Contact.FName", "Ben", "Contact.Position", "Owner");
            Assert.Contains("Owner", admin.Get("/Contact/Details/" + id).Body);
            Assert.Equal("/Contact?companyId=2", admin.Post("/Contact/Delete/" + id).Location);
            // Back to the twelve seeded contacts once the added one is deleted.
            Assert.Equal(12, site.Query("SELECT COUNT(*) FROM Contacts"));
        }
    }

    public class RestartTests
    {
        [Fact]
        public void SecondStartKeepsTheRows()
        {
            string folder;
            // Starting and disposing the first site creates and seeds the database; Dispose leaves
            // the folder in place, so it can be reused.
            using (var first = new Site())
                folder = first.Folder;
            string database = Path.Combine(folder, "App_Data/ZenreTec.sqlite");
            // Written straight into the file while no site is running.
            Site.Query(database, "INSERT INTO Companies (Name) VALUES ('Kept')");
            using (var second = new Site(folder))
                Assert.Equal(7, second.Query("SELECT COUNT(*) FROM Companies"));
            // Site never removes its folder, so the test deletes it.
            Directory.Delete(folder, true);
        }
    }

    public class ToolTests
    {
        static string Run(string file, string arguments, string variable = null, string value = null)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            if (variable != null)
                start.EnvironmentVariables[variable] = value;
            var process = Process.Start(start);
            // Output is read to the end before waiting for exit, so a child writing more than the
            // pipe buffer holds cannot block.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // A non-zero exit code fails the calling test.
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        [Fact]
        public void MigrateCreatesTheSchemaAndRunsTheSeedWithoutDuplicates()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zenretec-" + System.Guid.NewGuid())).FullName;
            Run("bash", Path.Combine(Site.Root, "002_ZenreTec/migrate"), "DATA_DIR", folder);
            // Second run on the same DATA_DIR; the counts below equal the seed, which shows it
            // added no duplicates.
            Run("bash", Path.Combine(Site.Root, "002_ZenreTec/migrate"), "DATA_DIR", folder);
            string database = Path.Combine(folder, "ZenreTec.sqlite");
            Assert.Equal(6, Site.Query(database, "SELECT COUNT(*) FROM Companies"));
            Assert.Equal(12, Site.Query(database, "SELECT COUNT(*) FROM Contacts"));
            Assert.Equal(5, Site.Query(database, "SELECT COUNT(*) FROM Employees"));
            Assert.Equal(7, Site.Query(database, "SELECT COUNT(*) FROM Appointments"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RecruitmentExampleSeedsAndPrintsTheJobs()
        {
            string example = Path.Combine(Site.Root, "001_RecruitmentModels/example/bin/Debug/net48"), folder = Path.Combine(Path.GetTempPath(), "recruitment-" + System.Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // The .sqlite file is not copied, so the example starts without a database and seeds
            // one.
            foreach (string file in Directory.GetFiles(example).Where(f => !f.EndsWith(".sqlite")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // One line per job; Trim removes the final newline, so no empty entry is counted.
            var jobs = Run("mono", Path.Combine(folder, "RecruitmentExample.exe")).Trim().Split('\n');
            Assert.Equal(7, jobs.Length);
            // Fields are separated by tabs: three jobs carry this company field, and two jobs end
            // with each of two people's names.
            Assert.Equal(3, jobs.Count(j => j.Contains("\tCanadian Tire Inc\t")));
            Assert.Equal(2, jobs.Count(j => j.EndsWith("\tHomer Simpson")));
            Assert.Equal(2, jobs.Count(j => j.EndsWith("\tBart Mayor")));
            string database = Path.Combine(folder, "Recruitment.sqlite");
            Assert.Equal(6, Site.Query(database, "SELECT COUNT(*) FROM Companies"));
            Assert.Equal(5, Site.Query(database, "SELECT COUNT(*) FROM People"));
            // isHomeCompany is tested as a truth value; exactly one company is flagged.
            Assert.Equal(1, Site.Query(database, "SELECT COUNT(*) FROM Companies WHERE isHomeCompany"));
            // All seven jobs are dated after the current date.
            Assert.Equal(7, Site.Query(database, "SELECT COUNT(*) FROM Jobs WHERE DateOfJob > date('now')"));
            Directory.Delete(folder, true);
        }
    }
}
