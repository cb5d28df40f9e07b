using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    /// <summary>
    /// Password change confirmed by a code sent to a phone, with the mobile number it was sent to.
    /// </summary>
    public class ChangePasswordMobileModel
    {
        [Required]
        public String Mobile { get; set; }

        [Required]
        public String Password { get; set; }

        [Required]
        public String ConfirmPassword { get; set; }

        [Required]
        public String Code { get; set; }
    }
}
