/*
 * Reads a person's metadata from a user information list by item ID. Each mapped field that the
 * list has is copied into a JSON object under its mapping key, and the JSON is then deserialized
 * into PersonMetadata.
 */
namespace DVK.SP2007
{
    using System.Text;
    using Microsoft.SharePoint;
    using System.Web.Script.Serialization;

    public class WssUserInfoManager : IUserInfoManager<int>
    {
        #region Private fields

        SPList _userInfoList;
        IMapping _mapping;

        #endregion

        #region Constructors

        public WssUserInfoManager(SPWeb web, string userinfoListUrl, IMapping mapping)
        {
            _userInfoList = web.GetList(userinfoListUrl);
            _mapping = mapping;
        }

        #endregion

        #region Implementing methods

        public PersonMetadata GetUserInfo(int userId)
        {
            SPListItem userInfo = _userInfoList.GetItemById(userId);

            StringBuilder jsonPersonMetadata = new StringBuilder(100);
            jsonPersonMetadata.Append("{");
            // Each pair maps a PersonMetadata property name (Key) to a list field internal name
            // (Value). Fields the list lacks are left out, and their properties keep default
            // values.
            foreach (var mapping in _mapping.GetMapping())
            {
                if (_userInfoList.Fields.ContainsField(mapping.Value))
                {
                    string tmp = userInfo[mapping.Value] as string;
                    // The serializer quotes and escapes the value, and non-string or empty values
                    // become "". For example, Key "Title" with value Manager adds
                    // "Title":"Manager",.
                    jsonPersonMetadata.AppendFormat("\"{0}\":{1},", mapping.Key, new JavaScriptSerializer().Serialize(string.IsNullOrEmpty(tmp) ? string.Empty : tmp));
                }
            }
            // Drops the trailing comma. With no mapped fields the text is "{}", and every property
            // keeps its default.
            if(jsonPersonMetadata[jsonPersonMetadata.Length - 1] == ',')
            {
                jsonPersonMetadata.Remove(jsonPersonMetadata.Length - 1, 1);
            }
            jsonPersonMetadata.Append("}");

            var serializer = new JavaScriptSerializer();
            PersonMetadata ret = serializer.Deserialize<PersonMetadata>(jsonPersonMetadata.ToString());
            return ret;
        }
        #endregion
    }
}
