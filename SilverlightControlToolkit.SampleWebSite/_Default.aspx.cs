/*
 * Code-behind for the _Default page, joined with the designer half that declares form1 and
 * ScriptManager1.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SilverlightControlToolkit.SampleWebSite
{
    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// Empty, so loading the page runs no code of its own.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
