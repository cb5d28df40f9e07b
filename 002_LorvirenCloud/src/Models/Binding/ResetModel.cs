/*
 * Reset request by username, which is required, with an optional IP address.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class ResetModel
    {
        [Required]
        [Display(Name = "Username")]
        public String Username { get; set; }

        public String IP { get; set; }
    }
}
