/*
 * Code-behind for the default page; it adds no logic beyond the base Page class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace _03_layout
{
    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on each request, postbacks included, and its empty body changes nothing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
