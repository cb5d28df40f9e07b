/*
 * An HTTP module that hooks three pipeline events. It passes the forms-authentication cookie to
 * AuthenticationManager, then sets the thread's UI culture from the current user, and at request
 * end writes a per-request Content-Type value. AuthenticateRequest fires before
 * PostAuthenticateRequest, so the cookie is processed before the culture lookup asks for the
 * current identity.
 */
using Lorviren.Cloud.Web.Server.Managers;
using System;
using System.Threading;
using System.Web;

namespace Lorviren.Cloud.Web.Server
{

    public class AuthenticationProcessor : IHttpModule
    {
        public void Dispose()
        {

        }
        public void Init(HttpApplication app)
        {
            app.AuthenticateRequest += app_AuthenticateRequest;
            app.EndRequest += app_EndRequest;

            app.PostAuthenticateRequest += app_setLanguage;
        }
     
        void app_EndRequest(object sender, EventArgs e)
        {
            HttpApplication application = (HttpApplication)sender;
            // Some other part of the request stores a value under this Context.Items key, and it
            // is written out as the Content-Type header just before the response ends.
            if (application.Context.Items["hack-content-type"] != null)
                application.Context.Response.AddHeader("Content-Type", application.Context.Items["hack-content-type"].ToString());

        }
        void app_AuthenticateRequest(Object sender, EventArgs e)
        {

            HttpApplication application = (HttpApplication)sender;
            // The cookie is passed as found, so it is null when the request carries no forms
            // cookie.
            HttpCookie authCookie = application.Context.Request.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName];
            AuthenticationManager.ProcessAuthenticationCookie(authCookie, application.Context);
        }

        private void app_setLanguage(Object sender, EventArgs e)
        {
            // Each request resets the culture on the thread that runs it, so a value left from an
            // earlier request on a pooled thread is replaced.
            Thread.CurrentThread.CurrentUICulture = UserManager.GetUserCulture(AuthenticationManager.GetCurrentIdentity(HttpContext.Current).UserID).CultureInfo;
        }

    }  
}
