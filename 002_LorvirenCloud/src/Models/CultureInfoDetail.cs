using System.Globalization;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    ///     Wrapper class that contains culture info, name, and display name.
    /// </summary>
    public class CultureInfoDetail
    {
        /// <summary>
        /// Culture name and display name kept beside the CultureInfo.
        /// </summary>
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public CultureInfo CultureInfo { get; set; }
    }
}
