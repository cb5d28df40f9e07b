
/*
 * Describes a call between two users, each given by user id and email. It also carries ringing and
 * accepted flags, a session id and code, and a name.
 */
namespace Lorviren.Cloud.Models
{
	public class CallRequest
	{
		public string FromUserId { get; set; }
		public string FromEmail { get; set; }

		public string ToUserId { get; set; }
		public string ToEmail { get; set; }

		public bool IsRinging { get; set; }
		public bool IsAccepted { get; set; }

		public int SessionId { get; set; }
		public string SessionCode { get; set; }

		public string Name { get; set; }
	}
}
