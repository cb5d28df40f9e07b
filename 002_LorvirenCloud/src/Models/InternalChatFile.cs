/*
 * Records a file shared in an internal chat: the chat, the uploading user, the filename and size,
 * and a unique identifier.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Enums;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models
{
    public class InternalChatFile : BaseModel
    {
		public const string INTERNAL_CHAT_FILES_FOLDER = "InternalChatFiles";

		/// <summary>
		/// Domain, Scheme and RootFolder are static, so one setting applies to every
		/// InternalChatFile in the process rather than to each record.
		/// </summary>
		public static string Domain { get; set; }
		public static string Scheme { get; set; }
		public static string RootFolder { get; set; }

		public int InternalChatId { get; set; }

		public virtual InternalChat InternalChat { get; set; }

		public int UserId { get; set; }

		public virtual User User { get; set; }

		public string Filename { get; set; }

		public long SizeInBytes { get; set; }

		/// <summary>
		/// The identifier is limited to 48 characters by validation and schema annotations.
		/// </summary>
		[StringLength(48)]
		public string UniqueIdentifier { get; set; }
    }
}
