namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Links one user, by id, to one session as an invitation.
	/// </summary>
	public class Invitation : BaseModel
	{
		public int SessionId { get; set; }
		public virtual Session Session { get; set; }

		public int UserId { get; set; }
	}
}
