/*
 * Links a record ID to a chat by its Guid; both are marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class SugarNote
    {
        [Required]
        public String RecordId { get; set; }

        [Required]
        public Guid ChatId { get; set; }
    }
}
