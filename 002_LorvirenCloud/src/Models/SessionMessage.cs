/*
 * A text message posted in a session, linked to the session and user by ID.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class SessionMessage : BaseModel
    {
        public String Text { get; set; }

        public Int32 SessionId { get; set; }
        public Int32 UserId { get; set; }
        public virtual User User { get; set; }
    }
}
