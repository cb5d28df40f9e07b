/*
 * A waiting-room chat keyed by a Guid, with audit fields, deleted and ended flags and an optional
 * client ID.
 */
using System;
using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.Models.WaitingRoom
{
    public class Chat
    {
        public Guid Id { get; set; }
        [ReadOnly(true)]
        public String CreatedBy { get; set; }
        [ReadOnly(true)]
        [DateTimeKind(DateTimeKind.Utc)]
        public DateTime? CreatedOn { get; set; }
        [ReadOnly(true)]
        public String ModifiedBy { get; set; }
        [ReadOnly(true)]
        [DateTimeKind(DateTimeKind.Utc)]
        public DateTime? ModifiedOn { get; set; }

        public bool IsDeleted { get; set; }
        public bool IsEnded { get; set; }

        public Guid? UserClientId { get; set; }

        /// <summary>
        /// Computed from Id on each read, so it follows any change to Id; ChatRequest.Channel
        /// builds the same string from its ChatId, so a request and its chat name one channel.
        /// </summary>
        public String Channel
        {
            get
            {
                return String.Format("/waitingroom/chat/{0}", this.Id);
            }
        }
    }
}
