/*
 * Static helpers convert primitive values to and from byte arrays, compare, slice, merge and
 * hex-encode byte arrays, and shift signed integers without sign extension. The plain conversions
 * delegate to BitConverter, so they use the host byte order. Each ...Network encoder builds the
 * host-order bytes and reverses them on little-endian hosts, which makes the result big-endian.
 * Each ...Network decoder copies the field into a fresh buffer, reverses that copy into host order
 * and passes it to the matching host-order reader, leaving the caller's array untouched. The From
 * variants narrow or widen between sizes by picking or zero-padding bytes according to host byte
 * order.
 */
using System;
using System.Text;

namespace Common
{
    /// <summary>
    /// Microsoft Look-a-like BitConverter
    /// </summary>
    public class BitAssistant
    {
        public static bool IsLittleEndian()
        {
            return BitConverter.IsLittleEndian;
        }

        /// <summary>
        /// Returns true when both arrays are null, or when they have the same length and identical
        /// bytes. It stops at the first differing byte. Two empty arrays are equal.
        /// </summary>
        public static bool SequencesAreEqual(byte[] array1, byte[] array2)
        {
            if (array1 == null && array2 == null) { return true; }
            if (array1 == null || array2 == null) { return false; }

            // checked for immediate false
            if (array1.Length != array2.Length) { return false; }

            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Compares length bytes starting at offset1 in array1 with those starting at offset2 in
        /// array2. A range that runs past either end returns false rather than throwing: array1 of
        /// length 4 with offset1 3 and length 2 needs 5 bytes, so the result is false. A length of
        /// 0 returns true when both arrays are present.
        /// </summary>
        public static bool SequencesAreEqual(byte[] array1, int offset1, byte[] array2, int offset2, int length)
        {
            if (array1 == null && array2 == null) { return true; }
            if (array1 == null || array2 == null) { return false; }

            // check for immediate false
            if (array1.Length < offset1 + length) { return false; }
            if (array2.Length < offset2 + length) { return false; }

            for (int i = 0; i < length; i++)
            {
                if (array1[offset1 + i] != array2[offset2 + i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Gives the same result as SequencesAreEqual. Once the lengths match, though, the loop
        /// visits every byte and only records a mismatch instead of returning early, so the number
        /// of bytes examined does not depend on where the first difference lies.
        /// </summary>
        public static bool SequencesAreEqualConstantTime(byte[] array1, byte[] array2)
        {
            if (array1 == null && array2 == null) { return true; }
            if (array1 == null || array2 == null) { return false; }

            // check for immediate false
            if (array1.Length != array2.Length) { return false; }

            bool equal = true;
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i]) { equal = false; }
            }

            return equal;
        }

        public static bool SequencesAreEqualConstantTime(byte[] array1, int offset1, byte[] array2, int offset2, int length)
        {
            if (array1 == null && array2 == null) { return true; }
            if (array1 == null || array2 == null) { return false; }

            // check for immediate false
            if (array1.Length < offset1 + length) { return false; }
            if (array2.Length < offset2 + length) { return false; }

            bool equal = true;
            for (int i = 0; i < length; i++)
            {
                if (array1[offset1 + i] != array2[offset2 + i]) { equal = false; }
            }

            return equal;
        }

        /// <summary>
        /// Copies from offset to the end; an offset equal to the length gives an empty array.
        /// </summary>
        public static byte[] SubArray(byte[] array, int offset)
        {
            return SubArray(array, offset, array.Length - offset);
        }

        /// <summary>
        /// Returns a new array, so later changes to either array do not affect the other. A range
        /// past the end of array makes Buffer.BlockCopy throw.
        /// </summary>
        public static byte[] SubArray(byte[] array, int offset, int count)
        {
            byte[] buffer = new byte[count];
            Copy(array, offset, buffer, 0, count);

            return buffer;
        }

        public static void Reverse(byte[] array)
        {
            System.Array.Reverse(array);
        }

        public static void Copy(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
        {
            Buffer.BlockCopy(source, sourceIndex, destination, destinationIndex, length);        
        }

        /// <summary>
        /// Concatenates the arrays in argument order in two passes: the first sums the lengths to
        /// size the result exactly, the second copies each array at a running offset. For example,
        /// {1,2} and {3} give {1,2,3}. Every element must be non-null, and calling it with no
        /// arguments gives an empty array.
        /// </summary>
        public static byte[] Merge(params byte[][] arrays)
        {
            int length = 0;
            foreach(byte[] buffer in arrays)
            {
                length += buffer.Length;
            }
            
            byte[] result = new byte[length];
            int offset = 0;
            foreach(byte[] buffer in arrays)
            {
                Copy(buffer, 0, result, offset, buffer.Length);
                offset += buffer.Length;
            }

            return result;
        }

        public static string GetHexString(byte[] array)
        {
            return GetHexString(array, 0, array.Length);
        }

        /// <summary>
        /// Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} becomes "0aff" and the
        /// result is always 2*length characters. The range is not checked first; an index past the
        /// end throws.
        /// </summary>
        public static string GetHexString(byte[] array, int offset, int length)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = offset; i < offset + length; i++)
            {
                builder.Append(array[i].ToString("x2"));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reverses GetHexString: each pair of characters is parsed as one base-16 byte, so "0aff"
        /// gives {0x0A, 0xFF}. An odd-length string returns an empty array, while a pair that is
        /// not hex makes Convert.ToByte throw.
        /// </summary>
        public static byte[] GetHexBytes(string s)
        {
            if (s.Length % 2 != 0) { return new byte[0]; }

            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }

            return buffer;
        }

        /// <summary>
        /// The value is reinterpreted as ushort so that zeros, not copies of the sign bit, fill
        /// from the top. The ushort is widened to int before the shift: -8 becomes 65528, and
        /// shifting by 1 gives 32764.
        /// </summary>
        public static short UnsignedRightShiftShort(short value, int amount)
        {
            return (short)((ushort)value >> amount);
        }

        /// <summary>
        /// (uint)-8 is 0xFFFFFFF8, and shifting by 1 gives 0x7FFFFFFC, which is 2147483644, where
        /// -8 &gt;&gt; 1 would give -4.
        /// </summary>
        public static int UnsignedRightShiftInteger(int value, int amount)
        {
            return (int)((uint)value >> amount);
        }

        public static long UnsignedRightShiftLong(long value, int amount)
        {
            return (long)((ulong)value >> amount);
        }

        public static byte[] GetBooleanBytes(bool value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetDoubleBytes(double value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetFloatBytes(float value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetIntegerBytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Keeps the low-order 32 bits, still in host order. On little-endian hosts these are the
        /// first four of the eight bytes; on big-endian hosts they are the last four. For example,
        /// 0x100000005 yields the bytes of 5.
        /// </summary>
        public static byte[] GetIntegerBytesFromLong(long value)
        {
            byte[] buffer = GetLongBytes(value);
            if(IsLittleEndian())
            {
                return SubArray(buffer, 0, 4);
            } else
            {
                return SubArray(buffer, 4, 4);
            }
        }

        public static byte[] GetLongBytes(long value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetShortBytes(short value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Keeps the low-order 16 bits in host order by the same first-or-last selection; 70000
        /// (0x11170) gives the bytes of 0x1170, which is 4464.
        /// </summary>
        public static byte[] GetShortBytesFromInteger(int value)
        {
            byte[] buffer = GetIntegerBytes(value);
            if (IsLittleEndian())
            {
                return SubArray(buffer, 0, 2);
            }
            else
            {
                return SubArray(buffer, 2, 2);
            }
        }
        public static bool ToBoolean(byte[] value, int startIndex)
        {
            return BitConverter.ToBoolean(value, startIndex);
        }

        public static double ToDouble(byte[] value, int startIndex)
        {
            return BitConverter.ToDouble(value, startIndex);
        }

        public static float ToFloat(byte[] value, int startIndex)
        {
            return BitConverter.ToSingle(value, startIndex);
        }

        public static int ToInteger(byte[] value, int startIndex)
        {
            return BitConverter.ToInt32(value, startIndex);
        }

        /// <summary>
        /// Reads two host-order bytes and zero-fills the high-order positions, so the result is
        /// always in 0 to 65535. On a little-endian host, {0xFF, 0xFF} gives 65535 rather than the
        /// -1 that ToShort returns.
        /// </summary>
        public static int ToIntegerFromShort(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[4];
            if (IsLittleEndian())
            {
                buffer[0] = value[startIndex];
                buffer[1] = value[startIndex + 1];
                buffer[2] = 0;
                buffer[3] = 0;
            }
            else
            {
                buffer[0] = 0;
                buffer[1] = 0;
                buffer[2] = value[startIndex];
                buffer[3] = value[startIndex + 1];
            }

            return ToInteger(buffer, 0);
        }

        public static long ToLong(byte[] value, int startIndex)
        {
            return BitConverter.ToInt64(value, startIndex);
        }

        /// <summary>
        /// Widens four host-order bytes into a long the same way, so on a little-endian host
        /// {0xFF,0xFF,0xFF,0xFF} gives 4294967295, not -1.
        /// </summary>
        public static long ToLongFromInteger(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[8];
            if (IsLittleEndian())
            {
                buffer[0] = value[startIndex];
                buffer[1] = value[startIndex + 1];
                buffer[2] = value[startIndex + 2];
                buffer[3] = value[startIndex + 3];
                buffer[4] = 0;
                buffer[5] = 0;
                buffer[6] = 0;
                buffer[7] = 0;
            }
            else
            {
                buffer[0] = 0;
                buffer[1] = 0;
                buffer[2] = 0;
                buffer[3] = 0;
                buffer[4] = value[startIndex];
                buffer[5] = value[startIndex + 1];
                buffer[6] = value[startIndex + 2];
                buffer[7] = value[startIndex + 3];
            }

            return ToLong(buffer, 0);
        }

        public static short ToShort(byte[] value, int startIndex)
        {
            return BitConverter.ToInt16(value, startIndex);
        }

        public static byte[] GetBooleanBytesNetwork(bool value)
        {
            byte[] buffer = GetBooleanBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        public static byte[] GetDoubleBytesNetwork(double value)
        {
            byte[] buffer = GetDoubleBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        public static byte[] GetFloatBytesNetwork(float value)
        {
            byte[] buffer = GetFloatBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// The result is most significant byte first on any host: 1 gives {0, 0, 0, 1}.
        /// </summary>
        public static byte[] GetIntegerBytesNetwork(int value)
        {
            byte[] buffer = GetIntegerBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// Narrows to the low 32 bits before ordering them big-endian, so 0x100000005 gives {0, 0,
        /// 0, 5}.
        /// </summary>
        public static byte[] GetIntegerBytesFromLongNetwork(long value)
        {
            byte[] buffer = GetIntegerBytesFromLong(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        public static byte[] GetLongBytesNetwork(long value)
        {
            byte[] buffer = GetLongBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        public static byte[] GetShortBytesNetwork(short value)
        {
            byte[] buffer = GetShortBytes(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        public static byte[] GetShortBytesFromIntegerNetwork(int value)
        {
            byte[] buffer = GetShortBytesFromInteger(value);
            if (IsLittleEndian())
            {
                Reverse(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// BitConverter.ToBoolean treats any nonzero byte as true.
        /// </summary>
        public static bool ToBooleanNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[1];
            for(int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToBoolean(buffer, 0);
        }

        /// <summary>
        /// The copy loop reads exactly the field size starting at startIndex; fewer remaining bytes
        /// throw IndexOutOfRangeException.
        /// </summary>
        public static double ToDoubleNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[8];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToDouble(buffer, 0);
        }

        public static float ToFloatNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToFloat(buffer, 0);
        }

        public static int ToIntegerNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToInteger(buffer, 0);
        }

        /// <summary>
        /// Reads a big-endian 16-bit field and zero-extends it. {0xFF, 0xFE} gives 65534, while
        /// ToShortNetwork on the same bytes gives -2. The copy is put back into host order first,
        /// because ToIntegerFromShort expects host order.
        /// </summary>
        public static int ToIntegerFromShortNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToIntegerFromShort(buffer, 0);
        }

        public static long ToLongNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[8];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToLong(buffer, 0);
        }

        /// <summary>
        /// Big-endian 32 bits widened without sign: {0x80,0,0,0} gives 2147483648, while
        /// ToIntegerNetwork gives -2147483648.
        /// </summary>
        public static long ToLongFromIntegerNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToLongFromInteger(buffer, 0);
        }

        public static short ToShortNetwork(byte[] value, int startIndex)
        {
            byte[] buffer = new byte[2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = value[startIndex + i];
            }

            if (IsLittleEndian())
            {
                Reverse(buffer);
            }

            return ToShort(buffer, 0);
        }
    }
}
