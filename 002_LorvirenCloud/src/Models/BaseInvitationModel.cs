/*
 * Invitation input whose email and display name are both marked Required for data-annotation
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models
{
	public class BaseInvitationModel
	{
		[Required]
		public string Email { get; set; }

		[Required]
		public string DisplayName { get; set; }
	}
}
