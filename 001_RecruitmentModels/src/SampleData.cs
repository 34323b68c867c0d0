/*
 * Seeds the recruitment database with sample companies, people and jobs whenever Entity Framework
 * recreates it. Companies are built first. People then look up their company in that list, and
 * jobs look up both a client company and an employee. Only the jobs are added to the context, and
 * a single save writes the whole linked graph.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
namespace Recruitment.Models {
	/// <summary>
	/// Entity Framework calls Seed after dropping and recreating the database, which happens only
	/// when the model no longer matches the stored schema, so existing data is lost on any model
	/// change.
	/// </summary>
	public class SampleData : DropCreateDatabaseIfModelChanges<RecruitmentEntities> {
		protected override void Seed(RecruitmentEntities context) {
			// Exactly one company must have isHomeCompany set, because every person below finds it
			// with Single, which throws on zero or several matches; company names must also stay
			// unique for the job lookups.
			List<Company> companies = new List<Company> { new Company{ isHomeCompany = true, Name= "Good Job Recruitment Company", Phone="4165550100",Email = "info@staffing.example", Website = "http://www.staffing.example", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address1 = "123 Yonge St", Address ="", City = "Toronto", Country="Canada", Postalcode = "A1B1C1", State="Ontario" }},
				new Company{ isHomeCompany = false, Name= "Walmart Inc", Phone="5045550101", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address="115 King St East", Address1="", City = "Toronto", Country="Canada", Postalcode = "P1D1C1", State="Alberta" }}, 
				new Company{ isHomeCompany = false, Name= "Home Depot Inc", Phone="4165550102", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address="226 Sheppard Ave West", Address1="", City = "Toronto", Country="Canada", Postalcode = "A1B1C3", State="Ontario" }}, 
				new Company{ isHomeCompany = false, Name= "Parker Furnitures", Phone="4165550103", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address="999 Duffern St", Address1="Unit 111", City = "Toronto", Country="Canada", Postalcode = "A1B2C1", State="Ontario" }}, 
				new Company{ isHomeCompany = false, Name= "Canadian Tire Inc", Phone="4165550103", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address="999 Duffern St", Address1="Unit 111", City = "Toronto", Country="Canada", Postalcode = "A1B2C1", State="Ontario" }}, 
				new Company{ isHomeCompany = false, Name= "Johnson and Johnson", Phone="6475550104", Persons = new List<Person>(), AddressInfo = new AddressInfo { Address="321 Queen St West", Address1="", City = "Toronto", Country="Canada", Postalcode = "A2B1C1", State="Ontario" }}
			};

			// All five people work for the home company. First names must stay unique because each
			// job finds its employee with Single on FName, so adding a second Homer would make
			// that lookup throw.
			List<Person> persons = new List<Person>{
				new Person{ FName = "Homer", LName= "Simpson", Company = companies.Single(c => c.isHomeCompany), AddressInfo = new AddressInfo{ Address="123 Wale St", Address1="", City = "Toronto", State="Ontario", Postalcode = "M3M4M3", Country="Canada"}}, 
				new Person{ FName = "March", LName= "Lawson", Company = companies.Single(c => c.isHomeCompany), AddressInfo = new AddressInfo{ Address="664 Stale St", Address1="", City = "Toronto", State="Ontario", Postalcode = "M3M4M3", Country="Canada"}}, 
				new Person{ FName = "Bart", LName= "Mayor", Company = companies.Single(c => c.isHomeCompany), AddressInfo = new AddressInfo{ Address="512 Gale St", Address1="", City = "Toronto", State="Ontario", Postalcode = "M3M4M3", Country="Canada"}}, 
				new Person{ FName = "Maggie", LName= "Simpson", Company = companies.Single(c => c.isHomeCompany), AddressInfo = new AddressInfo{ Address="333 Pale St", Address1="", City = "Toronto", State="Ontario", Postalcode = "M3M4M3", Country="Canada"}}, 
				new Person{ FName = "Lisa", LName= "Pen", Company = companies.Single(c => c.isHomeCompany), AddressInfo = new AddressInfo{ Address="222 Dale St", Address1="", City = "Toronto", State="Ontario", Postalcode = "M3M4M3", Country="Canada"}}
			};

			// Dates are relative to the seeding day, so each job falls five days after the
			// database is created, and every job records five hours. Homer and Bart each hold two
			// jobs, and Canadian Tire Inc is the client for three.
			List<Job> jobs = new List<Job>{
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Bake the cake", Client = companies.Single(c => c.Name == "Canadian Tire Inc"), Employee = persons.Single(e => e.FName == "Homer"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Remove the problem", Client = companies.Single(c => c.Name == "Canadian Tire Inc"), Employee = persons.Single(e => e.FName == "March"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Make the Shake", Client = companies.Single(c => c.Name == "Canadian Tire Inc"), Employee = persons.Single(e => e.FName == "Lisa"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Do the dance", Client = companies.Single(c => c.Name == "Parker Furnitures"), Employee = persons.Single(e => e.FName == "Maggie"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Fix the device", Client = companies.Single(c => c.Name == "Johnson and Johnson"), Employee = persons.Single(e => e.FName == "Bart"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Fire the guy", Client = companies.Single(c => c.Name == "Walmart Inc"), Employee = persons.Single(e => e.FName == "Homer"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
				new Job{ DateOfJob = DateTime.Today.AddDays(5), Description="Resolve the issue", Client = companies.Single(c => c.Name == "Home Depot Inc"), Employee = persons.Single(e => e.FName == "Bart"), JobDetails = new List<JobDetail>(), NoOfHoursWorked = 5},
			};

			// Only jobs are added, but Entity Framework also adds every company and person
			// reachable from them through Client, Employee and each person's Company. Here that
			// reaches all six companies and five people, but an entity that no job leads to would
			// not be saved.
			foreach (Job j in jobs)
				context.Jobs.Add(j);

			// One save writes the whole graph, with the context ordering the inserts from the
			// references.
			context.SaveChanges();

		}
	}
}
