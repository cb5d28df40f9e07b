/*
 * Hooks that adjust Device entities around list, single-entity, create, update and delete
 * operations; the list, single-entity and delete hooks pass their input through unchanged. Create
 * fills defaults only for MedCollage devices, while update normalises the pinned session for every
 * device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class DeviceManager
    {
        public static object BeforeGetEntityList(IQueryable<Device> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
          return query;
        }

        public static object BeforeGetEntity(IQueryable<Device> query, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
          return query;
        }

        public static object BeforeCreateEntity(Device newDevice, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            if (newDevice.DeviceType == DeviceType.MedCollage)
            {
                // A missing or 0 company falls back to the id of
                // CompanyManager.GetDefaultCompany().
                if (newDevice.CompanyId == null || newDevice.CompanyId == 0)
                {
                    newDevice.CompanyId = CompanyManager.GetDefaultCompany().Id;
                }
                // An unset IsAvailableAdHoc defaults to true; an explicit false is kept.
                newDevice.IsAvailableAdHoc = newDevice.IsAvailableAdHoc == null ? true : (bool)newDevice.IsAvailableAdHoc;
                // The id is normalised before the next line reads it: PinnedSessionId -3 becomes
                // null, so PinnedSession is then cleared too, while 12 keeps both.
                newDevice.PinnedSessionId = (newDevice.PinnedSessionId ?? 0) <= 0 ? null : newDevice.PinnedSessionId;
                newDevice.PinnedSession = (newDevice.PinnedSessionId ?? 0) > 0 ? newDevice.PinnedSession : null;
                newDevice.InSession = false;
            }

            return newDevice;
        }

        public static object BeforeUpdateEntity(Device existingDevice, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Same order as on create: a null or non-positive id is nulled first, then the session
            // object is dropped when no id remains.
            existingDevice.PinnedSessionId = (existingDevice.PinnedSessionId ?? 0) <= 0 ? null : existingDevice.PinnedSessionId;
            existingDevice.PinnedSession = (existingDevice.PinnedSessionId ?? 0) > 0 ? existingDevice.PinnedSession : null;
            return existingDevice;
        }

        public static object BeforeDeleteEntity(Device existingDevice, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            return existingDevice;
        }
    }
}
