using System.Collections.Generic;
using ZenreTec.Models;

namespace ZenreTec.ViewModels
{
    public class EmployeeIndexViewModel
    {
        public List<Employee> Employees { get; set; }
    }
    /// <summary>
    /// Employee is null when the signed-in user may not see the employee asked for.
    /// </summary>
    public class EmployeeDetailsViewModel
    {
        public Employee Employee { get; set; }
    }
    public class EmployeeCreateViewModel
    {
        public Employee Employee { get; set; }
    }
    /// <summary>
    /// Editing uses the same shape as creating.
    /// </summary>
    public class EmployeeEditViewModel : EmployeeCreateViewModel
    {
    }
    public class EmployeeDeleteViewModel
    {
        public Employee Employee { get; set; }
    }
}
