/*
 * Parses a string to an int, returning null instead of throwing on failure.
 */
namespace Lorviren.Cloud.Utils
{
    public static class NumberUtils
    {
        public static int? StringToInt(string str)
        {
            int i;
            if (int.TryParse(str, out i))
            {
                return i;
            }
            return null;
        }
    }
}
