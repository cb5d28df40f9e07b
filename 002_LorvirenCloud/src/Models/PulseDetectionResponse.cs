using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Pulse reading passed as event data: image dimensions, face and forehead values as float
    /// lists, and a BPM value.
    /// </summary>
    public class PulseDetectionResponse : EventArgs
    {
        public List<float> Img_Dim { get; set; }
        public List<float> Face { get; set; }
        public List<float> Forehead { get; set; }
        public float Bpm { get; set; }
    }
}
