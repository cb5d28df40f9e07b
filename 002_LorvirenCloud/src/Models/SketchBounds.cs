/*
 * Position and scale of a sketch: offset, scale, size and screen size. New instances start at all
 * zeros, the copy constructor duplicates every field, and ValueEqual compares all eight.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class SketchBounds
    {
        public SketchBounds()
        {
            OffsetX = 0;
            OffsetY = 0;
            ScaleX = 0.0f;
            ScaleY = 0.0f;
            Width = 0;
            Height = 0;
            ScreenWidth = 0;
            ScreenHeight = 0;
        }

        /// <summary>
        /// A null orig throws; since every field is a value type, the copy shares nothing with its
        /// source.
        /// </summary>
        public SketchBounds(SketchBounds orig)
        {
            OffsetX = orig.OffsetX;
            OffsetY = orig.OffsetY;
            ScaleX = orig.ScaleX;
            ScaleY = orig.ScaleY;
            Width = orig.Width;
            Height = orig.Height;
            ScreenWidth = orig.ScreenWidth;
            ScreenHeight = orig.ScreenHeight;
        }

        /// <summary>
        /// Compares field by field rather than by reference, so a copy made by the copy constructor
        /// is equal to its source; scales use exact float equality, a NaN scale is never equal, and
        /// a null rhs throws.
        /// </summary>
        public  Boolean ValueEqual(SketchBounds rhs)
        {
            if (OffsetX != rhs.OffsetX
             || OffsetY != rhs.OffsetY
             || ScaleX != rhs.ScaleX
             || ScaleY != rhs.ScaleY
             || Width != rhs.Width
             || Height != rhs.Height
             || ScreenWidth != rhs.ScreenWidth
             || ScreenHeight != rhs.ScreenHeight)
            {
                return false;
            }
            return true;
        }

        public Int32 OffsetX { get; set; }
        public Int32 OffsetY { get; set; }
        public Single ScaleX { get; set; }
        public Single ScaleY { get; set; }
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }
        public Int32 ScreenWidth { get; set; }
        public Int32 ScreenHeight { get; set; }
    }
}
