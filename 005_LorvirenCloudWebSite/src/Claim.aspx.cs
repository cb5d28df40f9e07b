/*
 * Prepares the account-claim page. It emits the UI configuration script and the theme stylesheet
 * link, then decodes the Code query value into a user. It exposes that user's name and id, the
 * code, and the SessionId and SessionCode query values as window globals for client script. Any
 * failure on the way ends as a window.MWError assignment instead of an error page, including a
 * missing code or an unknown user.
 */
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;
using System;
using System.Web;
using System.Web.Security;

namespace Lorviren.Cloud.Web.Site
{
    public partial class Claim : System.Web.UI.Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.js.Text = Lorviren.Cloud.Web.Site.Utilities.GetUIConfig();
                string themeSrc = Utilities.GetTheme();
                ThemeLink.Attributes.Add("href", themeSrc);
                // determine if we received a valid claim code
                var query = Request.QueryString;
                string code = query["Code"];

                // A missing or empty code is treated as an error here, so the client always
                // receives either the decoded values or MWError.
                if (!string.IsNullOrEmpty(code))
                {
                    User user = UserManager.ParseEmailClaimCode(code);
                    if (user != null)
                    {
                        string sessionId = Request.QueryString["SessionId"];
                        string sessionCode = Request.QueryString["SessionCode"];
                        // String values are JavaScript-encoded because they land inside
                        // single-quoted literals, while user.Id is inserted as is. A missing
                        // SessionId or SessionCode is encoded as an empty string.
                        this.js.Text += string.Format("window.MWDecodedEmail='{0}'; window.MWCode='{1}'; window.MWSessionId='{2}'; window.MWUserId='{3}'; window.MWSessionCode='{4}'",
                            HttpUtility.JavaScriptStringEncode(user.Username), HttpUtility.JavaScriptStringEncode(code), HttpUtility.JavaScriptStringEncode(sessionId), user.Id, HttpUtility.JavaScriptStringEncode(sessionCode));
                    }
                    else
                    {
                        throw new Exception("The specified user was invalid.");
                    }
                }
                else
                {
                    throw new Exception("No claim code found!");
                }
            }
            catch (Exception exc)
            {
                // The error is appended, so any config script already written to js.Text stays in
                // front of it.
                this.js.Text += string.Format("window.MWError='{0}';", HttpUtility.JavaScriptStringEncode(exc.Message));
            } 
        }
        #endregion
    }
}
