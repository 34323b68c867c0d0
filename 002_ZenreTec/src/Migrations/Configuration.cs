/*
 * Configures Entity Framework code-first migrations for MyDBContext and fills the database with
 * sample data. The constructor turns on automatic migrations. Seed first builds in-memory lists of
 * companies, contacts, employees and appointments. Appointments get their company and employee by
 * looking them up in those lists. The lists are then written in dependency order (companies,
 * contacts, employees, appointments), with a SaveChanges after each group, so the rows a later
 * group refers to are stored first.
 */
namespace ZenreTec.Migrations
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Linq;
    using System.Collections.Generic;
    using ZenreTec.Models;

    /// <summary>
    /// The generic argument ties these migrations and the Seed data to MyDBContext, whose
    /// Companies, CustomerContacts, Employees and Appointments sets are the ones written below.
    /// </summary>
    internal sealed class Configuration : DbMigrationsConfiguration<ZenreTec.Models.MyDBContext>
    {
        public Configuration()
        {
            // With automatic migrations on, model changes are applied to the schema when the
            // database is updated, without a hand-written migration class for each change. Changes
            // that would lose data still need AutomaticMigrationDataLossAllowed, which keeps its
            // default here.
            AutomaticMigrationsEnabled = true;
        }

        /// <summary>
        /// Seed adds every row with AddOrUpdate, so a later run updates the sample rows it finds
        /// (by key, and contacts by name) instead of inserting them again.
        /// </summary>
        protected override void Seed(ZenreTec.Models.MyDBContext context)
        {
            // Each company sets CompanyId explicitly (1 to 6), and the appointment lookups below
            // read those values back, so changing an ID here changes which company an appointment
            // points to. Company names must stay unique, because appointments find companies with
            // Single by name, which throws on zero or several matches.
            List<Company> companies = new List<Company>()
            {
                new Company{Username= "goodrecruitmentcompany", Name="Good Recruitment Company", Phone ="4165654566", Email="info@recruiting.example", Website="http://www.recruiting.example",
                                CompanyId=1,
                                AddressInfo=new AddressInfo {Address1 = "123 Yonge St", Address="",City="Toronto", Country="Canada", Postalcode="A1B1C1", State="Ontario"}},
                new Company{ Username = "walmart", Name="Walmart", Phone="5043359578", CompanyId=2,
                            AddressInfo=new AddressInfo {Address = "115 King St East", Address1="", City="Toronto",Country="Canada",Postalcode="P1D1C1",State="Alberta"}},
                new Company{ Username = "homedepot", Name="Home Depot", Phone="4165447878", CompanyId=3,
                            AddressInfo=new AddressInfo {Address = "226 Sheppard Ave West", Address1="", City="Toronto",Country="Canada",Postalcode="A1B1C3",State="Ontario"}},
                new Company{ Username = "parkerfurniture", Name="Parker Furniture" ,Phone="4162158464", CompanyId=4,
                            AddressInfo=new AddressInfo {Address = "999 Duffern St", Address1="Unit 111", City="Toronto",Country="Canada",Postalcode="A1B2C1",State="Ontario"}},
                new Company{ Username = "canadiantire", Name="Canadian Tire", Phone="4162158464",CompanyId=5,
                            AddressInfo=new AddressInfo {Address = "999 Duffern St", Address1="Unit 111", City="Toronto",Country="Canada",Postalcode="A1B2C1",State="Ontario"}},
                new Company{ Username = "johnsonandjohnson", Name="Johnson and Johnson", Phone="6472251212", CompanyId=6,
                            AddressInfo=new AddressInfo {Address = "321 Queen St West", Address1="", City="Toronto",Country="Canada",Postalcode="A2B1C1",State="Ontario"}}

            };
            // Contacts link to companies only through the CompanyId values 1 to 6 from the list
            // above, which gives two contacts per company. Email is the empty string, not null,
            // for every contact.
            List<Contact> contacts = new List<Contact>()
            {
                new Contact{CompanyId=1,FName="Jack", LName="Shephard",Position="Manager",Phone="41699876544",Email=""},
                new Contact{CompanyId=2,FName="Kate", LName="Austen",Position="Sales Clerk",Phone="4166548987",Email=""},
                new Contact{CompanyId=3,FName="James", LName="Ford",Position="Sales Manager",Phone="4163215321",Email=""},
                new Contact{CompanyId=4,FName="Claire", LName="Littleton",Position="Reception",Phone="4166544654",Email=""},
                new Contact{CompanyId=5,FName="Charlie", LName="Pace",Position="Administrator",Phone="4163214654",Email=""},
                new Contact{CompanyId=6,FName="Sayid", LName="Jarrah",Position="Owner",Phone="4169874561",Email=""},

                new Contact{CompanyId=1,FName="Hugo", LName="Reyes",Position="Manager",Phone="4167546541",Email=""},
                new Contact{CompanyId=2,FName="Boone", LName="Carlisle",Position="Manager",Phone="4162586541",Email=""},
                new Contact{CompanyId=3,FName="John", LName="Locke",Position="Manager",Phone="4163216547",Email=""},
                new Contact{CompanyId=4,FName="Libby", LName="L",Position="Sales Clerk",Phone="4166549871",Email=""},
                new Contact{CompanyId=5,FName="Sun", LName="Kwon",Position="Administrator",Phone="4165455487",Email=""},
                new Contact{CompanyId=6,FName="Vincent", LName="V",Position="Administrator",Phone="4161241547",Email=""}
           };
            // DateTime.Parse reads the DateHired strings with the current thread culture, so
            // whether the first number is the month or the day depends on that culture. The same
            // holds for the appointment dates. The EmployeeId values 1 to 5 are what the
            // appointment lookups return.
            List<Employee> employees = new List<Employee>()
           {
                new Employee{Username="homer", EmployeeId=1, DateHired = DateTime.Parse("01/01/2012"), Position="Programmer", FName="Homer", LName="Simpson",
                              AddressInfo=new AddressInfo{Address="123 Wale St", Address1 = "", City="Toronto",State="Ontario",Postalcode="M3M4M3",Country="Canada" }},
                new Employee{Username="march", EmployeeId=2, DateHired= DateTime.Parse("02/01/2012"), Position="Programmer", FName="March", LName="Lawson",
                             AddressInfo=new AddressInfo{Address="664 Stale St", Address1 = "", City="Toronto",State="Ontario",Postalcode="M3M4M3",Country="Canada" }},
                new Employee{Username="bart", EmployeeId=3, DateHired= DateTime.Parse("03/01/2012"), Position="Software Architect", FName="Bart", LName="Mayor",
                             AddressInfo=new AddressInfo{Address="512 Gale St", Address1 = "", City="Toronto",State="Ontario",Postalcode="M3M4M3",Country="Canada" }},
                new Employee{Username="maggie", EmployeeId=4, DateHired= DateTime.Parse("04/01/2012"), Position="Programmer", FName="Maggie", LName="Simpson",
                             AddressInfo=new AddressInfo{Address="333 Pale St", Address1 = "", City="Toronto",State="Ontario",Postalcode="M3M4M3",Country="Canada" }},
                new Employee{Username="lisa", EmployeeId=5, DateHired= DateTime.Parse("05/01/2012"), Position="Graphics Artist", FName="Lisa", LName="Pen",
                             AddressInfo=new AddressInfo{Address="222 Dale St", Address1 = "", City="Toronto",State="Ontario",Postalcode="M3M4M3",Country="Canada" }}
           };
            // Each appointment takes its CompanyId and EmployeeId from the in-memory lists, not
            // from the database. For appointment 1, the company lookup returns CompanyId 5 and the
            // employee lookup returns EmployeeId 2. Every line repeats its parent's AppointmentId.
            // TimeSpent is not derived from NoOfHoursWorked: appointment 1's lines total 20+10+5 =
            // 35 while NoOfHoursWorked is 5.
            List<Appointment> appointments = new List<Appointment>()
            {
                new Appointment{AppointmentId=1, DateOfAppointment=DateTime.Parse("07/01/2012"), Description="Remove the problem",
                                CompanyId=companies.Single(c=>c.Name=="Canadian Tire").CompanyId, EmployeeId=employees.Single(e=>e.FName=="March").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=1, TimeSpent=20, Description="some1 job detail1"},
                                    new AppointmentLine{AppointmentId=1, TimeSpent=10, Description="some2 job detail2"},
                                    new AppointmentLine{AppointmentId=1, TimeSpent=5, Description="some3 job detail3"}
                                 }, NoOfHoursWorked = 5},

                new Appointment{AppointmentId=2, DateOfAppointment=DateTime.Parse("07/02/2012"), Description="Make the Shake",
                                CompanyId=companies.Single(c=>c.Name=="Canadian Tire").CompanyId, EmployeeId=employees.Single(e=>e.FName=="Lisa").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=2, TimeSpent=20, Description="some job detail11"}}, NoOfHoursWorked = 5} ,

                new Appointment{AppointmentId=3, DateOfAppointment=DateTime.Parse("07/03/2012"), Description="Do the dance",
                                CompanyId=companies.Single(c=>c.Name=="Parker Furniture").CompanyId, EmployeeId=employees.Single(e=>e.FName=="Maggie").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=3, TimeSpent=20, Description="some job detail1111"}}, NoOfHoursWorked = 5} ,

                new Appointment{AppointmentId=4, DateOfAppointment=DateTime.Parse("07/04/2012"), Description="Fix the device",
                                CompanyId=companies.Single(c=>c.Name=="Johnson and Johnson").CompanyId, EmployeeId=employees.Single(e=>e.FName=="Bart").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=4, TimeSpent=20, Description="some job detail11111"}}, NoOfHoursWorked = 5} ,

                new Appointment{AppointmentId=5, DateOfAppointment=DateTime.Parse("07/05/2012"), Description="Fire the guy",
                                CompanyId=companies.Single(c=>c.Name=="Walmart").CompanyId, EmployeeId=employees.Single(e=>e.FName=="Homer").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=5, TimeSpent=20, Description="some job detail1"}}, NoOfHoursWorked = 5} ,

                new Appointment{AppointmentId=6, DateOfAppointment=DateTime.Parse("07/04/2012"), Description="Resolve the issue",
                                CompanyId=companies.Single(c=>c.Name=="Home Depot").CompanyId, EmployeeId=employees.Single(e=>e.FName=="Bart").EmployeeId,
                                AppointmentLines=new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=6, TimeSpent=20, Description="some job detail121"}}, NoOfHoursWorked = 5} ,

               new Appointment {AppointmentId = 7,
                    Description = "Bake the cake",
                    CompanyId = companies.Single(c => c.Name == "Canadian Tire").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Homer").EmployeeId,
                    DateOfAppointment = DateTime.Parse("07/05/2012"),
                     AppointmentLines = new List<AppointmentLine>
                                 {  new AppointmentLine{AppointmentId=7, Description="some job detail",TimeSpent=15}},
                    NoOfHoursWorked=5
                }

            };

            
            // Companies go in first because contacts and appointments carry CompanyId values that
            // must already exist when those rows are saved. With no identifier expression,
            // AddOrUpdate matches each company on its entity key.
            foreach (Company c in companies)
            {
                context.Companies.AddOrUpdate(c);
            }
            // Saving here commits the companies before any contact that refers to them is written.
            context.SaveChanges();
            
            foreach (Contact c in contacts)
            {
                // The contact list sets no key value, so the match is on first and last name.
                // Every pair in the list is distinct, so each contact finds at most one stored
                // row. Renaming a contact here makes the next run insert a new row instead of
                // updating the old one.
                context.CustomerContacts.AddOrUpdate(x => new { x.FName, x.LName }, c);
            }
            context.SaveChanges();
            
            // Employees are written after contacts and saved before appointments, which refer to
            // them through EmployeeId.
            foreach (Employee e in employees)
            {
                context.Employees.AddOrUpdate(e);
            }
            context.SaveChanges();
            foreach (Appointment a in appointments)
            {
                // When an appointment is not found and is inserted, the AppointmentLines
                // collection on the same object is inserted with it.
                context.Appointments.AddOrUpdate(a);
            }
            context.SaveChanges();




        }
    }
}
