/*
 * Exposes companies, people, jobs and job details as Entity Framework sets in one database
 * context.
 */
using System.Data.Entity;
namespace Recruitment.Models {
	public class RecruitmentEntities : DbContext {
		public DbSet<Company> Companies { get; set; }
		public DbSet<Person> Persons { get; set; }
		public DbSet<Job> Jobs { get; set; }
		public DbSet<JobDetail> JobDetails { get; set; }
	}
}
