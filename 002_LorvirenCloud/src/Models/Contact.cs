using System.Collections.Generic;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// An address-book entry owned by one user, with its contact details.
	/// </summary>
	public class Contact : BaseModel
	{
		/// <summary>
		/// ContactDetails start empty so details can be added to a new contact.
		/// </summary>
		public Contact()
		{
			ContactDetails = new List<ContactDetail>();
		}

		public int OwnerUserId { get; set; }

		public ContactType ContactType { get; set; }

		public string DisplayName { get; set; }
		public string GivenName { get; set; }
		public string MiddleName { get; set; }
		public string FamilyName { get; set; }
		public string Suffix { get; set; }

		public virtual List<ContactDetail> ContactDetails { get; set; }
	}
}
