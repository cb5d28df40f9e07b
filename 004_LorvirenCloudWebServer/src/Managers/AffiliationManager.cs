/*
 * Hooks that shape Affiliation queries and payloads around list, single-entity, create, update and
 * delete operations. The list path narrows the query by soft-delete flags, then after
 * materialisation replaces each User, Company and Department navigation with a new object holding
 * only a few fields, so only those fields reach the consumer of the result. The single-entity path
 * trims User and Company the same way. The create and update hooks both turn a DepartmentId of 0
 * into null, and every hook returns its input, changed or not, as object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Extensions;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class AffiliationManager
    {
        public static object BeforeGetEntityList(IQueryable<Affiliation> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Load runs the query once with companies, departments and each user's company
            // included, bringing those related rows into the context before the filter below is
            // added.
            query.Include(a => a.Company).Include(a => a.Department).Include(a => a.User.Company).Load();
            // Drops affiliations that are soft-deleted or whose user is; the query stays deferred
            // until the caller enumerates it.
            query = query.Where(a => a.IsDeleted == false && a.User.IsDeleted == false);
            return query;
        }

        public static object AfterGetEntityList(List<Affiliation> result, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Expects User and Company to be loaded on every item; Department may be null and is
            // then set to Department.NONE.
            result.ForEach(affiliation =>
            {
                // The copy keeps only ids, names, username and IsDoctor; the Company object inside
                // it is passed through untrimmed.
                affiliation.User = new User()
                {
                    Id = affiliation.User.Id,
                    CompanyId = affiliation.User.CompanyId,
                    Company = affiliation.User.Company,
                    DisplayName = affiliation.User.DisplayName,
                    Username = affiliation.User.Username,
                    IsDoctor = affiliation.User.IsDoctor
                };
                affiliation.Company = new Company()
                {
                    Id = affiliation.Company.Id,
                    Name = affiliation.Company.Name,
                };
                if (affiliation.Department != null)
                {
                    affiliation.Department = new Department()
                    {
                        Id = affiliation.Department.Id,
                        Name = affiliation.Department.Name,
                    };
                }
                else
                {
                    affiliation.Department = Department.NONE;
                }
            });
            return result;
        }

        public static object BeforeGetEntity(IQueryable<Affiliation> query, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            query.Include(a => a.Company).Include(a => a.User.Company);
            return query;
        }

        public static object AfterGetEntity(Affiliation result, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // A missing entity stays null instead of being trimmed.
            if (result == null) return null;

            // Unlike the list hook, this copy has no IsDoctor, and Department is left as loaded.
            result.User = new User()
            {
                Id = result.User.Id,
                CompanyId = result.User.CompanyId,
                Company = result.User.Company,
                DisplayName = result.User.DisplayName,
                Username = result.User.Username
            };
            result.Company = new Company()
            {
                Id = result.Company.Id,
                Name = result.Company.Name
            };
            return result;
        }

        public static object BeforeCreateEntity(Affiliation newAffiliation, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // A DepartmentId of 0 means no department, so it is stored as null rather than
            // pointing at a row with id 0.
            if (newAffiliation.DepartmentId == 0)
            {
                newAffiliation.DepartmentId = null;
            }
            return newAffiliation;
        }

        public static object BeforeUpdateEntity(Affiliation existingAffiliation, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Same 0-to-null rule as on create, so an update sending 0 clears the department.
            if (existingAffiliation.DepartmentId == 0)
            {
                existingAffiliation.DepartmentId = null;
            }
            return existingAffiliation;
        }

        public static object BeforeDeleteEntity(Affiliation existingAffiliation, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            return existingAffiliation;
        }
    }
}
