/*
 * Holds the registration form with select lists of companies, employees and roles, plus the chosen
 * role and the company or employee id posted back with it.
 */
using System.Web.Mvc;

namespace ZenreTec.ViewModels
{
    public class RegisterModelViewModel
    {
        public SelectList companiesSelectList { get; set; }
        public SelectList employeesSelectList { get; set; }
        public SelectList rolesSelectList { get; set; }
        public ZenreTec.Models.RegisterModel registerModel { get; set; }

        public string Role { get; set; }
        public int CompanyId { get; set; }
        public int EmployeeId { get; set; }
    }
}
