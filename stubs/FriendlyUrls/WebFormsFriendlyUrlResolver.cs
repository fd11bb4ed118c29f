// Stand-in for Microsoft.AspNet.FriendlyUrls: only the mobile-view check that ViewSwitcher calls.
// No route is registered, so ViewSwitcher hides itself.
using System.Web;

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public class WebFormsFriendlyUrlResolver
    {
        public static bool IsMobileView(HttpContextBase httpContext)
        {
            return httpContext.Request.Browser != null && httpContext.Request.Browser.IsMobileDevice;
        }
    }
}
