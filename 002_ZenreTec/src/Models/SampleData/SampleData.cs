/*
 * Fills a newly built database with a fixed set of demo records: six companies, twelve contacts,
 * five employees and seven appointments with their work lines. The class is an Entity Framework
 * database initializer, so Seed runs only after the database has been dropped and rebuilt because
 * the model changed. Seed first builds every object in memory and links each appointment to a
 * company and an employee by looking up their ids in those lists. It then adds and saves the
 * groups in turn: companies, contacts, employees, appointments. That order means each saved
 * group's id references point at groups already written by an earlier SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.Entity;

    namespace ZenreTec.Models.SampleData
    {
        /// <summary>
        /// Inheriting DropCreateDatabaseIfModelChanges means any existing data is lost whenever the
        /// model changes, and Seed then fills the database from scratch; nothing here checks for or
        /// merges with rows already present.
        /// </summary>
        public class SampleData : DropCreateDatabaseIfModelChanges<MyDBContext>
        {

            /// <summary>
            /// Receives the context for the rebuilt database. Every id in this method is written
            /// out explicitly rather than left to the database, and the links between groups rely
            /// on those explicit values lining up.
            /// </summary>
            protected override void Seed(MyDBContext context)
            {
                // Each company carries its own AddressInfo object, which goes in with the company
                // because Add on a DbSet also tracks new related objects reachable from the added
                // entity. CompanyId values run 1 to 6, and these are the numbers the contacts
                // below refer to.
                List<Company> companies = new List<Company>() {
                        new Company(){Username = "goodrecruitmentcompany", Name = "Good Recruitment Company", Phone = "4165654566", Email = "info@goodrecruitment.example", Website = "http://www.goodrecruitment.example",  
                            CompanyId=1,
                           AddressInfo = new AddressInfo(){
                                Address1 = "123 Yonge St", Address = "", City = "Toronto", Country = "Canada", Postalcode = "A1B1C1", State = "Ontario"
                            }                           
                        },                       
                         new Company(){Username = "walmart", Name = "Walmart", Phone = "5043359578",CompanyId=2,
                                 AddressInfo = new AddressInfo(){
                                     Address ="115 King St East",Address1 ="", City = "Toronto", Country = "Canada", Postalcode = "P1D1C1", State = "Alberta"
                                 }
                         },
                         new Company(){Username = "homedepot", Name = "Home Depot", Phone = "4165447878",CompanyId=3,
                                 AddressInfo = new AddressInfo(){
                                     Address = "226 Sheppard Ave West",Address1 = "", City = "Toronto", Country = "Canada", Postalcode = "A1B1C3", State = "Ontario"
                                 }
                         },
                         new Company(){Username = "parkerfurniture", Name = "Parker Furniture", Phone = "4162158464",CompanyId=4,
                                 AddressInfo = new AddressInfo(){
                                     Address = "999 Duffern St", Address1 = "Unit 111", City = "Toronto",Country = "Canada", Postalcode = "A1B2C1", State = "Ontario"
                                 }   
                         },
                        new Company(){Username = "canadiantire", Name = "Canadian Tire", Phone = "4162158464",CompanyId=5,
                                 AddressInfo = new AddressInfo(){
                                     Address = "999 Duffern St", Address1 = "Unit 111", City = "Toronto", Country = "Canada", Postalcode = "A1B2C1", State = "Ontario"
                                 }   
                         },
                        new Company(){Username = "johnsonandjohnson", Name = "Johnson and Johnson", Phone = "6472251212",CompanyId=6,
                                 AddressInfo = new AddressInfo(){
                                     Address = "321 Queen St West", Address1= "",City = "Toronto", Country = "Canada", Postalcode = "A2B1C1", State = "Ontario"
                                 }   
                         }

                };

                // Contacts name their company only by the CompanyId number, not by an object
                // reference, so they pair with the companies above purely through matching values.
                // The list runs through companies 1 to 6 twice, giving each company exactly two
                // contacts, and every Email is empty.
                List<Contact> customerContacts = new List<Contact>() { 
                        new Contact(){CompanyId=1, FName="Jack", LName="Shephard", Position = "Manager", Phone ="41699876544", Email=""},
                        new Contact(){CompanyId=2, FName="Kate", LName="Austen", Position = "Sales Clerk", Phone ="4166548987", Email=""},
                        new Contact(){CompanyId=3, FName="James", LName="Ford", Position = "Sales Manager", Phone ="4163215321", Email=""},
                        new Contact(){CompanyId=4, FName="Claire", LName="Littleton", Position = "Reception", Phone ="4166544654", Email=""},
                        new Contact(){CompanyId=5, FName="Charlie", LName="Pace", Position = "Administrator", Phone ="4163214654", Email=""},
                        new Contact(){CompanyId=6, FName="Sayid", LName="Jarrah", Position = "Owner", Phone ="4169874561", Email=""},
                        new Contact(){CompanyId=1, FName="Hugo", LName="Reyes", Position = "Manager", Phone ="4167546541", Email=""},
                        new Contact(){CompanyId=2, FName="Boone", LName="Carlisle", Position ="Manager", Phone ="4162586541", Email=""},
                        new Contact(){CompanyId=3, FName="John", LName="Locke", Position ="Manager", Phone ="4163216547", Email=""},
                        new Contact(){CompanyId=4, FName="Libby", LName="L", Position ="Sales Clerk", Phone ="4166549871", Email=""},
                        new Contact(){CompanyId=5, FName="Sun", LName="Kwon", Position ="Administrator", Phone ="4165455487", Email=""},
                        new Contact(){CompanyId=6, FName="Vincent", LName="V", Position ="Administrator", Phone ="4161241547", Email=""}
                };
               
                // EmployeeId values 1 to 5 are the ids the appointments pick up through first-name
                // lookups. DateTime.Parse uses the current culture, so the same date string can
                // give a different month and day on a machine whose culture puts the day first.
                List<Employee> employees = new List<Employee>(){
                   new Employee{Username ="homer", EmployeeId= 1, DateHired=DateTime.Parse("01/01/2012"), Position = "Programmer", FName="Homer", LName="Simpson", 
                                 AddressInfo = new AddressInfo(){
                                     Address = "123 Wale St", Address1 = "", City = "Toronto", State = "Ontario", Postalcode = "M3M4M3",Country = "Canada"
                                 }
                   },
                   new Employee{Username ="march", EmployeeId=2, DateHired=DateTime.Parse("02/01/2012"), Position = "Programmer", FName="March", LName="Lawson", 
                                 AddressInfo = new AddressInfo(){
                                     Address = "664 Stale St", Address1 = "", City = "Toronto", State = "Ontario", Postalcode = "M3M4M3",Country = "Canada"
                                 }
                   },
                   new Employee{Username ="bart", EmployeeId=3, DateHired = DateTime.Parse("03/01/2012"), Position = "Software Architect", FName="Bart", LName="Mayor", 
                                 AddressInfo = new AddressInfo(){
                                     Address = "512 Gale St", Address1 = "", City = "Toronto", State = "Ontario", Postalcode = "M3M4M3",Country = "Canada"
                                 }
                   },
                   new Employee{Username ="maggie", EmployeeId=4, DateHired = DateTime.Parse("04/01/2012"), Position = "Programmer", FName="Maggie", LName="Simpson", 
                                 AddressInfo = new AddressInfo(){
                                     Address = "333 Pale St", Address1 = "", City = "Toronto", State = "Ontario", Postalcode = "M3M4M3",Country = "Canada"
                                 }
                   },
                   new Employee{Username ="lisa", EmployeeId=5, DateHired = DateTime.Parse("05/01/2012"), Position = "Graphics Artist", FName="Lisa", LName="Pen",
                                 AddressInfo = new AddressInfo(){
                                     Address = "222 Dale St", Address1 = "", City = "Toronto", State = "Ontario", Postalcode = "M3M4M3",Country = "Canada"
                                 }
                   } 
                };
                
                // Holds the seven appointments in the order they are handed to the context at the
                // end of Seed.
                List<Appointment> jobs = new List<Appointment>();

                // CompanyId and EmployeeId are looked up rather than typed in. Single returns the
                // one company named "Canadian Tire", giving 5, and the one employee with first
                // name "March", giving 2. Single throws when there is no match or more than one,
                // so renaming or duplicating a seeded name makes Seed fail here. NoOfHoursWorked
                // is set directly and is not computed from the lines, whose TimeSpent values sum
                // to 20 + 10 + 5 = 35.
                Appointment Job1 = new Appointment()
                {
                    AppointmentId = 1, DateOfAppointment = DateTime.Parse("07/01/2012"), Description="Remove the problem",
                    CompanyId = companies.Single(c => c.Name == "Canadian Tire").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "March").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){AppointmentId=1, TimeSpent=20, Description="some1 job detail1"},
                        new AppointmentLine(){AppointmentId=1, TimeSpent=10, Description="some2 job detail2"},
                        new AppointmentLine(){AppointmentId=1, TimeSpent=5, Description="some3 job detail3"}
                    }, NoOfHoursWorked = 5


                };
                // Each AppointmentLine repeats its parent's AppointmentId by hand, here 2. This is
                // in addition to placing the line in the parent's AppointmentLines collection, so
                // keep the two consistent when copying a block.
                Appointment Job2 = new Appointment()
                {
                    AppointmentId = 2, DateOfAppointment = DateTime.Parse("07/02/2012"), Description="Make the Shake",
                    CompanyId = companies.Single(c => c.Name == "Canadian Tire").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Lisa").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){ AppointmentId=2, TimeSpent=20, Description="some job detail11"}
                    }, NoOfHoursWorked = 5

                };
                // "Parker Furniture" resolves to CompanyId 4 and "Maggie" to EmployeeId 4.
                Appointment Job3 = new Appointment()
                {
                    AppointmentId = 3, DateOfAppointment = DateTime.Parse("07/03/2012"), Description="Do the dance",
                    CompanyId = companies.Single(c => c.Name == "Parker Furniture").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Maggie").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){AppointmentId=3, TimeSpent=20, Description="some job detail1111"}
                    }, NoOfHoursWorked = 5
                };
                // "Johnson and Johnson" resolves to 6 and "Bart" to 3. Bart is also assigned Job6,
                // so one employee can hold several appointments.
                Appointment Job4 = new Appointment()
                {
                    AppointmentId = 4, DateOfAppointment = DateTime.Parse("07/04/2012"), Description="Fix the device",
                    CompanyId = companies.Single(c => c.Name == "Johnson and Johnson").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Bart").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){AppointmentId=4, TimeSpent=20, Description="some job detail11111"}
                    }, NoOfHoursWorked = 5

                };
                // "Walmart" resolves to CompanyId 2 and "Homer" to EmployeeId 1; Homer is assigned
                // Job7 as well.
                Appointment Job5 = new Appointment()
                {
                    AppointmentId = 5, DateOfAppointment = DateTime.Parse("07/05/2012"), Description="Fire the guy",
                    CompanyId = companies.Single(c => c.Name == "Walmart").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Homer").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){AppointmentId=5, TimeSpent=20, Description="some job detail1"}
                    }, NoOfHoursWorked = 5
                };
                // "Home Depot" resolves to CompanyId 3, and Bart gets his second appointment here.
                Appointment Job6 = new Appointment()
                {
                    AppointmentId = 6, DateOfAppointment = DateTime.Parse("07/04/2012"), Description="Resolve the issue",
                    CompanyId = companies.Single(c => c.Name == "Home Depot").CompanyId,
                    EmployeeId = employees.Single(e => e.FName == "Bart").EmployeeId,
                    AppointmentLines = new List<AppointmentLine>() { 
                        new AppointmentLine(){AppointmentId=6,TimeSpent=20,Description="some job detail121"}
                    }, NoOfHoursWorked = 5
                };
                // Job7 is built with separate property assignments instead of an object
                // initializer, and the result has the same shape as the other jobs. Its lookups
                // give Canadian Tire (5) and Homer (1), so Canadian Tire ends up with three
                // appointments: Job1, Job2 and Job7.
                Appointment Job7 = new Appointment();
                Job7.AppointmentId = 7;
                Job7.Description = "Bake the cake";
                Job7.CompanyId = companies.Single(c => c.Name == "Canadian Tire").CompanyId;
                Job7.EmployeeId = employees.Single(e => e.FName == "Homer").EmployeeId;
                Job7.DateOfAppointment = DateTime.Parse("07/05/2012");
                // The single line's TimeSpent of 15 sits beside the NoOfHoursWorked of 5 set
                // below; nothing here ties the two fields together.
                Job7.AppointmentLines = new List<AppointmentLine>() { 
                new AppointmentLine(){AppointmentId=7, Description="some job detail", TimeSpent=15}
                };
                Job7.NoOfHoursWorked = 5;
                // This is the order in which the appointments are passed to the context.
                jobs.Add(Job1); jobs.Add(Job2); jobs.Add(Job3); jobs.Add(Job4); jobs.Add(Job5); jobs.Add(Job6); jobs.Add(Job7);


                // Companies go first, so the save right after this loop writes them together with
                // their addresses before anything that refers to them by CompanyId.
                foreach (Company company in companies)
                {
                    context.Companies.Add(company);
                }

                // Saving each group separately means a failure in one save leaves the groups
                // before it already stored.
                context.SaveChanges();


                //Save customer contacts
                foreach (Contact specContact in customerContacts)
                {
                    // Contacts are added next; their CompanyId values point at companies written
                    // by the previous save.
                    context.CustomerContacts.Add(specContact);
                }
                // Writes the twelve contacts before employees and appointments are touched.
                context.SaveChanges();


                //Save employees
                foreach (Employee spEmployee in employees)
                {
                    // Employees are added before any appointment because appointments carry an
                    // EmployeeId that refers to them.
                    context.Employees.Add(spEmployee);
                }
                
                // Writes the five employees so the appointment save below finds them already
                // stored.
                context.SaveChanges();


                // Adding an appointment also brings in the AppointmentLines in its collection, so
                // the lines need no loop of their own and are written by the same save.
                foreach (Appointment appt in jobs)
                {
                    context.Appointments.Add(appt);
                }
                // Final save for the appointments and their lines. If any earlier SaveChanges
                // throws, this line is never reached and the later groups are not written.
                context.SaveChanges();
               
            }

        }
    }
