/*
 * Handles a password-reset link. After emitting the UI configuration and theme, it decodes the
 * Code query value into a user. Temporary users are redirected to Claim.aspx with the same code.
 * Other users have their name, id and code exposed as window globals. A missing code leaves only
 * the config, and an unknown user or any exception becomes a window.MWError assignment.
 */
using System;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;

namespace Lorviren.Cloud.Web.Site
{
    public partial class Reset : System.Web.UI.Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.js.Text = Lorviren.Cloud.Web.Site.Utilities.GetUIConfig();
                string themeSrc = Utilities.GetTheme();
                ThemeLink.Attributes.Add("href", themeSrc);
                // determine if we received a valid reset key
                var query = Request.QueryString;
                string code = query["Code"];

                if (!string.IsNullOrEmpty(code))
                {
                    User user = UserManager.ParseEmailResetCode(code);
                    if (user != null)
                    {
                        if (user.Temporary)
                        {
                            // Redirecting with endResponse false and then calling CompleteRequest
                            // skips the later pipeline events without a ThreadAbortException.
                            Context.Response.Redirect("~/Claim.aspx?Code=" + code,false);
                            Context.ApplicationInstance.CompleteRequest();
                        }
                        else
                        {
                            this.js.Text += string.Format("window.MWDecodedEmail='{0}'; window.MWCode='{1}'; window.MWUserId='{2}'", HttpUtility.JavaScriptStringEncode(user.Username), HttpUtility.JavaScriptStringEncode(code), user.Id);
                        }
                    }
                    else
                    {
                        throw new Exception("The specified user was invalid.");
                    }
                }
            }
            catch (Exception exc)
            {
                // Appended, so the config script written before the failure stays in js.Text.
                this.js.Text += string.Format("window.MWError='{0}'", HttpUtility.JavaScriptStringEncode(exc.Message));
            }
        }
        #endregion
    }
}
