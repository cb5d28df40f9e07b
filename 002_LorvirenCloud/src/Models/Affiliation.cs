using System;
using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Links a user to a further company, optionally within one of its departments.
	/// </summary>
	public class Affiliation : BaseModel
	{
		public int UserId { get; set; }
		public virtual User User { get; set; }

		public int CompanyId { get; set; }
		public virtual Company Company { get; set; }

		public int? DepartmentId { get; set; }
		public virtual Department Department { get; set; }

		public string UserName { get; set; }

		[DateTimeKind(DateTimeKind.Utc)]
		public DateTime? ReportingStartDateUtc { get; set; }

		public string Title { get; set; }

		[DateTimeKind(DateTimeKind.Utc)]
		public DateTime? TitleStartUtc { get; set; }

		public bool IsIndependent { get; set; }
	}
}
