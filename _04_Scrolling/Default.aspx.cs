/*
 * Code-behind for the page, whose Page_Load handler does nothing on each request.
 */
using System;

namespace _04_Scrolling
{
    public partial class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
