/*
 * Hooks application lifetime events. Application_Start sets up logging, then runs one-time setup:
 * the chat-file root folder, serialization settings, database migration to the latest version and
 * the company subdomain map. A failure in that setup is logged and swallowed, so the application
 * keeps starting with whatever was already set. On each request, the forms-authentication cookie
 * is handed to AuthenticationManager; the other handlers are empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Models;
using log4net.Config;
using Lorviren.Cloud.Web.Server.Database;
using System.Data.Entity;
using Lorviren.Cloud.Web.Server.Migrations;
using FM;
using FM.Log4Net;

namespace Lorviren.Cloud.Web.Site
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            // The log provider is assigned before anything else so the start entry and any setup
            // failure below can be logged.
            Log.Provider = new FM.Log4Net.LogProvider();
            Log.Info("Application_Start");
            XmlConfigurator.Configure();

            try
            {
                InternalChatFile.RootFolder = Lorviren.Cloud.Web.Server.WebUtilities.GetRootAppDataPath();
                Lorviren.Cloud.Web.Serialization.SerializationSettings.Initialize();
                // Registers an initializer that migrates the database to the latest migration when
                // the context is first initialized, not at this call.
                Database.SetInitializer(
                    new MigrateDatabaseToLatestVersion<LorvirenDb, Lorviren.Cloud.Web.Server.Migrations.Configuration>());
                ConfigManager.Instance.SetCompanySubdomainMap(CompanyManager.GetCompanySubdomainMap());
            }
            catch(Exception ex)
            {
                Log.Error("Failure in global startup!", ex);
            }
            
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {

        }
        

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
            // The cookie lookup yields null when the browser sent no forms cookie, and
            // ProcessAuthenticationCookie receives that value as is.
            HttpApplication application = (HttpApplication)sender;

            AuthenticationManager.ProcessAuthenticationCookie(
                application.Context.Request.Cookies[FormsAuthentication.FormsCookieName],
                application.Context);
        }

        protected void Application_Error(object sender, EventArgs e)
        {
        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
