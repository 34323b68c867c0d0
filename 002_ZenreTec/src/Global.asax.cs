using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;

namespace ZenreTec
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);

            // Creates and seeds the database now, and drops and reseeds it whenever the model changes.
            Database.SetInitializer(new ZenreTec.Models.SampleData.SampleData());
            using (var db = new ZenreTec.Models.MyDBContext())
            {
                db.Database.Initialize(false);
            }

            // The membership and role providers do not create their tables, and the controllers
            // check these three roles.
            var membership = ConfigurationManager.ConnectionStrings["LocalSqliteServer"];
            using (DbConnection connection = DbProviderFactories.GetFactory(membership.ProviderName).CreateConnection())
            {
                connection.ConnectionString = membership.ConnectionString;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Server.MapPath("~/App_Data/aspnetdb.sql"));
                command.ExecuteNonQuery();
            }
            foreach (string role in new[] { "administrators", "companies", "employees" })
            {
                if (!Roles.RoleExists(role))
                    Roles.CreateRole(role);
            }
        }
    }
}
