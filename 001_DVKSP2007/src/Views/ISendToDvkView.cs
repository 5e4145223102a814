using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Microsoft.SharePoint.WebControls;

namespace DVK.SP2007.Views
{
    /// <summary>
    /// Base interface for all DVK Views
    /// </summary>
    public interface ISendToDvkView
    {
        /// <summary>
        /// Author of the document
        /// </summary>
        PeopleEditor Author { get; }

        /// <summary>
        /// Person or organization (company) that created the outgoing doc (based 
        /// on metadata field “created by” value)
        /// </summary>
        PeopleEditor Compilators { get; }

        /// <summary>
        /// holds SendDate (metadata)
        /// </summary>
        System.DateTime? SendDate { get; set; }

        /// <summary>
        /// comments (metadata)
        /// </summary>
        string Comments { get; }

        /// <summary>
        /// document language (metadata)
        /// </summary>
        string DocumentLanguage { get; }

        /// <summary>
        /// Holds document type (metadata)
        /// </summary>
        string DocumentType { get; }

        /// <summary>
        /// (single file checkin comments)
        /// </summary>
        string DocumentVersion { get; }

        /// <summary>
        /// holds DvkFolder (metadata)
        /// </summary>
        string DvkFolder { get; }

        /// <summary>
        /// holds DVK type from etalon database
        /// </summary>
        string DvkType { get; }

        /// <summary>
        /// holds MessageTitle metadata
        /// </summary>
        string MessageTitle { get; }

        /// <summary>
        /// indicates which organization to use
        /// </summary>
        bool UseAuthorAsCompany { get; }

        /// <summary>
        /// name of the document which should be send
        /// </summary>
        string DocumentName { get; }

        /// <summary>
        /// Holds SharePoint session.
        /// </summary>
        HttpSessionState Session { get; }

        /// <summary>
        /// Holds item url to which refer to. Source-s from query string.
        /// </summary>
        string ItemUrl { get; }

        /// <summary>
        /// Holds SharePoint list Id. Source-s from query string.
        /// </summary>
        string ListId { get;  }

        /// <summary>
        /// hash storing all errors occurred during execution
        /// </summary>
        Dictionary<string, string> Errors { get; }
        
        /// <summary>
        /// Show error
        /// </summary>
        /// <param name="text">Error name</param>
        /// <param name="data">Error details</param>
        void ShowError(string text, params object[] data);

        /// <summary>
        /// Show all errors
        /// </summary>
        void ShowErrors();

        /// <summary>
        /// redirects back to source
        /// </summary>
        void RedirectToSource();
    }
}
