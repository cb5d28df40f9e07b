using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Joins one user to one internal chat by their two ids, with navigation properties for each.
    /// </summary>
    public class InternalChatParticipant : BaseModel
    {
        public int InternalChatId { get; set; }

        public virtual InternalChat InternalChat { get; set; }

        public int UserId { get; set; }

        public virtual User User { get; set; }
    }
}
