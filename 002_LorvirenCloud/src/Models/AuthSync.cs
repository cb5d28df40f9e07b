using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A sync request; CredentialsId is null when no existing credentials are involved.
	/// </summary>
	public class AuthSync : BaseModel
	{
		/// <summary>
		/// This sync request is related to an existing credentials?
		/// </summary>
		public int? CredentialsId { get; set; }
		public virtual Credentials Credentials { get; set; }

		public string State { get; set; }

		/// <summary>
		/// Data to be encrypted on the request.
		/// </summary>
		public string Data { get; set; }
	}
}
