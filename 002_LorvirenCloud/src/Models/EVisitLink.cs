/*
 * A named URL that belongs to a company through CompanyId and can be switched off with Enabled.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
	public class EVisitLink : BaseModel
	{
		public bool Enabled { get; set; }
		public string Name { get; set; }
		public string Url { get; set; }
		public int CompanyId { get; set; }
	}
}
