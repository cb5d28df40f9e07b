/*
 * Registration request; Username, Subdomain, Password and ConfirmPassword are required, while
 * display name, phone and claim code are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class RegisterModel
    {
        /// <summary>
        /// SendClaimAccountEmail starts true, so a request that omits it still has it set.
        /// </summary>
        public RegisterModel()
        {
            this.SendClaimAccountEmail = true;
        }

        [Display(Name = "Username")]
        [Required]
        public String Username { get; set; }

        [Display(Name = "Display Name")]
        public String DisplayName { get; set; }

        [Required]
        public String Subdomain { get; set; }

        [Required]
        public String Password { get; set; }
        
        [Required]
        public String ConfirmPassword { get; set; }
        
        public String Phone { get; set; }
        public String ClaimCode { get; set; }
        public Boolean SendClaimAccountEmail { get; set; }
    }
}
