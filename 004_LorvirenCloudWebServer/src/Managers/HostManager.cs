/*
 * Looks up one non-deleted host, by id when the id is positive.
 */
using Lorviren.Cloud.Web.Server.Database;
using System.Linq;
using System.Web;
using Lorviren.Cloud.Models;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class HostManager
    {
        public static Host HostById(int id)
        {
            using (var db = new LorvirenDb())
            {
                // A zero or negative id returns whichever non-deleted host the database yields
                // first, since no order is given.
                if (id > 0)
                {
                    return db.Hosts.Where(h => h.Id == id && !h.IsDeleted).FirstOrDefault();
                }
                else
                {
                    return db.Hosts.Where(h => !h.IsDeleted).FirstOrDefault();
                }
            }
        }
    }
}
