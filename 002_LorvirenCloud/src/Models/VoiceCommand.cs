/*
 * A voice command key with its phrases; Phrases starts as an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
    public class VoiceCommand : BaseModel
    {
        public String Key { get; set; }
        public virtual List<VoicePhrase> Phrases { get; set; } = new List<VoicePhrase>();
    }
}
