/*
 * Stores tokens for one support server, with a required ServerId and an optional UserId. It holds
 * an access token with a UTC-marked expiry, a refresh token and an auth key.
 */
using System;

using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.Models
{
	public class Credentials : BaseModel
	{
		public Credentials() {}

		public int ServerId { get; set; }
		public virtual SupportServer Server { get; set; }

		public int? UserId { get; set; }
		public virtual User User { get; set; }

		public string AccessToken { get; set; }

		[DateTimeKind(DateTimeKind.Utc)]
		public DateTime? AccessExpiry { get; set; }

		public string RefreshToken { get; set; }

		public string AuthKey { get; set; }
	}
}
