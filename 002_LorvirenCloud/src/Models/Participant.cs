namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A user's presence in a session; Active is cleared when the user leaves.
	/// </summary>
	public class Participant : BaseModel
	{
		public int SessionId { get; set; }

		public int UserId { get; set; }
		public virtual User User { get; set; }

		public bool Active { get; set; }
	}
}
