/*
 * Writes the current user's UI configuration script, from Utilities.GetUIConfig, into the js
 * literal on every load.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Web.UI;

    public partial class ChatPage2 : Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            this.js.Text = Utilities.GetUIConfig();
        }
        #endregion
    }
}
