/*
 * Request to change a password by username; Username, Password and ConfirmPassword are required,
 * while Code may be left out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class ChangePasswordModel
    {
        [Required]
        public String Username { get; set; }

        [Required]
        public String Password { get; set; }

        [Required]
        public String ConfirmPassword { get; set; }

        public String Code { get; set; }
    }
}
