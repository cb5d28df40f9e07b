/*
 * Input for creating a session: an optional start time and the invitations to send.
 */
namespace Lorviren.Cloud.Models
{
	using System;
	using System.Collections.Generic;

	public class CreateSessionModel
	{
		public DateTime? StartTime { get; set; }
		public List<BaseInvitationModel> Invitations { get; set; }
	}
}
