namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Join metadata whose Creator flag is null when unset.
	/// </summary>
	public class InternalChatVideoJoinMeta
	{
		public bool? Creator { get; set; }
	}
}
