/*
 * Reset request by mobile number, which is required, with an optional IP address.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class ResetMobileModel
    {
        [Required]
        [Display(Name = "Mobile")]
        public String Mobile { get; set; }

        public String IP { get; set; }
    }
}
