/*
 * Supplies the hooks run before remote camera entities are listed, fetched, created, updated or
 * deleted. Each hook takes the query or entity along with the database context, requesting user
 * and company. Every hook here returns its input unchanged, so these operations get no extra
 * filtering or changes from this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;

namespace Lorviren.Cloud.Web.Server.Managers {
    public class RemoteCameraManager {
        /// <summary>
        /// Returning the query as is leaves the list unfiltered by user or company.
        /// </summary>
        public static Object BeforeGetEntityList(IQueryable<RemoteCamera> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany) {
            return query;
        }
        public static Object BeforeGetEntity(IQueryable<RemoteCamera> query, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany) {
            return query;
        }
        public static Object BeforeCreateEntity(RemoteCamera newRemoteCamera, LorvirenDb db, User requestingUser, Company requestingCompany) {
            return newRemoteCamera;
        }
        public static Object BeforeUpdateEntity(RemoteCamera existingRemoteCamera, LorvirenDb db, User requestingUser, Company requestingCompany) {
            return existingRemoteCamera;
        }
        public static Object BeforeDeleteEntity(RemoteCamera existingRemoteCamera, LorvirenDb db, User requestingUser, Company requestingCompany) {
            return existingRemoteCamera;
        }
    }
}
