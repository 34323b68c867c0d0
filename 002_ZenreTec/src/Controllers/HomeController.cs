/*
 * Serves the home and about pages and supplies calendar events as JSON for the signed-in user.
 * GetEventsJsonResult loads appointments with their company and employee, filtered by role. It
 * then turns each appointment into an anonymous event with a title, a local start time, an
 * editable flag and a link to its details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;

namespace ZenreTec.Controllers
{
    public class HomeController : Controller
    {
        ZenreTec.Models.MyDBContext db = new ZenreTec.Models.MyDBContext();

        [Authorize]
        public ViewResult Index()
        {
            return View();
        }

        /// <summary>
        /// This action has no Authorize attribute, so anonymous visitors can reach this page.
        /// </summary>
        public ViewResult AboutUs()
        {
            return View();
        }

        [Authorize]
        public JsonResult GetEventsJsonResult()
        {
            List<ZenreTec.Models.Appointment> appointments = new List<Models.Appointment>();
            string loggedInUsername = User.Identity.Name.ToLower();
            if (System.Web.Security.Roles.IsUserInRole("administrators"))
            {
                // Include loads Company and Employee in the same query, so building titles below
                // needs no further lookups.
                appointments = db.Appointments.Include(j => j.Company).Include(j => j.Employee).ToList();
            }
            else if (System.Web.Security.Roles.IsUserInRole("employees"))
            {
                appointments = db.Appointments.Include(j => j.Company).Include(j => j.Employee)
                    .Where(a => a.Employee.Username.ToLower().Equals(loggedInUsername)).ToList();
            }
            // This is a separate if rather than an else if, so for a user in both employees and
            // companies the company's appointments replace the employee's.
            if (System.Web.Security.Roles.IsUserInRole("companies"))
            {
                appointments = db.Appointments.Include(j => j.Company).Include(j => j.Employee)
                    .Where(a => a.Company.Username.ToLower().Equals(loggedInUsername)).ToList();
            }
            List<object> eventList = new List<object>();
            foreach (ZenreTec.Models.Appointment appointment in appointments)
            {
                // .Value throws InvalidOperationException for an appointment with no date, which
                // fails the whole request.
                DateTime dateOfAppointment = appointment.DateOfAppointment.Value;
                // Sent without a zone suffix, so the calendar reads it as local time. For
                // example, 14:30 stored in the database is sent as 14:30.
                var eventObj = new
                {
                    id = appointment.AppointmentId,
                    title = appointment.Employee.FName + " at " + appointment.Company.Name,
                    startDateString = dateOfAppointment.ToString("yyyy-MM-ddTHH:mm:ss"),
                    editable = true,
                    url = Url.Action("Details", "Appointment", new { id = appointment.AppointmentId })
                };
                eventList.Add(eventObj);
            }
            // AllowGet is required because MVC refuses by default to return JSON to a GET request.
            return Json(eventList, JsonRequestBehavior.AllowGet);
        }
    }
}
