/*
 * Mobile master page that declares a form and the head, featured and main content placeholders;
 * its Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;

namespace LANRERIA
{
    public partial class Site_Mobile : MasterPage
    {
        protected System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.ContentPlaceHolder FeaturedContent;
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
