// Stand-in for the SharePoint 2007 host (not the real product): site collection, web, users and the
// request context, kept in memory and saved to the site's state file on every change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPException : Exception
    {
        public SPException(string message) : base(message) { }
    }

    public class SPSite : IDisposable
    {
        private readonly string _url;
        private SiteState _state;
        private DateTime _stamp;
        private SPWeb _rootWeb;

        public SPSite(string requestUrl)
        {
            // Only the scheme, host and port of the URL are kept, so any path in it is dropped.
            _url = new Uri(requestUrl).GetLeftPart(UriPartial.Authority);
            _state = SiteState.Load(_url);
            _stamp = System.IO.File.GetLastWriteTimeUtc(SiteState.FileOf(_url));
        }

        internal SPSite(SiteState state)
        {
            _url = state.Url;
            _state = state;
            _stamp = System.IO.File.GetLastWriteTimeUtc(SiteState.FileOf(_url));
        }

        /// <summary>The site's state, read again when another instance or process has saved it since.</summary>
        internal SiteState State
        {
            get
            {
                if (System.IO.File.GetLastWriteTimeUtc(SiteState.FileOf(_url)) != _stamp)
                {
                    _state = SiteState.Load(_url);
                    _stamp = System.IO.File.GetLastWriteTimeUtc(SiteState.FileOf(_url));
                }
                return _state;
            }
        }

        public string Url { get { return _url; } }

        public SPWeb RootWeb
        {
            get { return _rootWeb ?? (_rootWeb = new SPWeb(this)); }
        }

        public SPWebApplication WebApplication
        {
            get { return new SPWebApplication(this); }
        }

        /// <summary>The web at the URL the site was opened with; the caller disposes it.</summary>
        public SPWeb OpenWeb()
        {
            // OpenWeb here always gives the root web, because only the authority was kept, unlike
            // SharePoint, which opens the web that the path of the site's URL points to.
            return new SPWeb(this);
        }

        internal void Save()
        {
            _state.Save();
            _stamp = System.IO.File.GetLastWriteTimeUtc(SiteState.FileOf(_url));
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike SharePoint, where it releases the site's
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        private readonly SPSite _site;

        internal SPWeb(SPSite site)
        {
            _site = site;
        }

        public SPSite Site { get { return _site; } }

        public string Url { get { return _site.Url; } }

        /// <summary>
        /// The flag is stored but no update in this stub checks it, unlike SharePoint, which
        /// refuses updates made during GET requests unless it is set.
        /// </summary>
        public bool AllowUnsafeUpdates { get; set; }

        public SPListCollection Lists
        {
            get { return new SPListCollection(this); }
        }

        public SPFieldCollection Fields
        {
            get { return new SPFieldCollection(_site.State.Fields); }
        }

        public SPUser CurrentUser
        {
            get { return EnsureUser(SPContext.CurrentLoginName); }
        }

        internal SPList UserInfoList
        {
            get { return GetList("/_catalogs/users/simple.aspx"); }
        }

        /// <summary>Finds the user in the user information list, adding the account when it is new.</summary>
        public SPUser EnsureUser(string logonName)
        {
            if (string.IsNullOrEmpty(logonName))
            {
                throw new SPException("The user does not exist or is not unique.");
            }
            SPList users = UserInfoList;
            SPListItem item = users.Items.Cast<SPListItem>()
                .FirstOrDefault(i => string.Equals(i["Name"] as string, logonName, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                item = users.Items.Add();
                item["Name"] = logonName;
                item["Title"] = logonName.Substring(logonName.IndexOf('\\') + 1);
                item.Update();
            }
            return new SPUser(item);
        }

        /// <summary>Turns a full, server-relative or web-relative URL into a web-relative path.</summary>
        internal string Relative(string url)
        {
            if (url.StartsWith(Url, StringComparison.OrdinalIgnoreCase))
            {
                url = url.Substring(Url.Length);
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                url = new Uri(url).AbsolutePath;
            }
            int query = url.IndexOf('?');
            if (query >= 0)
            {
                url = url.Substring(0, query);
            }
            return HttpUtility.UrlDecode(url).Trim('/');
        }

        internal SPList ListOfPath(string relativePath)
        {
            ListState best = null;
            foreach (ListState list in _site.State.Lists)
            {
                if ((relativePath.Equals(list.Url, StringComparison.OrdinalIgnoreCase)
                     || relativePath.StartsWith(list.Url + "/", StringComparison.OrdinalIgnoreCase))
                    && (best == null || list.Url.Length > best.Url.Length))
                {
                    best = list;
                }
            }
            return best == null ? null : new SPList(this, best);
        }

        public SPList GetList(string strUrl)
        {
            SPList list = ListOfPath(Relative(strUrl));
            if (list == null)
            {
                throw new System.IO.FileNotFoundException("List not found: " + strUrl);
            }
            return list;
        }

        public SPList GetListFromUrl(string pageUrl)
        {
            return GetList(pageUrl);
        }

        public SPListItem GetListItem(string strUrl)
        {
            string path = Relative(strUrl);
            SPList list = GetList(strUrl);
            SPListItem item = list.ItemOfPath(path);
            if (item == null)
            {
                throw new System.IO.FileNotFoundException("Item not found: " + strUrl);
            }
            return item;
        }

        public SPFolder GetFolder(string strUrl)
        {
            string path = Relative(strUrl);
            SPList list = ListOfPath(path);
            return list == null ? null : new SPFolder(list, path);
        }

        public void Dispose()
        {
        }
    }

    public class SPListCollection
    {
        private readonly SPWeb _web;

        internal SPListCollection(SPWeb web)
        {
            _web = web;
        }

        public SPList this[Guid id]
        {
            get
            {
                ListState state = _web.Site.State.Lists.FirstOrDefault(l => new Guid(l.Id) == id);
                if (state == null)
                {
                    throw new SPException("List does not exist: " + id);
                }
                return new SPList(_web, state);
            }
        }
    }

    public class SPUser
    {
        private readonly SPListItem _item;

        internal SPUser(SPListItem item)
        {
            _item = item;
        }

        public int ID { get { return _item.ID; } }
        public string LoginName { get { return _item["Name"] as string; } }
        internal string Name { get { return _item["Title"] as string; } }

        public override string ToString()
        {
            return LoginName;
        }
    }

    /// <summary>The SharePoint context of the current web request.</summary>
    public class SPContext
    {
        private const string ItemKey = "Microsoft.SharePoint.SPContext";
        private readonly SPSite _site;

        private SPContext(SPSite site)
        {
            _site = site;
        }

        public static SPContext Current
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http == null)
                {
                    return null;
                }
                SPContext context = http.Items[ItemKey] as SPContext;
                if (context == null)
                {
                    string url = StandInSettings.Get("SharePoint.SiteUrl") ?? http.Request.Url.GetLeftPart(UriPartial.Authority);
                    context = new SPContext(new SPSite(url));
                    http.Items[ItemKey] = context;
                }
                return context;
            }
        }

        internal SPSite Site { get { return _site; } }

        public SPWeb Web { get { return _site.RootWeb; } }

        /// <summary>The signed-in account: the request's user, else the SharePoint.User setting.</summary>
        internal static string CurrentLoginName
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http != null && http.User != null && http.User.Identity.IsAuthenticated)
                {
                    return http.User.Identity.Name;
                }
                return StandInSettings.Get("SharePoint.User") ?? "SHAREPOINT\\system";
            }
        }
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            // The delegate runs under the caller's own identity here, unlike SharePoint, which
            // runs it under the application pool account with full control.
            secureCode();
        }
    }
}
