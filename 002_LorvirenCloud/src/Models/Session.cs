/*
 * A session owned by a user, with invitations, participants and an optional company. It counts as
 * active when it has no StartTime or its StartTime is no more than five minutes after the current
 * UTC time, so scheduled sessions open a little early and unscheduled ones are always active.
 */
using System;
using System.Collections.Generic;
using Lorviren.Cloud.Attributes;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models
{
    public class Session : BaseModel
    {
        /// <summary>
        /// In UTC, as StartTime is stored.
        /// </summary>
        public static DateTime ScheduledSessionActivitionTime()
        {
            return DateTime.UtcNow.AddMinutes(5);
        }

        public Int32 UserId { get; set; }
        public virtual User User { get; set; }
        public String Name { get; set; }
        public String SessionCode { get; set; }
        public Boolean EnableRecurringSchedule { get; set; }
        public String RecurringSchedule { get; set; }
        public Boolean Pinned { get; set; }
        public Boolean Public { get; set; }

        public Boolean IsActive
        {
            get
            {
                // E.g. at 10:00 UTC a StartTime of 10:04 is active and 10:06 is not; any past
                // StartTime stays active.
                return !StartTime.HasValue || StartTime.Value <= ScheduledSessionActivitionTime();
            }
        }
        public virtual ICollection<Invitation> Invitations { get; set; }
        public virtual ICollection<Participant> Participants { get; set; }

        [DateTimeKind(DateTimeKind.Utc)]
        public DateTime? StartTime { get; set; }

        public Int32? CompanyId { get; set; }
        public virtual Company Company { get; set; }
    }
}
