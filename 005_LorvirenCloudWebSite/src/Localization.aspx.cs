/*
 * Returns the localization strings for the culture request value as a JSON response, through the
 * per-culture cache in LocalizationUtils.
 */
namespace Lorviren.Cloud.Web.Site
{
    using System;
    using RestSharp;
    using Lorviren.Cloud.Web.Server.Managers;
    public partial class Localization : System.Web.UI.Page
    {
        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            var resultJson = LocalizationUtils.ParseLocalizationFile(Request["culture"]);
            this.Response.Clear();
            this.Response.ContentType = "application/json; charset=utf-8";
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
            this.Response.Write(resultJson.ToString());
#pragma warning restore SecurityIntelliSenseCS // MS Security rules violation
            // Response.End aborts the thread so no page markup follows the JSON.
            this.Response.End();
        }
        #endregion
    }
}
