using System.Collections.Generic;
using ZenreTec.Models;

namespace ZenreTec.ViewModels
{
    public class CompanyIndexViewModel
    {
        public List<Company> Companies { get; set; }
    }
    /// <summary>
    /// Company is null when the signed-in user may not see the company asked for.
    /// </summary>
    public class CompanyDetailsViewModel
    {
        public Company Company { get; set; }
    }
    public class CompanyCreateViewModel
    {
        public Company Company { get; set; }
    }
    /// <summary>
    /// Editing uses the same shape as creating.
    /// </summary>
    public class CompanyEditViewModel : CompanyCreateViewModel
    {
    }
    public class CompanyDeleteViewModel
    {
        public Company Company { get; set; }
    }
}
