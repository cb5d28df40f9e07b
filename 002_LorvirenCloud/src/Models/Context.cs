/*
 * Describes the signed-in user: names, groups, language, preferred timezone, and login and
 * super-admin flags. The nested CompanyContext holds the company currently in use.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
	public class Context 
	{
		public string Username { get; set; }
		public string DisplayName { get; set; }

		public virtual List<Group> Groups { get; set; }

		public string Language { get; set; }
		public string PreferredTimezone { get; set; }

		public bool LoggedIn { get; set; }
		public bool IsSuperAdmin { get; set; }

		public CompanyContext CurrentContext { get; set; }

		/// <summary>
		/// Snapshot of one company's display settings plus the user's department and admin flag
		/// within it; Home marks it as the user's home company.
		/// </summary>
		public class CompanyContext
		{
			public bool Home { get; set; }
			public int Id { get; set; }
			public string Name { get; set; }
			public string CodeName { get; set; }
			public string ChatWaitSection { get; set; }
			public bool ChatRemoteCanStartVideo { get; set; }

			public string LogoUrl { get; set; }
			public string Subdomain { get; set; }

			public int? DepartmentId { get; set; }
			public Department Department { get; set; }
			public bool IsAdmin { get; set; }
		}
	}
}
