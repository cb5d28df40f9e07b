/*
 * A text message in a waiting-room chat; UserId is nullable, so a message may have no linked user.
 */
using System;

namespace Lorviren.Cloud.Models.WaitingRoom
{
    public class ChatMessage : BaseModel
    {
        public Guid ChatId { get; set; }
        public virtual Chat Chat { get; set; }
        public Int32? UserId { get; set; }
        public virtual User User { get; set; }
        public String Text { get; set; }
    }
}
