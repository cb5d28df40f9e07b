/*
 * Reads sequentially from a byte array through a cursor that starts at the given offset. Mark
 * saves the cursor and Reset returns to it; before any Mark, the saved position is the start
 * offset. The array is held by reference, so later changes to it are seen by reads.
 */
using System;

namespace Common
{
    public class ByteInputStream
    {
        private byte[] Bytes;
        private int Position;
        private int MarkedPosition;

        public ByteInputStream(byte[] bytes) : this(bytes, 0)
        {
        }

        public ByteInputStream(byte[] bytes, int offset)
        {
            Bytes = bytes;
            Position = offset;
            MarkedPosition = offset;
        }

        public int Available
        {
            get { return Bytes.Length - Position; }
        }

        public void Mark()
        {
            MarkedPosition = Position;
        }

        /// <summary>
        /// Returns the next byte as 0 to 255 and advances the cursor. Once no bytes remain it
        /// returns -1 and the cursor stays put.
        /// </summary>
        public int Read()
        {
            if (Available >= 1)
            {
                byte b = Bytes[Position++];
                if (b < 0)
                {
                    return 256 + b;
                }
                else
                {
                    return b;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Copies at most the remaining bytes and returns how many were copied; at the end it
        /// returns 0, not -1.
        /// </summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            if (length >= Available)
            {
                length = Available;
            }

            BitAssistant.Copy(Bytes, Position, buffer, offset, length);
            Position += length;

            return length;
        }

        public void Reset()
        {
            Position = MarkedPosition;
        }

        /// <summary>
        /// Advances by up to n bytes, stopping at the end, and returns the distance moved: with 3
        /// bytes left, Skip(10) returns 3.
        /// </summary>
        public int Skip(int n)
        {
            int end = Math.Min(Bytes.Length, Position + n);
            int result = end - Position;
            Position = end;
            return result;
        }
    }
}
