// Stand-in for the SharePoint 2007 host (not the real product): the host's own side that the example
// and the tests need - create a site from the team site template, activate and deactivate a feature
// from its XML under the setup folder, and run the registered timer jobs once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public static class SPStandInHost
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/sharepoint/";

        private static readonly string[][] BaseColumns =
        {
            new[] { "Title", "Text", "Title", "Base Columns" },
            new[] { "Created", "DateTime", "Created", "Base Columns" },
            new[] { "Modified", "DateTime", "Modified", "Base Columns" },
            new[] { "Author", "User", "Created By", "Base Columns" },
            new[] { "Editor", "User", "Modified By", "Base Columns" },
            new[] { "Comments", "Note", "Comments", "Core Document Columns" },
            new[] { "DateCreated", "DateTime", "Date Created", "Core Document Columns" },
            new[] { "FirstName", "Text", "First Name", "Core Contact and Calendar Columns" },
            new[] { "LastName", "Text", "Last Name", "Core Contact and Calendar Columns" },
            new[] { "Email", "Text", "E-Mail", "Core Contact and Calendar Columns" },
            new[] { "JobTitle", "Text", "Job Title", "Core Contact and Calendar Columns" },
            new[] { "Department", "Text", "Department", "Core Contact and Calendar Columns" },
            new[] { "WorkPhone", "Text", "Business Phone", "Core Contact and Calendar Columns" },
        };

        private static readonly string[] UserInfoColumns = { "Name", "Title", "EMail", "FirstName", "LastName", "JobTitle", "Department", "WorkPhone", "UserName" };

        /// <summary>Creates a team site: site columns, a Shared Documents library and the user information list.</summary>
        public static SPSite CreateSite(string url, string zonePath)
        {
            SiteState state = new SiteState { Url = new Uri(url).GetLeftPart(UriPartial.Authority), ZonePath = Path.GetFullPath(zonePath) };
            Directory.CreateDirectory(Path.Combine(state.ZonePath, "App_GlobalResources"));
            foreach (string[] column in BaseColumns)
            {
                state.Fields.Add(new FieldState { Id = Guid.NewGuid().ToString("B"), Name = column[0], Type = column[1], Title = column[2], Group = column[3] });
            }
            state.ContentTypes.Add(new ContentTypeState { Id = "0x01", Name = "Item", Group = "List Content Types", FieldNames = { "Title" } });
            state.ContentTypes.Add(new ContentTypeState { Id = "0x0101", Name = "Document", Group = "Document Content Types", FieldNames = { "Title" } });
            AddList(state, "Shared Documents", true);
            ListState users = AddList(state, "_catalogs/users", false);
            foreach (string column in UserInfoColumns.Skip(2))
            {
                users.Fields.Add(new FieldState { Name = column, Type = "Text", Title = column });
            }
            users.Fields.Add(new FieldState { Name = "Name", Type = "Text", Title = "Account" });
            state.Save();
            return new SPSite(state);
        }

        private static ListState AddList(SiteState site, string url, bool isLibrary)
        {
            ListState list = new ListState { Id = Guid.NewGuid().ToString(), Url = url, IsLibrary = isLibrary };
            foreach (string name in new[] { "Title", "Created", "Modified", "Author", "Editor" })
            {
                list.Fields.Add(Copy(site.Fields.First(f => f.Name == name)));
            }
            if (isLibrary)
            {
                list.Fields.Add(new FieldState { Name = "FileLeafRef", Type = "File", Title = "Name" });
            }
            BindContentType(site, list, isLibrary ? "0x0101" : "0x01");
            site.Lists.Add(list);
            return list;
        }

        private static FieldState Copy(FieldState field)
        {
            return new FieldState { Id = field.Id, Name = field.Name, Title = field.Title, Type = field.Type, Group = field.Group };
        }

        private static void BindContentType(SiteState site, ListState list, string contentTypeId)
        {
            ContentTypeState contentType = site.ContentTypes.First(c => c.Id.Equals(contentTypeId, StringComparison.OrdinalIgnoreCase));
            list.ContentTypes.RemoveAll(c => c.Id == contentType.Id);
            list.ContentTypes.Add(new ContentTypeState { Id = contentType.Id, Name = contentType.Name, Group = contentType.Group, FieldNames = contentType.FieldNames.ToList() });
            foreach (string name in contentType.FieldNames.Where(n => list.Fields.All(f => f.Name != n)))
            {
                list.Fields.Add(Copy(site.Fields.First(f => f.Name == name)));
            }
        }

        /// <summary>Adds a user to the site's user information list with the given field values.</summary>
        public static SPUser AddUser(SPSite site, string login, IDictionary<string, string> fields)
        {
            SPUser user = site.RootWeb.EnsureUser(login);
            SPListItem item = site.RootWeb.UserInfoList.GetItemById(user.ID);
            foreach (KeyValuePair<string, string> field in fields)
            {
                item[field.Key] = field.Value;
            }
            item.Update();
            return user;
        }

        private static XElement FeatureXml(string featureName)
        {
            return XElement.Load(Path.Combine(StandInSettings.SetupPath, "TEMPLATE", "FEATURES", featureName, "feature.xml"));
        }

        private static SPFeatureReceiverProperties Properties(SPSite site, XElement feature)
        {
            SPFeatureDefinition definition = new SPFeatureDefinition
            {
                Scope = (SPFeatureScope)Enum.Parse(typeof(SPFeatureScope), (string)feature.Attribute("Scope")),
            };
            foreach (XElement property in feature.Descendants(Ns + "Property"))
            {
                definition.Properties.Add(new SPFeatureProperty((string)property.Attribute("Key"), (string)property.Attribute("Value")));
            }
            // Parent is the root web for Web scope and the site for every other scope, where
            // SharePoint gives an SPWebApplication or SPFarm for those scopes.
            object parent = definition.Scope == SPFeatureScope.Web ? (object)site.RootWeb : site;
            return new SPFeatureReceiverProperties { Definition = definition, Feature = new SPFeature { Parent = parent, Definition = definition } };
        }

        private static SPFeatureReceiver Receiver(XElement feature)
        {
            string assembly = (string)feature.Attribute("ReceiverAssembly");
            if (string.IsNullOrEmpty(assembly))
            {
                return null;
            }
            // Loads the receiver assembly by its simple name only, ignoring version and public key
            // token, where SharePoint loads the full strong name.
            Type type = Assembly.Load(new AssemblyName(assembly).Name).GetType((string)feature.Attribute("ReceiverClass"), true);
            return (SPFeatureReceiver)Activator.CreateInstance(type);
        }

        /// <summary>Provisions the feature's element manifests, then calls its receiver's FeatureActivated.</summary>
        public static void ActivateFeature(SPSite site, string featureName)
        {
            XElement feature = FeatureXml(featureName);
            string folder = Path.Combine(StandInSettings.SetupPath, "TEMPLATE", "FEATURES", featureName);
            foreach (XElement manifest in feature.Descendants(Ns + "ElementManifest"))
            {
                Provision(site, XElement.Load(Path.Combine(folder, (string)manifest.Attribute("Location"))));
            }
            site.Save();
            SPFeatureReceiver receiver = Receiver(feature);
            if (receiver != null)
            {
                receiver.FeatureActivated(Properties(site, feature));
            }
        }

        /// <summary>Calls the feature receiver's FeatureDeactivating.</summary>
        public static void DeactivateFeature(SPSite site, string featureName)
        {
            XElement feature = FeatureXml(featureName);
            SPFeatureReceiver receiver = Receiver(feature);
            if (receiver != null)
            {
                receiver.FeatureDeactivating(Properties(site, feature));
            }
        }

        private static void Provision(SPSite site, XElement elements)
        {
            SiteState state = site.State;
            foreach (XElement field in elements.Elements(Ns + "Field"))
            {
                string name = (string)field.Attribute("Name");
                state.Fields.RemoveAll(f => f.Name == name);
                state.Fields.Add(new FieldState
                {
                    Id = (string)field.Attribute("ID"),
                    Name = name,
                    Title = Resolve((string)field.Attribute("DisplayName")),
                    Type = (string)field.Attribute("Type"),
                    Group = Resolve((string)field.Attribute("Group")),
                });
            }
            foreach (XElement contentType in elements.Elements(Ns + "ContentType"))
            {
                string id = (string)contentType.Attribute("ID");
                state.ContentTypes.RemoveAll(c => c.Id == id);
                state.ContentTypes.Add(new ContentTypeState
                {
                    Id = id,
                    Name = Resolve((string)contentType.Attribute("Name")),
                    Group = Resolve((string)contentType.Attribute("Group")),
                    FieldNames = new[] { "Title" }.Concat(contentType.Descendants(Ns + "FieldRef").Select(f => (string)f.Attribute("Name"))).Distinct().ToList(),
                });
            }
            foreach (XElement instance in elements.Elements(Ns + "ListInstance"))
            {
                string url = (string)instance.Attribute("Url");
                if (state.Lists.All(l => l.Url != url))
                {
                    AddList(state, url, (string)instance.Attribute("TemplateType") == "101");
                }
            }
            foreach (XElement binding in elements.Elements(Ns + "ContentTypeBinding"))
            {
                ListState list = state.Lists.First(l => l.Url == (string)binding.Attribute("ListUrl"));
                BindContentType(state, list, (string)binding.Attribute("ContentTypeId"));
            }
            foreach (XElement instance in elements.Elements(Ns + "ListInstance"))
            {
                ListState listState = state.Lists.First(l => l.Url == (string)instance.Attribute("Url"));
                if (listState.Items.Count > 0)
                {
                    continue;
                }
                SPList list = new SPList(site.RootWeb, listState);
                foreach (XElement row in instance.Descendants(Ns + "Row"))
                {
                    SPListItem item = list.Items.Add();
                    foreach (XElement value in row.Elements(Ns + "Field"))
                    {
                        item[(string)value.Attribute("Name")] = value.Value;
                    }
                    item.State.ContentTypeId = listState.ContentTypes.Last().Id;
                    item.Update();
                }
            }
        }

        /// <summary>Gives the text of a "$Resources:File,Key;" expression from the setup folder's resources.</summary>
        private static string Resolve(string text)
        {
            if (text == null || !text.StartsWith("$Resources:", StringComparison.Ordinal))
            {
                return text;
            }
            string[] parts = text.Substring("$Resources:".Length).TrimEnd(';').Split(',');
            string file = Path.Combine(StandInSettings.SetupPath, "Resources", parts[0] + ".resx");
            XElement value = XElement.Load(file).Elements("data").FirstOrDefault(d => (string)d.Attribute("name") == parts[1]);
            return value == null ? parts[1] : value.Element("value").Value;
        }

        /// <summary>Runs every timer job registered in the site's web application once, as the timer service would.</summary>
        public static void RunJobs(SPSite site)
        {
            // Runs each job once, whatever its Schedule, and passes Guid.Empty as the target
            // instance. The SharePoint timer service runs jobs on their schedules and passes the
            // target's id, such as the content database's for a ContentDatabase lock.
            foreach (SPJobDefinition job in site.WebApplication.JobDefinitions)
            {
                job.Execute(Guid.Empty);
            }
        }
    }
}
