/*
 * Signs members in and out through the configured membership provider and forms authentication,
 * and registers new members. Registration creates the member and adds it to the chosen role. For
 * the companies or employees role, it also writes the user name onto the picked Company or
 * Employee row so that row can be matched to that member. fillSelectLists fills the three
 * drop-downs of the register form both on the first GET and on a failed POST, before the form is
 * shown again. One MyDBContext serves the controller and is disposed with it.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using ZenreTec.Models;
using ZenreTec.ViewModels;

namespace ZenreTec.Controllers
{
    public class AccountController : Controller
    {
        private MyDBContext db = new MyDBContext();

        //
        // GET: /Account/LogOn

        public ActionResult LogOn()
        {
            return View();
        }

        //
        // POST: /Account/LogOn

        [HttpPost]
        public ActionResult LogOn(LogOnModel model, string returnUrl)
        {
            if (ModelState.IsValid)
            {
                // The name and password are checked against the membership store, and the auth
                // cookie is issued only on success. RememberMe chooses a persistent cookie.
                if (Membership.ValidateUser(model.UserName, model.Password))
                {
                    FormsAuthentication.SetAuthCookie(model.UserName, model.RememberMe);
                    // IsLocalUrl is false for a null, empty or off-site returnUrl, so only a local
                    // path is followed; anything else goes to Home/Index.
                    if (Url.IsLocalUrl(returnUrl))
                    {
                        return Redirect(returnUrl);
                    }
                    return RedirectToAction("Index", "Home");
                }
                // The empty key makes this a form-level error rather than one tied to a field.
                ModelState.AddModelError("", "The user name or password provided is incorrect.");
            }

            // If we got this far, something failed, redisplay form
            return View(model);
        }

        //
        // GET: /Account/LogOff

        public ActionResult LogOff()
        {
            FormsAuthentication.SignOut();

            return RedirectToAction("Index", "Home");
        }

        //
        // GET: /Account/Register

        public ActionResult Register(string username)
        {
            // The query value fills in the form, so /Account/Register?username=abc opens with abc
            // as the user name.
            var rmvm = new RegisterModelViewModel { registerModel = new RegisterModel { UserName = username } };
            return View(fillSelectLists(rmvm));
        }

        //
        // POST: /Account/Register

        [HttpPost]
        public ActionResult Register(RegisterModelViewModel model)
        {
            if (ModelState.IsValid)
            {
                // Attempt to register the user
                MembershipCreateStatus createStatus;
                // The member is created approved, with no question, answer or provider key, and
                // the outcome is reported in createStatus.
                Membership.CreateUser(model.registerModel.UserName, model.registerModel.Password, model.registerModel.Email, null, null, true, null, out createStatus);

                if (createStatus == MembershipCreateStatus.Success)
                {
                    // model.Role is a role name from the roles drop-down. Any role other than
                    // companies or employees, such as administrators, links no row.
                    Roles.AddUserToRole(model.registerModel.UserName, model.Role);

                    //the controllers find the rows of a company or an employee by its Username
                    if (model.Role == "companies")
                    {
                        db.Companies.Find(model.CompanyId).Username = model.registerModel.UserName;
                    }
                    else if (model.Role == "employees")
                    {
                        db.Employees.Find(model.EmployeeId).Username = model.registerModel.UserName;
                    }
                    db.SaveChanges();

                    //an administrator who registers a user stays signed in as himself
                    if (!Request.IsAuthenticated)
                    {
                        FormsAuthentication.SetAuthCookie(model.registerModel.UserName, false /* createPersistentCookie */);
                    }
                    return RedirectToAction("Index", "Home");
                }
                ModelState.AddModelError("", ErrorCodeToString(createStatus));
            }

            // If we got this far, something failed, redisplay form
            return View(fillSelectLists(model));
        }

        /// <summary>
        /// Fills all three lists onto the given view model and returns that same instance, so
        /// callers can pass the result straight to View. Each employee is shown by first and last
        /// name joined with a space, so FName Ann and LName Lee give "Ann Lee", with EmployeeId as
        /// the value.
        /// </summary>
        RegisterModelViewModel fillSelectLists(RegisterModelViewModel rmvm)
        {
            rmvm.companiesSelectList = new SelectList(db.Companies.ToList(), "CompanyId", "Name");
            rmvm.employeesSelectList = new SelectList(db.Employees.ToList().Select(e => new { e.EmployeeId, Name = e.FName + " " + e.LName }), "EmployeeId", "Name");
            // Role names serve as both value and text, so model.Role receives the name itself.
            rmvm.rolesSelectList = new SelectList(Roles.GetAllRoles());
            return rmvm;
        }

        /// <summary>
        /// Three common failures get their own text. Any other status is named in the message, so
        /// DuplicateEmail gives "The user could not be created: DuplicateEmail."
        /// </summary>
        private static string ErrorCodeToString(MembershipCreateStatus createStatus)
        {
            switch (createStatus)
            {
                case MembershipCreateStatus.DuplicateUserName:
                    return "User name already exists. Please enter a different user name.";

                case MembershipCreateStatus.InvalidPassword:
                    return "The password provided is invalid. Please enter a valid password value.";

                case MembershipCreateStatus.InvalidUserName:
                    return "The user name provided is invalid. Please check the value and try again.";

                default:
                    return "The user could not be created: " + createStatus + ".";
            }
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
