namespace Lorviren.Cloud.Web.Site
{
    public partial class Map
    {
        protected global::System.Web.UI.WebControls.Literal js;
    }
}
