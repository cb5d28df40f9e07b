using System;
using System.IO;

namespace Lorviren.Cloud.Web.Helpers
{
    public class FileHelpers
    {
        /// <summary>
        /// Reads the specified file bytes without locking the file.  This method should be used with caution since it is theortically 
        /// possible for the file to not be copied entirely when this method is called.  This would be the case if the file is being modified
        /// by another process with write priveliges.  There is no protection for this in this method.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static byte[] ReadAllBytesShared(string file)
        {
            byte[] fileBytes = null;
            // FileShare.ReadWrite lets other processes keep the file open for writing while it is
            // read.
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // FileStream.Length only supports 32 bit integer, so check that the file size isn't greater than that value
                if (stream.Length > Int32.MaxValue)
                {
                    throw new Exception($"This method does not support loading files more than {Int32.MaxValue} bytes");
                }
                int fileLength = Convert.ToInt32(stream.Length);

                fileBytes = new byte[fileLength];

                // one Read may return fewer bytes than asked for
                int offset = 0, count;
                // Stops early when Read returns 0, so if the file shrinks mid-read the rest of the
                // array stays zero.
                while (offset < fileLength && (count = stream.Read(fileBytes, offset, fileLength - offset)) > 0)
                {
                    offset += count;
                }
            }
            return fileBytes;
        }
    }
}
