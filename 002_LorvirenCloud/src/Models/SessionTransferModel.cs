using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Transfer input naming a required session and chat, plus optional message strings, on top of
	/// the base email and display name.
	/// </summary>
	public class SessionTransferModel : BaseInvitationModel
	{
		[Required]
		public int SessionId { get; set; }

		[Required]
		public int ChatId { get; set; }

		public List<string> Messages { get; set; }
	}
}
