/*
 * A two-user chat, identified by two user ids, with its messages as a navigation collection.
 */
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
	public class InternalChat : BaseModel
	{
		public int User1 { get; set; }

		public int User2 { get; set; }

		public virtual ICollection<InternalChatMessage> InternalChatMessages { get; set; }
	}
}
