/*
 * Search parameters holding a single optional email address.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class SugarSearchParamModel
    {
        public String Email { get; set; }
    }
}
