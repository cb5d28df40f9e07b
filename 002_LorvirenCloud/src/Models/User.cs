/*
 * An account belonging to a company, with role flags, devices, groups, affiliations, department
 * and password reset state. The Creation region holds sign-up input such as the plain password and
 * claim code; these and the hash and reset fields are left out of JSON output by ShouldSerialize
 * methods, and PasswordHash and MobileResetCode also carry JsonIgnore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Enums;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models
{
    public class User : BaseModel
    {
        /// <summary>
        /// SendClaimAccountEmail starts true and Affiliations as an empty list, so affiliations can
        /// be added to a new user without a null check.
        /// </summary>
        public User()
        {
            SendClaimAccountEmail = true;
            Affiliations = new List<Affiliation>();
        }

        public String Username { get; set; }
        
        public String Phone { get; set; }

        public String DisplayName { get; set; }

        public Boolean Temporary { get; set; }

        [JsonIgnore]
        public String PasswordHash { get; set; }

        [JsonIgnore]
        public String MobileResetCode { get; set; }

        public virtual List<Device> Devices { get; set; }

        public Boolean IsDoctor { get; set; }

        public virtual List<Group> Groups { get; set; }

        public Boolean IsAdmin { get; set; }

        public Boolean IsSuperAdmin { get; set; }

        public Boolean IsGlassesAdmin { get; set; }

        public Boolean ResetRequested { get; set; }

        [DateTimeKind(DateTimeKind.Utc)]
        public DateTime ResetRequestedOn { get; set; }

        public String ResetRequestedFromIP { get; set; }

        public Int32 CompanyId { get; set; }
        public virtual Company Company { get; set; }

        public virtual List<Affiliation> Affiliations { get; set; }

        public Presence Presence { get; set; }
        public Nullable<int> DepartmentId { get; set; }
        public virtual Department Department { get; set; }

        /// <summary>
        /// DefaultValue only describes the default to tools and serializers; it does not set the
        /// property, so a new User has TrackLocation false until it is assigned.
        /// </summary>
        [DefaultValue(true)]
        public Boolean TrackLocation { get; set; }

        #region Creation
        public String Password { get; set; }
        public String ConfirmPassword { get; set; }
        public String ClaimCode { get; set; }
        public Boolean SendClaimAccountEmail { get; set; }

        /// <summary>
        /// Newtonsoft.Json calls ShouldSerializeX by name to decide whether to write X; returning
        /// false always omits it from output, while incoming JSON can still set it.
        /// </summary>
        public Boolean ShouldSerializeClaimCode()
        {
            return false;
        }

        public Boolean ShouldSerializePassword()
        {
            return false;
        }

        public Boolean ShouldSerializeConfirmPassword()
        {
            return false;
        }

        public Boolean ShouldSerializeSendClaimAccountEmail()
        {
            return false;
        }

        public Boolean ShouldSerializePasswordHash()
        {
            return false;
        }

        public Boolean ShouldSerializeResetRequested()
        {
            return false;
        }

        public Boolean ShouldSerializeResetRequestedOn()
        {
            return false;
        }

        public Boolean ShouldSerializeResetRequestedFromIP()
        {
            return false;
        }
        #endregion // Creation

        public String Language { get; set; }

        public String PreferredTimezone { get; set; }
    }
}
