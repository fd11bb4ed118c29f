/*
 * Works out whether the request is in the FriendlyUrls mobile or desktop view and exposes the
 * current and opposite view names. It builds a link to the switch-view route that returns the user
 * to the page they are on, and hides the control when that route is not registered.
 */
using Microsoft.AspNet.FriendlyUrls.Resolvers;
using System;
using System.Web;
using System.Web.Routing;
using System.Web.UI;

namespace LANRERIA
{
    public partial class ViewSwitcher : System.Web.UI.UserControl
    {
        protected string CurrentView { get; private set; }

        protected string AlternateView { get; private set; }

        protected string SwitchUrl { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // IsMobileView decides the current view; the alternate view is always the other of the
            // two names.
            var isMobile = WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(Context));
            CurrentView = isMobile ? "Mobile" : "Desktop";
            AlternateView = isMobile ? "Desktop" : "Mobile";

            var switchViewRoute = "AspNet.FriendlyUrls.SwitchView";
            RouteBase routeTest = RouteTable.Routes[switchViewRoute];
            if (routeTest == null)
            {
                // Friendly URLs is not enabled, so hide switch view links
                Visible = false;
            }
            else
            {
                // The route's view value is the alternate view, so the link always switches away
                // from the current one.
                var switchUrl = GetRouteUrl(switchViewRoute, new { view = AlternateView, abs = true });
                // The raw URL is encoded so its own path and query survive inside ReturnUrl, e.g.
                // /Search.aspx?search=x becomes %2fSearch.aspx%3fsearch%3dx.
                switchUrl = switchUrl + "?ReturnUrl=" + Server.UrlEncode(Request.RawUrl);
                SwitchUrl = switchUrl;
            }
        }
    }
}
