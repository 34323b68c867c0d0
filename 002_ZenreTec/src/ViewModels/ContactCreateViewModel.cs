/*
 * Plain view-model types that carry a single contact, a list of contacts, or a company drop-down
 * between MVC controllers and views.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ZenreTec.Models;

namespace ZenreTec.ViewModels
{
    public class ContactCreateViewModel
    {

        //used for the view+
        public Contact Contact { get; set; }
        public SelectList CompaniesSelectList { get; set; }
        private MyDBContext db = new MyDBContext();

    }
    /// <summary>
    /// Inherits Contact and CompaniesSelectList unchanged from the create model.
    /// </summary>
    public class ContactEditViewModel: ContactCreateViewModel
    {
    }
    public class ContactIndexViewModel
    {
        public List<Contact> Contacts { get; set; }
        public int companyId { get; set; }
    }
    public class ContactDeleteViewModel
    {
        public Contact Contact { get; set; }
    }
    public class ContactDetailsViewModel
    {
        public Contact Contact { get; set; }
    }
}
