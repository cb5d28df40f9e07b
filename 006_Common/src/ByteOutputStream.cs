/*
 * Collects written bytes in order in a ByteCollection. ToArray and WriteTo hand out copies, and
 * Reset replaces the collection with an empty one.
 */
namespace Common
{
    public class ByteOutputStream
    {
        private ByteCollection Bytes = new ByteCollection();

        public void Reset()
        {
            Bytes = new ByteCollection();
        }

        public int Size
        {
            get { return Bytes.Count; }
        }

        public byte[] ToArray()
        {
            return Bytes.ToArray();
        }

        public void Write(byte[] buffer)
        {
            Bytes.AddRange(buffer);
        }

        /// <summary>
        /// The slice is copied through SubArray and then appended.
        /// </summary>
        public void Write(byte[] buffer, int offset, int length)
        {
            Bytes.AddRange(BitAssistant.SubArray(buffer, offset, length));
        }

        public void Write(byte value)
        {
            Bytes.Add(value);
        }

        /// <summary>
        /// Appends a snapshot of this stream's bytes to the other stream; this stream keeps its
        /// contents.
        /// </summary>
        public void WriteTo(ByteOutputStream stream)
        {
            stream.Write(Bytes.ToArray());
        }
    }
}
