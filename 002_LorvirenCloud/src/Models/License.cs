using System;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A license key of up to 4092 characters for one product, with a description and a revoked
	/// flag and time.
	/// </summary>
	public class License : BaseModel
	{

		[StringLength(4092)]
		public string Key { get; set; }

		public bool IsRevoked { get; set; }

		public string Description { get; set; }

		public DateTime? RevokedOn { get; set; }

		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
	}

}
