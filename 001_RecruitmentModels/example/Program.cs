using System;
using System.Data.Entity;
using System.Linq;
using Recruitment.Models;

namespace Recruitment.Example {
	/// <summary>
	/// Seeds the recruitment database through SampleData and prints each job.
	/// </summary>
	class Program {
		static void Main() {
			Database.SetInitializer(new SampleData());
			using (var db = new RecruitmentEntities()) {
				foreach (Job job in db.Jobs.Include(j => j.Client).Include(j => j.Employee).OrderBy(j => j.JobId))
					Console.WriteLine("{0:d}\t{1}\t{2}\t{3} {4}", job.DateOfJob, job.Description, job.Client.Name, job.Employee.FName, job.Employee.LName);
			}
		}
	}
}
