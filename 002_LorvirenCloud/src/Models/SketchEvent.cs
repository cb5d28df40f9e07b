/*
 * A sketch action paired with the point it applies to.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class SketchEvent
    {
        public String Action { get; set; }
        public SketchPoint Point { get; set; }
    }
}
