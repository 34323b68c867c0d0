using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZenreTec.Models;
using ZenreTec.ViewModels;
//needed for the test of username availability
using System.Web.Security;

namespace ZenreTec.Controllers
{
    //everyone must be logged-in to access this controller
    [Authorize]
    public class CompanyController : Controller
    {
        private MyDBContext db = new MyDBContext();

        /**
         * Method to get all the companies according to the logged-in user.
         * - Roles.IsUserInRole("administrators")) => List with all the companies in the system
         * - Roles.IsUserInRole("companies")) => List only with the logged-in company 
         * - Roles.IsUserInRole("employees")) => List only with companies to whom the logged-in employee applied
         * - else => empty list
         */
        List<Company> getCompaniesForCurrentUser()
        {
            //get the username of the logged-in user
            string userNameLoggedIn = User.Identity.Name.ToLower();

            //list of all companies to be returned
            List<Company> listC = new List<Company>();

            // Roles are checked in this order, so a user in several roles gets the first match,
            // which is the widest list.
            if (Roles.IsUserInRole("administrators"))
            {
                listC = db.Companies.ToList();
            }
            else if (Roles.IsUserInRole("companies"))
            {
                // Both sides are lower-cased, so the company's username matches the logged-in name
                // regardless of case.
                listC = db.Companies.Where(c => c.Username.ToLower().Equals(userNameLoggedIn)).ToList();
            }
            else if (Roles.IsUserInRole("employees"))
            {
                // A company is listed when at least one of its appointments belongs to an employee
                // with the logged-in username.
                listC = db.Companies.Where(c => c.Appointments.Any(a => a.Employee.Username.ToLower().Equals(userNameLoggedIn))).ToList();
            }

            //return list of companies
            return listC;
        }


        //
        // GET: /Company/

        public ViewResult Index()
        {
            var ivm = new CompanyIndexViewModel();
            ivm.Companies = getCompaniesForCurrentUser();

            return View(ivm);
        }

        //
        // GET: /Company/Details/5

        public ViewResult Details(int id)
        {
            //get the username of the logged-in user
            string userNameLoggedIn = User.Identity.Name.ToLower();

            // If the user has none of the three roles, the view gets a model whose Company is
            // null.
            var cdvm = new CompanyDetailsViewModel();

            if (Roles.IsUserInRole("administrators"))
            {
                cdvm = new CompanyDetailsViewModel { Company = db.Companies.Find(id)};
            }
            else if (Roles.IsUserInRole("companies"))
            {
                // FirstOrDefault gives a null Company when the id is not the logged-in company's
                // own.
                cdvm = new CompanyDetailsViewModel { Company = db.Companies.Where(c => c.Username.ToLower().Equals(userNameLoggedIn) && c.CompanyId == id).FirstOrDefault() };
            }
            else if (Roles.IsUserInRole("employees"))
            {
                cdvm = new CompanyDetailsViewModel { Company = db.Companies.Where(c => c.Appointments.Any(a => a.Employee.Username.ToLower().Equals(userNameLoggedIn)) && c.CompanyId == id).FirstOrDefault() };
            }

            return View(cdvm);
        }

        //
        // GET: /Company/Create

        [Authorize(Roles="administrators")]
        public ActionResult Create()
        {
            var ccvm = new CompanyCreateViewModel { Company = new Company() };

            return View(ccvm);
        }

        //
        // POST: /Company/Create

        [HttpPost]
        [Authorize(Roles="administrators")]
        public ActionResult Create(Company company)
        {
            //going to create a user for the company
            //1. make sure he doesn't already exist
            MembershipUserCollection usersForUsername = company.Username == null ? new MembershipUserCollection() : Membership.FindUsersByName(company.Username.ToLower());

            // The company is saved only when no membership user already has this username;
            // otherwise the form is shown again. A null username gives an empty collection, so
            // ModelState alone decides.
            if (!(usersForUsername.Count > 0))
            {
                if (ModelState.IsValid)
                {
                    db.Companies.Add(company);
                    // The company row is saved before the redirect, so the account is registered
                    // for a company that already exists.
                    db.SaveChanges();
                    //2. register the user for the company
                    return RedirectToAction("Register", "Account", new { username = company.Username });
                }
            }

            var ccvm = new CompanyCreateViewModel { Company = company };

            return View(ccvm);
        }


        //
        // GET: /Company/Edit/5

        [Authorize(Roles="administrators")]
        public ActionResult Edit(int id)
        {
            var cevm = new CompanyEditViewModel { Company = db.Companies.Find(id) };
            return View(cevm);
        }

        //
        // POST: /Company/Edit/5

        [HttpPost]
        [Authorize(Roles="administrators")]
        public ActionResult Edit(Company company)
        {
            if (ModelState.IsValid)
            {
                // The posted object is attached and marked as modified without being loaded first,
                // so all of its columns are written.
                db.Entry(company).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Details", "Company", new { id = company.CompanyId });
            }
            else
            {
                var cevm = new CompanyEditViewModel { Company = company };
                return View(cevm);
            }
        }

        //
        // GET: /Company/Delete/5

        [Authorize(Roles="administrators")]
        public ActionResult Delete(int id)
        {
            Company company = db.Companies.Find(id);
            var cdvm = new CompanyDeleteViewModel { Company = company };

            return View(cdvm);
        }

        //
        // POST: /Company/Delete/5

        [HttpPost, ActionName("Delete")]
        [Authorize(Roles="administrators")]
        public ActionResult DeleteConfirmed(int id)
        {
            Company company = db.Companies.Find(id);

            db.Companies.Remove(company);

            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            // The context is created per controller instance and released here together with the
            // controller.
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
