namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A message in an internal chat: text, or a sent file when InternalChatFileId is set.
	/// </summary>
	public class InternalChatMessage : BaseModel
	{
		public int InternalChatId { get; set; }
		public virtual InternalChat InternalChat { get; set; }

		public int UserId { get; set; }
		public virtual User User { get; set; }

		public string Text { get; set; }

		public int? InternalChatFileId { get; set; }
		public virtual InternalChatFile InternalChatFile { get; set; }
	}
}
