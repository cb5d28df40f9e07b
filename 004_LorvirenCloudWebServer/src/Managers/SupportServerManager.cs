/*
 * Looks up a single support server, either by host URL together with owning company or by id, and
 * returns null when nothing matches. Each call opens and disposes its own database context, and
 * FirstOrDefault materializes the result before that disposal.
 */
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class SupportServerManager
    {
        public static SupportServer GetServer(string domain, int companyId)
        {
            using(var db = new LorvirenDb())
            {
                return db.SupportServers
                                    .Where(ss => ((ss.HostUrl == domain) && (ss.CompanyId == companyId)))
                                    .FirstOrDefault();
            }
        }

        public static SupportServer GetServer(int serverId)
        {
            using(var db = new LorvirenDb())
            {
                return db.SupportServers
                                    .Where(ss => (ss.Id == serverId))
                                    .FirstOrDefault();
            }
        }
    }
}
