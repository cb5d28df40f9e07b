/*
 * Writes the current user's UI configuration script into the js literal on every load of the
 * signup page.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using System.Web.UI;
    using Lorviren.Cloud.Web.Server.Managers;

    public partial class Signup : Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            this.js.Text = Utilities.GetUIConfig();
        }
        #endregion
    }
}
