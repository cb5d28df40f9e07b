/*
 * A named group of users with an optional expiration time.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
	public class Group : BaseModel
	{
		public string DisplayName { get; set; }

		public virtual List<User> Users { get; set; }

		public DateTime? Expiration { get; set; }
	}
}
