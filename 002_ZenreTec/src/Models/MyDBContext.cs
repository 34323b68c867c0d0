using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Web.Mvc;

namespace ZenreTec.Models
{
    /// <summary>
    /// Each DbSet exposes one entity type for querying and saving.
    /// </summary>
    public class MyDBContext : DbContext
    {
        public DbSet<Company> Companies { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<Contact> CustomerContacts { get; set; }
        public DbSet<Appointment> Appointments { get; set; }
    }

    /// <summary>
    /// A client company. Username is the member who signs in for it.
    /// </summary>
    public class Company
    {
        [HiddenInput(DisplayValue = false)]
        public int CompanyId { get; set; }
        public string Username { get; set; }
        [Required]
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public AddressInfo AddressInfo { get; set; }
        public virtual ICollection<Appointment> Appointments { get; set; }
    }

    /// <summary>
    /// An employee of the recruitment company. Username is the member who signs in as them.
    /// </summary>
    public class Employee
    {
        [HiddenInput(DisplayValue = false)]
        public int EmployeeId { get; set; }
        public string Username { get; set; }
        [Required]
        public string FName { get; set; }
        public string LName { get; set; }
        public string Position { get; set; }
        public DateTime DateHired { get; set; }
        public AddressInfo AddressInfo { get; set; }
        public virtual ICollection<Appointment> Appointments { get; set; }
    }

    /// <summary>
    /// A person to contact at a company.
    /// </summary>
    public class Contact
    {
        [HiddenInput(DisplayValue = false)]
        public int ContactId { get; set; }
        // Set by the company drop-down of the contact forms.
        [ScaffoldColumn(false)]
        public int CompanyId { get; set; }
        public virtual Company Company { get; set; }
        [Required]
        public string FName { get; set; }
        public string LName { get; set; }
        public string Position { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// An employee's work at a company on one date, with its lines.
    /// </summary>
    public class Appointment
    {
        public int AppointmentId { get; set; }
        public DateTime? DateOfAppointment { get; set; }
        public string Description { get; set; }
        public int NoOfHoursWorked { get; set; }
        public int CompanyId { get; set; }
        public virtual Company Company { get; set; }
        public int EmployeeId { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual ICollection<AppointmentLine> AppointmentLines { get; set; }
    }

    public class AppointmentLine
    {
        public int AppointmentLineId { get; set; }
        public int AppointmentId { get; set; }
        public string Description { get; set; }
        public int TimeSpent { get; set; }
    }

    /// <summary>
    /// Stored in the columns of the company or employee that holds it.
    /// </summary>
    public class AddressInfo
    {
        public string Address { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Postalcode { get; set; }
        public string Country { get; set; }
    }
}
