using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Invitation input requiring both a display name and an email.
	/// </summary>
	public class InternalChatInvitationModel
	{
		[Required]
		public string DisplayName { get; set; }
		[Required]
		public string Email { get; set; }
	}
}
