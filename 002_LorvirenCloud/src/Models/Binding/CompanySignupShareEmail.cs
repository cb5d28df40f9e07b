/*
 * Holds an email address, a Cc address and a subdomain; no field is marked required, so any may
 * arrive null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class CompanySignupShareEmail
    {
        public String Email { get; set; }
        public String Cc { get; set; }
        public String Subdomain { get; set; }
    }
}
