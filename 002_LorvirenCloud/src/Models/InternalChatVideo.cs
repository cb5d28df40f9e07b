using System;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Describes a video action by a user in an internal chat, given as an action string and a
	/// unique id.
	/// </summary>
	public class InternalChatVideo
	{
		public int InternalChatId { get; set; }
		public int UserId { get; set; }
		public virtual User User { get; set; }
		public string Action { get; set; }
		public string UniqueId { get; set; }

	}
}
