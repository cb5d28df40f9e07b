using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A product with a code name and a display name, whose license collection starts empty.
	/// </summary>
	public class Product : BaseModel
	{
		public Product() {
			Licenses = new List<License>();
		}

		public string CodeName { get; set; }

		public string Name { get; set; }

		public virtual ICollection<License> Licenses { get; set; }
	}
}
