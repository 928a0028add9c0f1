/*
 * Code-behind for the default page; its load handler is empty, so loading runs no page-specific
 * server logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace _02_AnimationTemplates
{
    public partial class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
