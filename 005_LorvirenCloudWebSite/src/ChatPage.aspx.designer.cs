namespace Lorviren.Cloud.Web.Site
{
    public partial class ChatPage
    {
        protected global::System.Web.UI.WebControls.Literal js;
    }
}
