namespace Lorviren.Cloud.Web.Site
{
    public partial class ChatPage2
    {
        protected global::System.Web.UI.WebControls.Literal js;
    }
}
