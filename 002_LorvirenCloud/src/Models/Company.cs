using Lorviren.Cloud.Attributes;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A tenant company under an optional host, with its links, branding, chat and auth settings.
	/// </summary>
	public class Company : BaseModel
	{
		/// <summary>
		/// Affiliations start empty so it is never null on a new company.
		/// </summary>
		public Company() {
			Affiliations = new List<Affiliation>();
		}

		public int? HostId { get; set; }
		public virtual Host Host { get; set; }

		public string Name { get; set; }
		public string CodeName { get; set; }

		public List<CompanyDomain> CompanyDomains { get; set; }

		public List<EVisitLink> EVisitLinks { get; set; }

		public string DefaultSection { get; set; }
		public string DefaultCollageSection { get; set; }

		/// <summary>
		/// One of the values listed in UIConfig.TransferModes.
		/// </summary>
		public string TransferMode { get; set; }

		public string ChatWaitSection { get; set; }

		public string LogoUrl { get; set; }

		public string Subdomain { get; set; }

		/// <summary>
		/// This is the Twilio number that is used for the callback. There maybe a better way 
		/// to do this, but a quick solution would be to just have this company-scoped, and 
		/// the support parties should not be able to set.
		/// </summary>
		public string TwilioPhoneNumber { get; set; }
		public virtual List<Affiliation> Affiliations { get; set; }

		public bool ChatRemoteCanStartVideo { get; set; }

		public string GovIdFormat { get; set; }

		public List<SupportServer> SupportServers { get; set; }

		/// <summary>
		/// PrimaryAuthSourceId is the key for PrimaryAuthSource; null means none is set.
		/// </summary>
		[ForeignKey("PrimaryAuthSource")]
		public int? PrimaryAuthSourceId { get; set; }
		public virtual SupportServer PrimaryAuthSource { get; set; }
	}
}
