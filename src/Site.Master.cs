using System;
using System.Web;
using System.Web.UI;

namespace LANRERIA
{
    public partial class SiteMaster : MasterPage
    {
        protected System.Web.UI.WebControls.LinkButton btnLogout;
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected void Page_Load(object sender, EventArgs e)
        {
            // These cached page outputs are evicted on every request that uses this master, so
            // they are rebuilt on their next request.
            HttpResponse.RemoveOutputCacheItem("/caching/preQualified_dialer.aspx");
            HttpResponse.RemoveOutputCacheItem("/caching/default.aspx");
            HttpResponse.RemoveOutputCacheItem("/caching/followup.aspx");
            HttpResponse.RemoveOutputCacheItem("/caching/followup_dialer.aspx");
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Ends the session, so the pages ask for a login again, and goes to the login page.
            Session.Abandon();
            this.Response.Redirect("login.aspx");
        }
    }
}
