using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Pairs a user id with a presence value, both set by the constructor.
	/// </summary>
	public class UserPresence 
	{
		public int UserId { get; set; }
		public Presence Presence { get; set; }

		public UserPresence(int userId, Presence presence)
		{
			this.Presence = presence;
			this.UserId = userId;
		}
	}
}
