// Stand-in for the SharePoint 2007 host (not the real product): setup path, redirects, form digest
// and encoding.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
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
        private static readonly byte[] DigestKey = Guid.NewGuid().ToByteArray();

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

        /// <summary>The request digest of the signed-in account on the request's site, keyed by a secret of this process.</summary>
        internal static string FormDigestValue()
        {
            using (HMACSHA256 hmac = new HMACSHA256(DigestKey))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(SPContext.CurrentLoginName + "|" + SPContext.Current.Web.Url)));
            }
        }

        /// <summary>Checks the posted request digest; throws when it is missing or not the signed-in account's.</summary>
        public static bool ValidateFormDigest()
        {
            if (HttpContext.Current.Request.Form["__REQUESTDIGEST"] != FormDigestValue())
            {
                throw new SPException("The security validation for this page is invalid.");
            }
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
