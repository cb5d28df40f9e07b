namespace Lorviren.Cloud.Web.Site
{
    public partial class Create
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ThemeLink;
        protected global::System.Web.UI.WebControls.Literal js;
    }
}
