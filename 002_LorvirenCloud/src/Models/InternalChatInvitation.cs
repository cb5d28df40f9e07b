namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Records the invited user by id for an internal chat invitation.
	/// </summary>
	public class InternalChatInvitation : BaseModel
	{
		public int UserId { get; set; }
	}
}
