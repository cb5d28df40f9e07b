/*
 * A file a user attached to a session, held as a string in File64, with a UniqueIdentifier limited
 * to 36 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.Models
{
    public class SessionFile : BaseModel
    {
        public virtual Session Session { get; set; }
        public Int32 SessionId { get; set; }

        public virtual User User { get; set; }
        public Int32 UserId { get; set; }

        [StringLength(36)]
        public String UniqueIdentifier { get; set; }
        public String File64 { get; set; }
    }
}
