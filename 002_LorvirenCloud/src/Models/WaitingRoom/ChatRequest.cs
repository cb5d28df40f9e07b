/*
 * A request to join a waiting-room chat, holding the requester's names, contact details, question
 * and flags, and links to its chat, user and company. DisplayName, Channel and Extra are computed
 * on read from stored fields; Extra parses ExtraJson again on every access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Attributes;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models.WaitingRoom
{
    public class ChatRequest : BaseModel
    {
        public String Workflow { get; set; }
        public String Name { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }

        public virtual String DisplayName
        {
            get
            {
                // Name wins unless it is null, empty or whitespace; then first and last name are
                // joined with a space, e.g. "First" and null give "First " and two nulls give a
                // single space.
                if (String.IsNullOrWhiteSpace(this.Name))
                {
                    return String.Format("{0} {1}", this.FirstName, this.LastName);
                }
                else
                {
                    return this.Name;
                }
            }
        }

        public String Email { get; set; }
        public Boolean IsSMS { get; set; }
        public String Identifier { get; set; }
        public String IdentifierType { get; set; }
        public String Question { get; set; }
        public String IpAddress { get; set; }
        public Boolean IsVideoSupported { get; set; }
        public Boolean IsHandled { get; set; }
        public String TargetPhoneNumber { get; set; }

        public Guid ChatId { get; set; }
        public virtual Chat Chat { get; set; }

        /// <summary>
        /// Uses ChatId rather than Chat, so it works even when Chat is not loaded.
        /// </summary>
        public String Channel
        {
            get 
            {
                return String.Format("/waitingroom/chat/{0}", this.ChatId);
            }
        }

        public Int32? UserId { get; set; }
        public virtual User User { get; set; }
        public String AcceptTerms { get; set; }

        public virtual Dictionary<String, Object> Extra
        {
            get
            {
                // Returns null for a null, empty or whitespace ExtraJson; otherwise each read
                // builds a new dictionary, so changes to it do not reach ExtraJson, and malformed
                // JSON throws.
                return String.IsNullOrWhiteSpace(this.ExtraJson)
                    ? null
                    : (Dictionary<String, Object>)JsonConvert.DeserializeObject(this.ExtraJson,
                                                                                typeof (Dictionary<String, Object>));
            }
        }

        public String ExtraJson { get; set; }

        [DateTimeKind(DateTimeKind.Utc)]
        public DateTime? ExpireAt { get; set; }

        public Int32? CompanyId { get; set; }
        public virtual Company Company { get; set; }
    }
}
