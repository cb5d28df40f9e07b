/*
 * An HTTP handler that reads a patient from the request data and asks ZalvaBexApi for that
 * patient's URL. It replies with an HTML page holding an empty POST form aimed at that URL, plus a
 * script that submits the form on load. The browser itself then navigates there with a POST.
 */
namespace Lorviren.Cloud.Web.Site.Handlers
{
    using System.Web;
    using Lorviren.Cloud.Web.Server.ZalvaBex;
    using Lorviren.Cloud.Web.Server.Managers;
    using Lorviren.Cloud.Web.Server;
    using System.Web.UI.WebControls;
    /// <summary>
    /// Posts the browser into the ZalvaBex patient page.
    /// </summary>
    public class ZalvaBexLogin : IHttpHandler
    {
        #region Methods
        public void ProcessRequest(HttpContext context)
        {            
            // A new API client is built for each request from the four configured values.
            var api = new ZalvaBexApi(ConfigManager.Instance.ZalvaBexKey, ConfigManager.Instance.ZalvaBexServer, ConfigManager.Instance.ZalvaBexUserID, ConfigManager.Instance.ZalvaBexClinicID);
            var patient = WebUtilities.DeserializeHttpRequestData<ZalvaBexPatient>();
            context.Response.ContentType = "text/html";
            context.Response.Write("<html><body>");
            context.Response.Write(string.Format("<form id='dose' method='POST' action='{0}'></form>", api.GetPatientUrl(patient)));
            // The script comes after the form so the element exists when it runs. The form has no
            // fields, so only its URL carries data.
            context.Response.Write("<script type='text/javascript'>document.getElementById('dose').submit();</script>");
            context.Response.Write("</body></html>");            
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
