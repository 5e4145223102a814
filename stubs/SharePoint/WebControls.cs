// Stand-in for the SharePoint 2007 host (not the real product): the web controls of _layouts pages.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>Base of the application pages under _layouts.</summary>
    public class LayoutsPageBase : Page
    {
    }

    /// <summary>A literal whose text is HTML encoded when rendered.</summary>
    public class EncodedLiteral : Literal
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }
    }

    /// <summary>The hidden request digest field of a form.</summary>
    public class FormDigest : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" name=\"__REQUESTDIGEST\" value=\"" + Utilities.SPUtility.FormDigestValue() + "\" />");
        }
    }

    /// <summary>A labelled form row whose template holds the input controls.</summary>
    [ParseChildren(true)]
    public class InputFormControl : Control
    {
        public string LabelText { get; set; }
        public string ExampleText { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate Template_Control { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Template_Control != null)
            {
                Template_Control.InstantiateIn(this);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"ms-inputformcontrol\"><label>" + HttpUtility.HtmlEncode(LabelText) + "</label> ");
            RenderChildren(writer);
            if (!string.IsNullOrEmpty(ExampleText))
            {
                writer.Write(" <span class=\"ms-formdescription\">" + HttpUtility.HtmlEncode(ExampleText) + "</span>");
            }
            writer.Write("</div>");
        }
    }

    public class InputFormTextBox : TextBox
    {
    }

    public class PickerEntity
    {
        public string Key { get; set; }
        internal bool IsResolved { get; set; }
    }

    /// <summary>
    /// People picker: typed accounts, separated by ';' or ',', are resolved against the users of the
    /// current site when the page validates it.
    /// </summary>
    public class PeopleEditor : WebControl, IPostBackDataHandler
    {
        private ArrayList _entities = new ArrayList();

        internal string CommaSeparatedAccounts
        {
            get { return (string)ViewState["Accounts"] ?? string.Empty; }
            set { ViewState["Accounts"] = value; _entities = null; }
        }

        internal ArrayList Entities
        {
            get
            {
                if (_entities == null)
                {
                    _entities = new ArrayList(CommaSeparatedAccounts
                        .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(a => Resolve(new PickerEntity { Key = a.Trim() }))
                        .ToArray());
                }
                return _entities;
            }
        }

        public ArrayList ResolvedEntities
        {
            get { return new ArrayList(Entities.Cast<PickerEntity>().Where(e => e.IsResolved).ToArray()); }
        }

        public ArrayList Accounts
        {
            get { return new ArrayList(Entities.Cast<PickerEntity>().Where(e => e.IsResolved).Select(e => e.Key).ToArray()); }
        }

        public void UpdateEntities(ArrayList entities)
        {
            CommaSeparatedAccounts = string.Join(";", entities.Cast<PickerEntity>().Select(e => e.Key).ToArray());
        }

        public void Validate()
        {
            _entities = null;
        }

        /// <summary>Finds the typed account among the site's users by login or name.</summary>
        private static PickerEntity Resolve(PickerEntity entity)
        {
            SPContext context = SPContext.Current;
            if (context == null)
            {
                return entity;
            }
            foreach (SPListItem user in context.Web.UserInfoList.Items)
            {
                string login = user["Name"] as string;
                if (string.Equals(login, entity.Key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(user["Title"] as string, entity.Key, StringComparison.OrdinalIgnoreCase))
                {
                    entity.Key = login;
                    entity.IsResolved = true;
                }
            }
            return entity;
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey] ?? string.Empty;
            if (posted == CommaSeparatedAccounts)
            {
                return false;
            }
            CommaSeparatedAccounts = posted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, CommaSeparatedAccounts);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPartPage : Page
    {
    }
}
