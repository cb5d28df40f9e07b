/*
 * Growable byte buffer over a List<byte>. Bytes are appended, inserted or removed in place, while
 * GetRange and ToArray return new arrays rather than the internal list.
 */
using System.Collections.Generic;

namespace Common
{
    public class ByteCollection
    {
        private List<byte> _List;

        public ByteCollection()
        {
            _List = new List<byte>();
        }
        
        /// <summary>
        /// The list copies the array's contents, so later changes to buffer do not show here.
        /// </summary>
        public ByteCollection(byte[] buffer)
        {
            _List = new List<byte>(buffer);
        }

        public int Count
        {
            get { return _List.Count; }
        }
      
        public void Add(byte b)
        {
            _List.Add(b);
        }

        public void AddRange(byte[] buffer)
        {
            _List.AddRange(buffer);
        }

        public void AddRange(ByteCollection collection)
        {
            _List.AddRange(collection.GetList());
        }

        public void RemoveRange(int index, int count)
        {
            _List.RemoveRange(index, count);
        }

        public void InsertRange(int index, byte[] buffer)
        {
            _List.InsertRange(index, buffer);
        }

        public void InsertRange(int index, ByteCollection collection)
        {
            _List.InsertRange(index, collection.GetList());
        }

        public byte[] GetRange(int index, int count)
        {
            return _List.GetRange(index, count).ToArray();
        }

        public byte Get(int index)
        {
            return _List[index];
        }

        /// <summary>
        /// Exposes the live list inside the assembly so that AddRange and InsertRange can take
        /// another collection's bytes directly. Changes made through it change this collection.
        /// </summary>
        internal List<byte> GetList()
        {
            return _List;
        }
        
        public byte[] ToArray()
        {
            return _List.ToArray();
        }
    }
}
