/*
 * A support server belonging to a company, with its host URL, server type, name, and the auth
 * client ID and secret plus code, token, refresh and revoke URLs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Models
{
    public class SupportServer : BaseModel
    {
        public SupportServer()
        {
        }
        
        /// <summary>
        /// The two ForeignKey attributes name each other, so Entity Framework treats CompanyId and
        /// Company as one relationship.
        /// </summary>
        [ForeignKey("Company")]
        public int CompanyId { get; set; }
        
        [ForeignKey("CompanyId")]
        public virtual Company Company { get; set; }

        public string HostUrl { get; set; }

        public SupportServerType ServerType { get; set; }

        public string Name { get; set; }

        public string AuthClientId { get; set; }

        public string AuthClientSecret { get; set; }

        public string AuthCodeUrl { get; set; }

        public string AuthTokenUrl { get; set; }

        public string AuthRefreshUrl { get; set; }

        public string AuthRevokeUrl { get; set; }
    }
}
