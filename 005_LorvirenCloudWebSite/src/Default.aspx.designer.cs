namespace Lorviren.Cloud.Web.Site
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Literal js;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ThemeLink;
    }
}
