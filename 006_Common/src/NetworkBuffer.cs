namespace Common
{
    /// <summary>
    /// Writes and reads values to and from byte streams in network (big-endian) order.
    /// </summary>
    public static class NetworkBuffer
    {
        public static void Write(byte[] data, ByteOutputStream stream)
        {
            stream.Write(data);
        }

        public static void Write24(int value, ByteOutputStream stream)
        {
            // Drops the first byte of the four-byte network-order form and keeps the remaining
            // three, so only the low 24 bits are written: 0x0A0B0C0D writes 0B 0C 0D.
            stream.Write(BitAssistant.SubArray(BitAssistant.GetIntegerBytesNetwork(value), 1, 3));
        }

        public static void Write16(int value, ByteOutputStream stream)
        {
            stream.Write(BitAssistant.GetShortBytesFromIntegerNetwork(value));
        }

        public static byte[] Read(int length, ByteInputStream stream)
        {
            var data = new byte[length];
            // A short read throws instead of returning a partly filled array.
            if (stream.Read(data, 0, length) != length)
                throw new System.IO.EndOfStreamException();
            return data;
        }

        public static int Read24(ByteInputStream stream)
        {
            var data = Read(3, stream);
            // Big-endian: bytes 01 02 03 give 0x010203 = 66051, and the result is never negative.
            return (data[0] << 16) | (data[1] << 8) | data[2];
        }

        public static int Read16(ByteInputStream stream)
        {
            var data = Read(2, stream);
            // Unsigned: bytes FF FE give 65534, never a negative short.
            return (data[0] << 8) | data[1];
        }
    }
}
