using System;
using System.Collections.Generic;
namespace Recruitment.Models {
	/// <summary>
	/// A client company, or the recruitment company itself when isHomeCompany is set.
	/// </summary>
	public class Company {
		public int CompanyId { get; set; }
		public bool isHomeCompany { get; set; }
		public string Name { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
		public string Website { get; set; }
		public AddressInfo AddressInfo { get; set; }
		public virtual ICollection<Person> Persons { get; set; }
	}
	public class Person {
		public int PersonId { get; set; }
		public string FName { get; set; }
		public string LName { get; set; }
		public AddressInfo AddressInfo { get; set; }
		public virtual Company Company { get; set; }
	}
	/// <summary>
	/// A job done by an employee for a client company.
	/// </summary>
	public class Job {
		public int JobId { get; set; }
		public DateTime DateOfJob { get; set; }
		public string Description { get; set; }
		public int NoOfHoursWorked { get; set; }
		public virtual Company Client { get; set; }
		public virtual Person Employee { get; set; }
		public virtual ICollection<JobDetail> JobDetails { get; set; }
	}
	public class JobDetail {
		public int JobDetailId { get; set; }
	}
	/// <summary>
	/// Stored in the columns of the company or person that holds it.
	/// </summary>
	public class AddressInfo {
		public string Address { get; set; }
		public string Address1 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Postalcode { get; set; }
		public string Country { get; set; }
	}
}
