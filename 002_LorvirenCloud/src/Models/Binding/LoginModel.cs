/*
 * Login request: Username and Password are required, while the three EMR fields are optional and
 * may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class LoginModel
    {
        [Required]
        [Display(Name = "Username")]
        public String Username { get; set; }

        [Required]
        public String Password { get; set; }

        public String EMRUsername { get; set; }
        public String EMRPassword { get; set; }
        public String EMRDomain { get; set; }
    }
}
