using System.IO;
using System.Reflection;

namespace Common
{
    public class Embedded
    {
        /// <summary>
        /// Returns null for an unknown resource name instead of throwing. Text is read as UTF-8
        /// unless a byte-order mark says otherwise.
        /// </summary>
        public static string GetString(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    // If the name is incorrect (that is, an empty folder or filename), then this will be null
                    return null;   
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
