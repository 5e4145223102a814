/*
 * Shows a list of mapped metadata entries in a ListView. The entries come from a provider that the
 * hosting page sets, along with a mapping level and an identifier. The list is bound on the first
 * load and again whenever RefreshMetadata is called.
 */
namespace DVK.SP2007.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using static DVK.SP2007.Constants.Fields;
    public class MappedMetadataViewer : System.Web.UI.UserControl
    {
        #region Controls

        protected ListView listMappedMetadata;

        #endregion

        #region Public properties

        public DvkMappingLevel.DvkMappingLevelChoices MappingLevel { get; set; }
        public string Identifier { get; set; }
        public IMappedMetadataProvider MappedMetadataProvider { get; set; }

        #endregion

        #region Pages events

        protected void Page_Load(object sender, EventArgs e)
        {         
            // The list is bound only on the first request and never rebound here on postbacks, so
            // a host that changes the properties must call RefreshMetadata itself.
            if(!Page.IsPostBack)
            {
                RefreshMetadata();
            }                
        }

        #endregion

        #region Public methods

        public void RefreshMetadata()
        {
            var mappedMetadata = new List<MappedMetadata>();
            // Without a provider an empty list is still bound, rather than the bind being skipped.
            if(MappedMetadataProvider != null)
            {
                mappedMetadata = MappedMetadataProvider.GetMappedMetada(MappingLevel, Identifier);
            }
            listMappedMetadata.DataSource = mappedMetadata;
            listMappedMetadata.DataBind();
        }
        #endregion
    }
}
