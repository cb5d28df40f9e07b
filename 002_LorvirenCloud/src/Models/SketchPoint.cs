/*
 * A sketch point with integer X, Y, Time, W and H values and a string Type.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class SketchPoint
    {
        public Int32 X { get; set; }
        public Int32 Y { get; set; }
        public Int32 Time { get; set; }
        public Int32 W { get; set; }
        public Int32 H { get; set; }
        public String Type { get; set; }
    }
}
