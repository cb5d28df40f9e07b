/*
 * Stores one value of a contact's details, linked by ContactId. A type name and two level names
 * qualify that value.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	public class ContactDetail : BaseModel
	{
		public int ContactId { get; set; }
		public virtual Contact Contact { get; set; }

		public string TypeName { get; set; }
		public string Level1Name { get; set; }
		public string Level2Name { get; set; }

		public string Value { get; set; }
	
	}
}
