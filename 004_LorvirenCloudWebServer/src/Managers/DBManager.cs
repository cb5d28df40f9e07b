/*
 * Returns a new LorvirenDb on each call, and the caller disposes it.
 */
using System.Web;
using Lorviren.Cloud.Web.Server.Database;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class DBManager
    {
        public static LorvirenDb GetDB()
        {
            return new LorvirenDb();
        }
    }
}
