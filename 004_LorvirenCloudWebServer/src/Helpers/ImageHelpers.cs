using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Lorviren.Cloud.Web.Server.Helpers
{
    /// <summary>
    /// Image checks and fixes for uploaded files.
    /// </summary>
    public static class ImageHelpers
    {
        private const int ExifOrientation = 0x0112;

        /// <summary>
        /// Whether the file's content is an image GDI+ can read, whatever its extension.
        /// </summary>
        public static bool IsImage(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (Image.FromStream(stream, false, false))
                {
                    return true;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (OutOfMemoryException)
            {
                // GDI+ reports an unknown format this way.
                return false;
            }
        }

        /// <summary>
        /// Turns and mirrors the image as its EXIF orientation says, so that it shows upright with no
        /// orientation, and saves it in place in its own format. An image with no orientation, or already
        /// upright, is left untouched.
        /// </summary>
        public static void RotateToNoneUsingExif(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            RotateFlipType rotateFlip;
            switch (ReadJpegExifOrientation(bytes))
            {
                case 2: rotateFlip = RotateFlipType.RotateNoneFlipX; break;
                case 3: rotateFlip = RotateFlipType.Rotate180FlipNone; break;
                case 4: rotateFlip = RotateFlipType.Rotate180FlipX; break;
                case 5: rotateFlip = RotateFlipType.Rotate90FlipX; break;
                case 6: rotateFlip = RotateFlipType.Rotate90FlipNone; break;
                case 7: rotateFlip = RotateFlipType.Rotate270FlipX; break;
                case 8: rotateFlip = RotateFlipType.Rotate270FlipNone; break;
                default: return;
            }

            using (Image image = Image.FromStream(new MemoryStream(bytes)))
            {
                var format = image.RawFormat;
                image.RotateFlip(rotateFlip);
                if (image.PropertyIdList.Contains(ExifOrientation))
                {
                    image.RemovePropertyItem(ExifOrientation);
                }
                image.Save(path, format);
            }
        }

        /// <summary>
        /// The orientation tag of a JPEG's EXIF block, read from the bytes (Mono's GDI+ does not expose
        /// a JPEG's EXIF tags); 0 when there is none.
        /// </summary>
        private static int ReadJpegExifOrientation(byte[] b)
        {
            if (b.Length < 2 || b[0] != 0xFF || b[1] != 0xD8)
            {
                return 0;
            }

            int p = 2;
            while (p + 4 <= b.Length && b[p] == 0xFF && b[p + 1] != 0xDA)
            {
                int length = (b[p + 2] << 8) | b[p + 3];
                int t = p + 10; // TIFF header, after the marker, the length and "Exif\0\0"
                if (b[p + 1] == 0xE1 && t + 8 <= b.Length && b[p + 4] == 'E' && b[p + 5] == 'x' && b[p + 6] == 'i' && b[p + 7] == 'f')
                {
                    bool little = b[t] == 'I';
                    Func<int, int> u16 = o => little ? b[o] | (b[o + 1] << 8) : (b[o] << 8) | b[o + 1];
                    Func<int, int> u32 = o => little ? u16(o) | (u16(o + 2) << 16) : (u16(o) << 16) | u16(o + 2);
                    int ifd = t + u32(t + 4);
                    for (int i = 0, n = u16(ifd); i < n && ifd + 14 + i * 12 <= b.Length; i++)
                    {
                        int entry = ifd + 2 + i * 12;
                        if (u16(entry) == ExifOrientation)
                        {
                            return u16(entry + 8);
                        }
                    }
                    return 0;
                }
                p += 2 + length;
            }
            return 0;
        }
    }
}
