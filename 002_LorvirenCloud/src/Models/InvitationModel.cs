using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Invitation input that also names the target session.
	/// </summary>
	public class InvitationModel : BaseInvitationModel
	{
		[Required]
		public int SessionId { get; set; }
	}
}
