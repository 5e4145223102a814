// Stand-in for the SharePoint 2007 host (not the real product): setup path, redirects and encoding.
using System.IO;
using System.Web;

namespace Microsoft.SharePoint.Utilities
{
    public enum SPRedirectFlags
    {
        Default = 0,
        CheckUrl = 1,
        RedirectToPostBackUrl = 16,
    }

    public static class SPUtility
    {
        /// <summary>A path under the setup ("12") folder named by the SharePoint.SetupPath setting.</summary>
        public static string GetGenericSetupPath(string strSubdir)
        {
            return Path.Combine(StandInSettings.SetupPath, strSubdir);
        }

        public static bool Redirect(string url, SPRedirectFlags flags, HttpContext context)
        {
            context.Response.Redirect(url, false);
            context.ApplicationInstance.CompleteRequest();
            return true;
        }
    }

    public static class SPEncode
    {
        public static string HtmlEncode(string keyOrValueToEncode)
        {
            return HttpUtility.HtmlEncode(keyOrValueToEncode);
        }
    }

    public static class SPHttpUtility
    {
        public static string HtmlEncode(string keyOrValueToEncode)
        {
            return HttpUtility.HtmlEncode(keyOrValueToEncode);
        }
    }
}
