/*
 * Reads users through a fresh database context on each call to build a contact list, fetch one
 * contact, or mark every user offline. GetBuddies merges the target's non-deleted coworkers with
 * personal contacts from UserManager and returns one user per username. The queries eagerly load
 * department and device locations because the context is disposed before callers read the results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Models;
using System.Data.Entity;
using Lorviren.Cloud.Web.Extensions;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class BuddyManager
    {
        public static List<User> GetBuddies(int targetUserId)
        {
            using (LorvirenDb Db = new LorvirenDb())
            {
                User u_user = Db.Users.Find(targetUserId);

                var allEmployees = Db.Users.Include(u => u.Department).Include(u => u.Devices.Select(d => d.Location)).Where(u => !u.IsDeleted && u.Id != targetUserId && u.CompanyId == u_user.CompanyId).ToList();

                var personals = UserManager.GetUsersThatArePersonalContacts(targetUserId);

                var all_concat = allEmployees.Concat(personals);
                var with_unique_username = all_concat.DistinctBy(u=>u.Username);

                // The final filter also drops the target if the personal-contact list contains
                // them, because only the coworker query excluded the target's id.
                return with_unique_username.Where(u => u.Id != targetUserId).ToList();
            }
        }

        public static User GetBuddy(int userId)
        {
            using (LorvirenDb Db = new LorvirenDb())
            {
                return Db.Users.Include(u => u.Department).Include(u => u.Devices.Select(d => d.Location)).Where(u => u.Id == userId && !u.IsDeleted).FirstOrDefault();
            }
        }


        public static void SetEveryoneOffline()
        {
            using (LorvirenDb Db = new LorvirenDb())
            {
                // Only users who are not already offline are loaded; their tracked changes are
                // written in a single SaveChanges.
                IQueryable<User> all_users_except_offline_ones = Db.Users.Where(u => u.Presence != Presence.Offline);

                foreach(User presence_to_set in all_users_except_offline_ones)
                {
                    presence_to_set.Presence = Presence.Offline;
                }

                Db.SaveChanges();
            }
        }
    }
}
