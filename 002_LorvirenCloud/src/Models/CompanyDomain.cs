namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A domain name that identifies its company.
	/// </summary>
	public class CompanyDomain : BaseModel
	{
		public int CompanyId { get; set; }
		public virtual Company Company { get; set; }

		public string Name { get; set; }
	}
}
