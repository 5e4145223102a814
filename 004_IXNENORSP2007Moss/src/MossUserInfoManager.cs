/*
 * Builds a PersonMetadata for a login name by reading the user profile properties named in the
 * mapping into a JSON object string, then deserializing that string. The profile manager is
 * created in the constructor from the current server context, so construction needs one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace IXNENOR.SP2007.Moss
{
    public class MossUserInfoManager : IUserInfoManager<string>
    {
        private IMapping _mapping;
        private Microsoft.Office.Server.UserProfiles.UserProfileManager _userProfileManager;

        public MossUserInfoManager(IMapping mapping)
        {
            _mapping = mapping;
            _userProfileManager = new Microsoft.Office.Server.UserProfiles.UserProfileManager(Microsoft.Office.Server.ServerContext.Current);
        }

        public PersonMetadata GetUserInfo(string loginName)
        {
            Microsoft.Office.Server.UserProfiles.UserProfile profileInfo = _userProfileManager.GetUserProfile(loginName);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder sb = new StringBuilder(100);
            sb.Append("{");
            string strVal;
            // Each pair's Value names the profile property and its Key becomes the JSON field;
            // null or empty values become "", and a pair whose read or serialization throws is
            // skipped.
            foreach (KeyValuePair<string, string> mapping in _mapping.GetMapping())
            {
                try
                {
                    strVal = profileInfo[mapping.Value].Value as string;
                    sb.AppendFormat("\"{0}\":{1},", mapping.Key, serializer.Serialize(string.IsNullOrEmpty(strVal) ? string.Empty : strVal));
                }
                catch { }
            }

            // Drops the trailing comma; with no pairs written, the text stays "{" and becomes
            // "{}".
            if (sb[sb.Length-1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }

            sb.Append("}");
            {

                PersonMetadata personInfo = new JavaScriptSerializer().Deserialize<PersonMetadata>(sb.ToString());
                return personInfo;
            }

        }
    }
}
