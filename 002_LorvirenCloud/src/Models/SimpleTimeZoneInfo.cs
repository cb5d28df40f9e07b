namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A timezone reduced to an id and a display name.
	/// </summary>
	public class SimpleTimeZoneInfo
	{
		public string Id { get; set; }
		public string DisplayName { get; set; }
	}
}
