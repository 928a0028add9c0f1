namespace SilverlightControlToolkit.SampleWebSite
{
    public partial class Scrolling
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;
    }
}
