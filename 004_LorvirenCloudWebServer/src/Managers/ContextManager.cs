/*
 * Builds the session Context for a user id and a company, chosen by id or by subdomain. The user
 * comes from UserManager; a missing user becomes the UNKNOWN_USER sentinel, which is detected by
 * reference comparison. Company id 0 means the user's primary company, or the default company for
 * the sentinel. The department comes from the user's own record or from their affiliation with the
 * selected company. An empty subdomain falls back to the default company's subdomain.
 */
using System;
using System.Linq;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using System.Data.Entity;
using Lorviren.Cloud.Models.Binding;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class ContextManager
    {

        public static Context GetContext(int userid, int companyId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // The db context here is used only for the affiliation lookup below.
                User user = UserManager.GetUser(userid);
                Company defaultCompany = CompanyManager.GetDefaultCompany();
                Company company = null;

                if (user == null)
                {
                    user = UserManager.UNKNOWN_USER;
                }
                Context context = new Context()
                {
                    Username = user.Username,
                    DisplayName = user.DisplayName,
                    IsSuperAdmin = user.IsSuperAdmin,
                    Language = user.Language ?? ConfigManager.Instance.DefaultLanguage,
                    PreferredTimezone = user.PreferredTimezone
                };

                // After this branch companyId holds the resolved id, so a user with CompanyId 5
                // who passes 0 takes the primary-company path at the check below.
                if (companyId == 0)
                {
                    // No company ID specified.
                    if (user == UserManager.UNKNOWN_USER)
                    {
                        company = defaultCompany;
                        companyId = company.Id;
                    }
                    else
                    {
                        // Use the user's primary company
                        company = user.Company;
                        companyId = user.CompanyId;
                    }
                }
                else
                {
                    company = CompanyManager.GetCompanyById(companyId);
                }

                // Home is always false, and admin rights here follow only the super-admin flag.
                context.CurrentContext = new Context.CompanyContext()
                {
                    Home = false,
                    Id = company.Id,
                    Name = company.Name,
                    CodeName = company.CodeName,
                    ChatWaitSection = company.ChatWaitSection ?? String.Empty,
                    ChatRemoteCanStartVideo = company.ChatRemoteCanStartVideo,
                    LogoUrl = company.LogoUrl,
                    Subdomain = company.Subdomain,
                    DepartmentId = 0,
                    IsAdmin = user.IsSuperAdmin
                };

                // Link to the specific user in the selected company
                // Use the user's primary company unless it is different from the company ID that has been selected.
                if (user != UserManager.UNKNOWN_USER)
                {
                    if (user.CompanyId == companyId)
                    {
                        // Active company is the Users primary company
                        context.CurrentContext.Department = user.Department;
                        context.CurrentContext.DepartmentId = user.DepartmentId;
                    }
                    else
                    {
                        // Find affiliation of User in selected company
                        Affiliation affiliation = db.Affiliations.Include("Department").Where(a => a.UserId == userid && a.CompanyId == companyId).FirstOrDefault();
                        if (affiliation != null)
                        {
                            context.CurrentContext.Department = affiliation.Department;
                            context.CurrentContext.DepartmentId = affiliation.DepartmentId;
                        }
                    }

                    if (String.IsNullOrWhiteSpace(context.CurrentContext.Subdomain))
                    {
                        context.CurrentContext.Subdomain = defaultCompany.Subdomain;
                    }
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(context.CurrentContext.Subdomain))
                    {
                        context.CurrentContext.Subdomain = defaultCompany.Subdomain;
                    }
                }
                return context;
            }
        }

        /// <summary>
        /// The subdomain is mapped to an id through configuration; if that gives 0, the zero-id
        /// rules above apply.
        /// </summary>
        public static Context GetContext(int userid, string subdomain)
        {
            int companyId = ConfigManager.Instance.CompanyIdForSubdomain(subdomain);
            return GetContext(userid, companyId);
        }
    }
}
