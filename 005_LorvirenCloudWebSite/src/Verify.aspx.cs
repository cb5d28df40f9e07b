/*
 * Completes email verification by passing the Code query value to UserManager.VerifyUser. A
 * returned non-temporary user is signed in with an auth ticket and sent to Default.aspx. A missing
 * code, a failed verification, a temporary user or any exception sends the browser to Login.aspx
 * instead. Each path also sets a content message with a link.
 */
using log4net;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;
using System;

namespace Lorviren.Cloud.Web.Site
{
    public partial class Verify : System.Web.UI.Page
    {
        private ILog Log = LogManager.GetLogger(typeof(Verify));

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.js.Text = Lorviren.Cloud.Web.Site.Utilities.GetUIConfig();
                string themeSrc = Lorviren.Cloud.Web.Site.Utilities.GetTheme();
                ThemeLink.Attributes.Add("href", themeSrc);
                // determine if we received a valid verification code
                var query = Request.QueryString;
                string code = query["Code"];

                if (!string.IsNullOrEmpty(code))
                {
                    User user = UserManager.VerifyUser(code);
                    // A temporary user counts as a failed verification and is not signed in.
                    if (user != null && !user.Temporary)
                    {
                        // The auth ticket is set on this response before the redirect is issued.
                        AuthenticationManager.SetAuthTicket(user, this.Context);
                        content.Text = "Your user is now verified. <a href='/Default.aspx'>Go to Cloud.</a>";
                        // endResponse is false and CompleteRequest is not called, so the page
                        // still finishes rendering after this call.
                        Response.Redirect("/Default.aspx", false);
                    }
                    else
                    {
                        content.Text = "Could not verify a user from the provided code. <a href='/Login.aspx'>Go to Login.</a>";
                        Response.Redirect("/Login.aspx", false);
                    }
                }
                else
                {
                    content.Text = "No verification code.  <a href='/Login.aspx'>Go to Login.</a>";
                    Response.Redirect("/Login.aspx", false);
                }
            }
            catch (Exception exc)
            {
                // The error is logged, and the user sees the same text as when the code is
                // missing.
                Log.Error(exc);
                content.Text = "No verification code. <a href='/Login.aspx'>Go to Login.</a>";
                Response.Redirect("/Login.aspx", false);
            }
        }
        #endregion
    }
}
