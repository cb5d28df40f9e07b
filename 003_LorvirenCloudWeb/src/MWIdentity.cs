using Lorviren.Cloud.Models;
using System.Security.Principal;

namespace Lorviren.Cloud.Web
{
    /// <summary>
    /// The signed-in user as carried in the forms ticket (serialized as JSON) and on the
    /// request's principal. UserID 0 is the anonymous identity.
    /// </summary>
    public class MWIdentity : IIdentity
    {
        public int UserID { get; set; }

        public int CompanyID { get; set; }

        /// <summary>
        /// The company the request works in, which a company subdomain can set apart from CompanyID.
        /// </summary>
        public int ContextCompanyId { get; set; }

        public int HostId { get; set; }

        public Host Host { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool IsAuthenticated { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsSuperAdmin { get; set; }

        public string CultureName { get; set; }

        public CultureInfoDetail CultureInfoDetail { get; set; }

        public string AuthenticationType { get; set; }
    }
}
