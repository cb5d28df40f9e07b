namespace Lorviren.Cloud.Web.Site
{
    public partial class Verify
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ThemeLink;
        protected global::System.Web.UI.WebControls.Literal js;
        protected global::System.Web.UI.WebControls.Literal content;
    }
}
