/*
 * Lists, shows, creates, edits and deletes the contact people of companies. Any signed-in user may
 * list and view contacts, but create, edit and delete also need the administrators role. After
 * each successful write the browser goes back to the list for the contact's company. Every create
 * or edit form gets a company drop-down with the contact's current CompanyId selected.
 */
using System.Linq;
using System.Web.Mvc;
using ZenreTec.Models;
using ZenreTec.ViewModels;

namespace ZenreTec.Controllers
{
    //everyone must be logged-in to access this controller
    [Authorize]
    public class ContactController : Controller
    {
        private MyDBContext db = new MyDBContext();

        //the company drop-down of the Create and Edit forms
        SelectList getCompaniesSelectList(int companyId)
        {
            // The last argument marks that company as selected; 0 or an id that matches no company
            // selects nothing.
            return new SelectList(db.Companies.ToList(), "CompanyId", "Name", companyId);
        }

        //
        // GET: /Contact/?companyId=5

        public ViewResult Index(int companyId)
        {
            // Only contacts whose CompanyId equals the query value are listed. Without a companyId
            // in the query, MVC cannot bind the non-nullable int and the request fails.
            var civm = new ContactIndexViewModel { companyId = companyId, Contacts = db.CustomerContacts.Where(c => c.CompanyId == companyId).ToList() };
            return View(civm);
        }

        //
        // GET: /Contact/Details/5

        public ViewResult Details(int id)
        {
            var cdvm = new ContactDetailsViewModel { Contact = db.CustomerContacts.Find(id) };
            return View(cdvm);
        }

        //
        // GET: /Contact/Create?companyId=5

        [Authorize(Roles = "administrators")]
        public ActionResult Create(int companyId = 0)
        {
            // companyId is 0 when it is absent, so the form opens with no company chosen;
            // Create?companyId=5 preselects company 5.
            var ccvm = new ContactCreateViewModel { Contact = new Contact { CompanyId = companyId }, CompaniesSelectList = getCompaniesSelectList(companyId) };
            return View(ccvm);
        }

        //
        // POST: /Contact/Create

        [HttpPost]
        [Authorize(Roles = "administrators")]
        public ActionResult Create(Contact contact)
        {
            // On invalid input, the posted contact is shown again with its company still selected
            // in the list.
            if (ModelState.IsValid)
            {
                db.CustomerContacts.Add(contact);
                db.SaveChanges();
                return RedirectToAction("Index", new { companyId = contact.CompanyId });
            }

            var ccvm = new ContactCreateViewModel { Contact = contact, CompaniesSelectList = getCompaniesSelectList(contact.CompanyId) };
            return View(ccvm);
        }

        //
        // GET: /Contact/Edit/5

        [Authorize(Roles = "administrators")]
        public ActionResult Edit(int id)
        {
            Contact contact = db.CustomerContacts.Find(id);
            var cevm = new ContactEditViewModel { Contact = contact, CompaniesSelectList = getCompaniesSelectList(contact.CompanyId) };
            return View(cevm);
        }

        //
        // POST: /Contact/Edit/5

        [HttpPost]
        [Authorize(Roles = "administrators")]
        public ActionResult Edit(Contact contact)
        {
            if (ModelState.IsValid)
            {
                // Marking the detached posted contact as Modified makes SaveChanges update every
                // column of the row with that ContactId.
                db.Entry(contact).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index", new { companyId = contact.CompanyId });
            }

            var cevm = new ContactEditViewModel { Contact = contact, CompaniesSelectList = getCompaniesSelectList(contact.CompanyId) };
            return View(cevm);
        }

        //
        // GET: /Contact/Delete/5

        [Authorize(Roles = "administrators")]
        public ActionResult Delete(int id)
        {
            var cdvm = new ContactDeleteViewModel { Contact = db.CustomerContacts.Find(id) };
            return View(cdvm);
        }

        //
        // POST: /Contact/Delete/5

        [HttpPost, ActionName("Delete")]
        [Authorize(Roles = "administrators")]
        public ActionResult DeleteConfirmed(int id)
        {
            // This POST answers under the Delete action name, so it shares the URL of the
            // confirmation page. It loads the row again before removing it. CompanyId is read from
            // the removed entity after SaveChanges, to choose the list to return to.
            Contact contact = db.CustomerContacts.Find(id);
            db.CustomerContacts.Remove(contact);
            db.SaveChanges();
            return RedirectToAction("Index", new { companyId = contact.CompanyId });
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
