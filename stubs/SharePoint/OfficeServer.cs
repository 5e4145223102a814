// Stand-in for the MOSS 2007 host (not the real product): server context and user profiles, whose
// properties are the user's fields in the site's user information list.
using System;
using System.Linq;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server
{
    public class ServerContext
    {
        internal readonly SPSite Site;

        private ServerContext(SPSite site)
        {
            Site = site;
        }

        /// <summary>The context of the request's site, else of the site named by the SharePoint.SiteUrl setting.</summary>
        public static ServerContext Current
        {
            get
            {
                if (SPContext.Current != null)
                {
                    return new ServerContext(SPContext.Current.Site);
                }
                string url = StandInSettings.Get("SharePoint.SiteUrl");
                return url == null ? null : new ServerContext(new SPSite(url));
            }
        }
    }
}

namespace Microsoft.Office.Server.UserProfiles
{
    public class UserProfileManager
    {
        private readonly ServerContext _context;

        public UserProfileManager(ServerContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            _context = context;
        }

        public UserProfile GetUserProfile(string accountName)
        {
            SPListItem user = _context.Site.RootWeb.UserInfoList.Items.Cast<SPListItem>()
                .FirstOrDefault(i => string.Equals(i["Name"] as string, accountName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                throw new UserNotFoundException("A user with the account name " + accountName + " could not be found.");
            }
            return new UserProfile(user);
        }
    }

    public class UserNotFoundException : Exception
    {
        public UserNotFoundException(string message) : base(message) { }
    }

    public class UserProfile
    {
        private readonly SPListItem _user;

        internal UserProfile(SPListItem user)
        {
            _user = user;
        }

        public UserProfileValueCollection this[string strPropName]
        {
            // Each read wraps the item's current field value in a new collection, so setting Value
            // changes only that wrapper. SharePoint saves such a change with UserProfile.Commit,
            // which this stub lacks.
            get { return new UserProfileValueCollection(_user[strPropName]); }
        }
    }

    public class UserProfileValueCollection
    {
        internal UserProfileValueCollection(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }
}
