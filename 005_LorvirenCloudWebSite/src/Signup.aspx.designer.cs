namespace Lorviren.Cloud.Web.Site
{
    public partial class Signup
    {
        protected global::System.Web.UI.WebControls.Literal js;
    }
}
