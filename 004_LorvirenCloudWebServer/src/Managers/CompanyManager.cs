/*
 * Looks up, creates and validates companies, and keeps ConfigManager's subdomain-to-company cache
 * in step with them. Each lookup method opens and disposes its own LorvirenDb, so it returns
 * detached entities with the relations it needs already loaded; CreateCompany instead works in a
 * context the caller supplies. The hook methods receive a query or entity around reads and writes
 * and return it narrowed or checked. The Before hooks filter queries, enforce a unique subdomain
 * and normalize the phone number, and the After hooks push the resulting subdomain into the cache.
 */
using System;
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
    public class CompanyManager
    {
        /// <summary>
        /// Read once at type initialization from configuration, so later changes to the setting are
        /// not seen here.
        /// </summary>
        private static string DEFAULT_CODE_NAME = ConfigManager.Instance.DefaultCompany;

        /// <summary>
        /// Uses the caller's context and does not dispose it. The first SaveChanges is needed so
        /// the database assigns c.Id before the CompanyDomain row references it; the domain name is
        /// set to the company name.
        /// </summary>
        public static Company CreateCompany(LorvirenDb db, string companyName, string subdomain)
        {
            Company c = new Company() { Name = companyName, CodeName = companyName, Subdomain = subdomain };
            db.Companies.Add(c);
            db.SaveChanges();

            CompanyDomain domain = new CompanyDomain() { CompanyId = c.Id, Name = companyName };
            db.CompanyDomains.Add(domain);
            db.SaveChanges();

            return c;
        }

        public static Company GetCompanyById(int id)
        {
            using (var Db = new LorvirenDb())
            {
                return Db.Companies.Where(c => c.Id == id).FirstOrDefault();
            }
        }

        public static Company GetCompanyByDomain(string domain)
        {
            using (var Db = new LorvirenDb())
            {
                // Matches the domain name case-insensitively and ignores soft-deleted domains;
                // returns null when nothing matches.
                CompanyDomain companyDomain = Db.CompanyDomains.Include(c => c.Company).Where(cd => cd.Name.ToLower() == domain.ToLower() && !cd.IsDeleted).FirstOrDefault();
                if (companyDomain != null)
                {
                    return companyDomain.Company;
                }
                return null;
            }
        }

        public static Company GetDefaultCompany()
        {
            using (var Db = new LorvirenDb())
            {
                // Returns the first non-deleted company whose code name matches the configured
                // default, or creates and saves one named Default, so a company is returned either
                // way.
                if (Db.Companies.Where(c => c.CodeName == DEFAULT_CODE_NAME && !c.IsDeleted).Count() > 0)
                {
                    return Db.Companies.Where(c => c.CodeName == DEFAULT_CODE_NAME && !c.IsDeleted).FirstOrDefault();
                } 
                else
                {
                    Company defaultCompany = Db.Companies.Add(new Company() { CodeName = DEFAULT_CODE_NAME, Name="Default" });
                    Db.SaveChanges();
                    return defaultCompany;
                }

            }
        }

        public static Company GetCompanyBySubdomain(string subdomain)
        {
            using (var Db = new LorvirenDb())
            {
                // Host and SupportServers are loaded eagerly because the context is disposed
                // before the caller sees the company.
                Company c = Db.Companies
                     .Include(c2 => c2.Host)
                     .Include(c2 => c2.SupportServers)
                     .Where(c2 => c2.Subdomain.ToLower() == subdomain.ToLower() && !c2.IsDeleted)
                     .FirstOrDefault();

                if (c != null)
                {
                    // Soft-deleted support servers are removed only from the returned in-memory
                    // list; nothing is saved.
                    c.SupportServers.RemoveAll(s => s.IsDeleted);
                    return c;
                }
                return null;
            }
        }

        public static Company GetCompanyByTwilioPhoneNumber(string phonenumber)
        {
            using (var Db = new LorvirenDb())
            {
                Company c = Db.Companies.Where(c2 => c2.TwilioPhoneNumber == phonenumber && !c2.IsDeleted).FirstOrDefault();
                if (c != null)
                {
                    return c;
                }
                return null;
            }
        }

        public static IEnumerable<KeyValuePair<int, string>> GetCompanySubdomainMap()
        {
            using (var Db = new LorvirenDb())
            {
                // ToList runs the query before the context is disposed. The lowercasing Select
                // then runs lazily over memory when the caller enumerates, matching the lowercased
                // keys that UpdateSubdomainCache writes.
                return Db.Companies
                         .Where(c => c.Subdomain != null && c.Subdomain.Length > 0 && !c.IsDeleted)
                         .ToList()
                         .Select(c => new KeyValuePair<int, string>(c.Id, c.Subdomain.ToLower()));
            }
        }

        /// <summary>
        /// Id 0 stands for the requesting user's own company; any other id yields null.
        /// </summary>
        public static object GetDefaultEntity(int id, IQueryable<Company> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            if (id == 0)
            {
                return requestingCompany;
            }
            return null;
        }

        /// <summary>
        /// Keeps the in-memory subdomain cache in step with a company: blank or soft-deleted
        /// companies are removed, others mapped to their current subdomain, lowercased as in
        /// GetCompanySubdomainMap.
        /// </summary>
        private static void UpdateSubdomainCache(Company company)
        {
            if (String.IsNullOrWhiteSpace(company.Subdomain) || company.IsDeleted)
            {
                ConfigManager.Instance.RemoveCompanySubdomain(company.Id);
            }
            else
            {
                ConfigManager.Instance.SetCompanySubdomain(company.Id, company.Subdomain.ToLower());
            }
        }

        #region LorvirenDbBaseController Hooks

        public static object BeforeGetEntity(IQueryable<Company> query, IEnumerable<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // include embeds
            query = query.Include(c => c.Host);

            return query;
        }

        /// <summary>
        /// Each query term that parses as an integer becomes an id filter, and every other term
        /// adds a case-insensitive name-contains filter; the filters combine with AND. For example,
        /// the terms "12" and "acme" keep only company 12, and only if its name contains acme.
        /// </summary>
        public static object BeforeGetEntityList(IQueryable<Company> query, List<string> queryText, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            List<int> includeIds = new List<int>(queryText.Count);

            foreach (string textPart in queryText)
            {
                int id = 0;
                if (int.TryParse(textPart, out id))
                {
                    includeIds.Add(id);
                }
                else
                {
                    var qTerm = textPart.ToLower();
                    query = query.Where(c => c.Name.ToLower().Contains(qTerm));
                }
            }

            // Non-super-admins are restricted to their own company, whatever the terms.
            if (!requestingUser.IsSuperAdmin)
            {
                query = query.Where(c => c.Id == requestingUser.CompanyId);
            }

            if (includeIds.Count > 0)
            {
                query = query.Where(u => includeIds.Contains(u.Id));
            }

            query = query.Include(c => c.Host);

            return query;
        }

        public static object BeforeCreateEntity(Company company, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // The subdomain must be unique across all companies, deleted ones included; a blank
            // subdomain skips the check.
            if (!string.IsNullOrWhiteSpace(company.Subdomain) && db.Companies.Any(c => c.Subdomain == company.Subdomain))
            {
                throw new Exception("Subdomain is in use");
            }

            // Blank phone numbers are normalized to null rather than stored as empty or whitespace
            // text.
            if (string.IsNullOrWhiteSpace(company.TwilioPhoneNumber))
            {
                company.TwilioPhoneNumber = null;
            }

            return company;
        }

        public static object AfterCreateEntity(Company company, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            UpdateSubdomainCache(company);

            return company;
        }

        public static object BeforeUpdateEntity(Company company, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Same uniqueness rule as on create, except that the company may keep its own current
            // subdomain.
            if (!string.IsNullOrWhiteSpace(company.Subdomain) && db.Companies.Any(c => c.Subdomain == company.Subdomain && c.Id != company.Id))
            {
                throw new Exception("Subdomain is in use");
            }

            if (string.IsNullOrWhiteSpace(company.TwilioPhoneNumber))
            {
                company.TwilioPhoneNumber = null;
            }

            return company;
        }

        public static object AfterUpdateEntity(Company company, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            UpdateSubdomainCache(company);

            return company;
        }

        public static object AfterDeleteEntity(Company company, LorvirenDb db, User requestingUser, Company requestingCompany)
        {
            // Blanking the subdomain makes UpdateSubdomainCache remove the entry whatever
            // IsDeleted holds; the blank value is set on this object only, and nothing is saved
            // here.
            company.Subdomain = String.Empty;
            UpdateSubdomainCache(company);

            return company;
        }

        #endregion
    }
}
