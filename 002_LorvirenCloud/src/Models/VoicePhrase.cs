/*
 * One phrase for a voice command, with an integer sensitivity.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class VoicePhrase : BaseModel
    {
        public String Phrase { get; set; }
        public Int32 Sensitivity { get; set; }
    }
}
