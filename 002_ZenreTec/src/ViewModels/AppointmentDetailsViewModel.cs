/*
 * Carries the single appointment that the appointment details page shows.
 */
using ZenreTec.Models;

namespace ZenreTec.ViewModels
{
    public class AppointmentDetailsViewModel
    {
        public Appointment Appointment { get; set; }
    }
}
