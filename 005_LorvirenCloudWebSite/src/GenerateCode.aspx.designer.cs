namespace Lorviren.Cloud.Web.Site
{
    public partial class GenerateCode
    {
        protected global::System.Web.UI.WebControls.Literal json;
    }
}
