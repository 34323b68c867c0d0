/*
 * Serves an employee list and detail page to any signed-in user, plus create, edit and delete
 * pages for administrators only. Index and Details scope records by role: administrators see every
 * employee, employees see only the record whose username matches theirs, and companies see
 * employees with at least one appointment at a company under their username. Each action wraps the
 * data in a view model before rendering, and all actions share one database context that Dispose
 * releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ZenreTec.Controllers
{
    [Authorize]
    public class EmployeeController : Controller
    {
        /// <summary>
        /// One context per controller instance, used by every action and released in Dispose.
        /// </summary>
        private ZenreTec.Models.MyDBContext db = new ZenreTec.Models.MyDBContext();

        //
        // GET: /Employee/

        private List<ZenreTec.Models.Employee> getEmployeesForCurrentUser()
        {
            // Starts empty, so a user in none of the three roles gets an empty list rather than
            // null. Roles are tested in order, so a user who is both an administrator and an
            // employee takes the first branch and sees everyone.
            List<ZenreTec.Models.Employee> employees = new List<ZenreTec.Models.Employee>();
            // Lower-casing both sides makes the match case-insensitive; for example, 'Ann' matches
            // a stored 'ANN'.
            string loggedInUsername = User.Identity.Name.ToLower();
            if (System.Web.Security.Roles.IsUserInRole("administrators"))
            {
                employees = db.Employees.ToList();
            }
            else if (System.Web.Security.Roles.IsUserInRole("employees"))
            {
                employees = db.Employees
                    .Where(e => e.Username.ToLower().Equals(loggedInUsername)).ToList();
            }
            else if (System.Web.Security.Roles.IsUserInRole("companies"))
            {
                // An employee with several appointments at the caller's company is listed once,
                // because Any filters employees rather than joining rows.
                employees = db.Employees
                    .Where(c => c.Appointments.Any(a => a.Company.Username.ToLower().Equals(loggedInUsername)))
                    .ToList();
            }
            return employees;
        }

        public ViewResult Index()
        {
            ZenreTec.ViewModels.EmployeeIndexViewModel employeeIndexViewModel = new ZenreTec.ViewModels.EmployeeIndexViewModel();
            employeeIndexViewModel.Employees = getEmployeesForCurrentUser();
            return View(employeeIndexViewModel);
        }

        //
        // GET: /Employee/Details/5

        public ViewResult Details(int id)
        {
            // A user in none of the roles gets this blank Employee. In the other two branches,
            // FirstOrDefault yields null when the id is outside the caller's scope, so the view
            // must handle a null Employee.
            ZenreTec.Models.Employee employeeToDisplay = new ZenreTec.Models.Employee();
            string loggedInUsername = User.Identity.Name.ToLower();
            if (System.Web.Security.Roles.IsUserInRole("administrators"))
            {
                employeeToDisplay = db.Employees.Find(id);
            }
            else if (System.Web.Security.Roles.IsUserInRole("employees"))
            {
                employeeToDisplay = db.Employees
                    .Where(e => e.EmployeeId == id && e.Username.ToLower().Equals(loggedInUsername))
                    .FirstOrDefault();
            }
            else if (System.Web.Security.Roles.IsUserInRole("companies"))
            {
                // Employee 5 is returned only if one of its appointments belongs to a company with
                // the caller's username.
                employeeToDisplay = db.Employees.Where(e => 
                    e.Appointments.Any(a => a.Company.Username.ToLower().Equals(loggedInUsername) 
                        && e.EmployeeId == id))
                    .FirstOrDefault();
            }

            ZenreTec.ViewModels.EmployeeDetailsViewModel employeeDetailsViewModel = new ViewModels.EmployeeDetailsViewModel();
            employeeDetailsViewModel.Employee = employeeToDisplay;
            return View(employeeDetailsViewModel);
        }

        //
        // GET: /Employee/Create

        [Authorize(Roles = "administrators")]
        public ActionResult Create()
        {
            ZenreTec.ViewModels.EmployeeCreateViewModel employeeCreateViewModel = new ViewModels.EmployeeCreateViewModel();
            employeeCreateViewModel.Employee = new ZenreTec.Models.Employee();
            return View(employeeCreateViewModel);
        }

        //
        // POST: /Employee/Create

        [Authorize(Roles = "administrators")]
        [HttpPost]
        public ActionResult Create(ZenreTec.Models.Employee employee)
        {
            if (ModelState.IsValid)
            {
                db.Employees.Add(employee);
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                // On failed validation the posted employee goes back to the form so the entered
                // values reappear with their errors.
                ZenreTec.ViewModels.EmployeeCreateViewModel employeeCreateViewModel = new ViewModels.EmployeeCreateViewModel();
                employeeCreateViewModel.Employee = employee;
                return View(employeeCreateViewModel);
            }
        }

        //
        // GET: /Employee/Edit/5

        [Authorize(Roles = "administrators")]
        public ActionResult Edit(int id)
        {
            ZenreTec.ViewModels.EmployeeEditViewModel employeeEditViewModel = new ViewModels.EmployeeEditViewModel();
            employeeEditViewModel.Employee = db.Employees.Find(id);
            return View(employeeEditViewModel);
        }

        //
        // POST: /Employee/Edit/5

        [HttpPost]
        [Authorize(Roles = "administrators")]
        public ActionResult Edit(ZenreTec.Models.Employee employee)
        {
            if (ModelState.IsValid)
            {
                // Marking the posted object Modified makes SaveChanges update every mapped column,
                // so any property not posted is written with its default value.
                db.Entry(employee).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                ZenreTec.ViewModels.EmployeeEditViewModel employeeEditViewModel = new ViewModels.EmployeeEditViewModel();
                employeeEditViewModel.Employee = employee;
                return View(employeeEditViewModel);
            }
        }

        //
        // GET: /Employee/Delete/5

        [Authorize(Roles = "administrators")]
        public ActionResult Delete(int id)
        {
            ZenreTec.ViewModels.EmployeeDeleteViewModel employeeDeleteViewModel = new ViewModels.EmployeeDeleteViewModel();
            employeeDeleteViewModel.Employee = db.Employees.Find(id);
            return View(employeeDeleteViewModel);
        }

        //
        // POST: /Employee/Delete/5

        [Authorize(Roles = "administrators")]
        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {
            // The entity is reloaded by id so that Remove gets an instance tracked by this
            // context.
            ZenreTec.Models.Employee employee = db.Employees.Find(id);
            db.Employees.Remove(employee);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed whatever the value of the disposing flag, before the base
            // controller's cleanup.
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
