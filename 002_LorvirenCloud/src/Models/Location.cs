using System;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A position reported by a device; Hits counts repeats of the same position.
	/// </summary>
	public class Location : BaseModel
	{
		public int DeviceId { get; set; }

		public decimal Latitude { get; set; }
		public decimal Longitude { get; set; }

		public int Floor { get; set; }
		public string Accuracy { get; set; }
		public string Distance { get; set; }
		public DateTime? Date { get; set; }
		public string Type { get; set; }
		public DateTime? DateAdded { get; set; }
		public bool Ambiguous { get; set; }

		public int Hits { get; set; }
	}
}
