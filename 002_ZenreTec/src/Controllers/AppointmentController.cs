/*
 * Shows one appointment, found by id, to any signed-in user. The row is wrapped in a details view
 * model, and the controller's context is disposed with the controller.
 */
using System.Web.Mvc;
using ZenreTec.Models;
using ZenreTec.ViewModels;

namespace ZenreTec.Controllers
{
    [Authorize]
    public class AppointmentController : Controller
    {
        private MyDBContext db = new MyDBContext();

        //
        // GET: /Appointment/Details/5

        public ViewResult Details(int id)
        {
            var advm = new AppointmentDetailsViewModel { Appointment = db.Appointments.Find(id) };
            return View(advm);
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
