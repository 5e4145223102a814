/*
 * Turns a JSON object string given at construction into a string-to-string dictionary, parsing it
 * again on each GetMapping call. A null or empty string throws DvkException. For example,
 * '{"a":"b"}' yields one entry, "a" mapped to "b".
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Xml.Serialization;
using IXNENOR.SP2007.Moss;

namespace DVK.SP2007
{
  public class UserInfoFieldMapping : IMapping
  {
    private string _fieldMapping;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserInfoFieldMapping"/> class.
    /// </summary>
    /// <param name="fieldMapping">The field mapping.</param>
    public UserInfoFieldMapping(string fieldMapping)
    {
      _fieldMapping = fieldMapping;
    }

    public Dictionary<string, string> GetMapping()
    {
      if (string.IsNullOrEmpty(_fieldMapping))
      {
        throw new DvkException("Field mapping string is empty or null.");
      }

      var j = new JavaScriptSerializer();
      var mapping = j.Deserialize<Dictionary<string, string>>(_fieldMapping);
      return mapping;
    }
  }
}
