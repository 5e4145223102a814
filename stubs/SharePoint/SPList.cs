// Stand-in for the SharePoint 2007 host (not the real product): lists, items, files and folders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint
{
    public enum SPFileSystemObjectType
    {
        Invalid = -1,
        File = 0,
        Folder = 1,
    }

    public class SPList
    {
        internal readonly SPWeb Web;
        private readonly string _id;

        internal SPList(SPWeb web, ListState state)
        {
            Web = web;
            _id = state.Id;
        }

        internal ListState State
        {
            get { return Web.Site.State.Lists.First(l => l.Id == _id); }
        }

        public Guid ID { get { return new Guid(_id); } }

        public string DefaultViewUrl
        {
            get { return "/" + State.Url + (State.IsLibrary ? "/Forms/AllItems.aspx" : "/AllItems.aspx"); }
        }

        public SPFolder RootFolder { get { return new SPFolder(this, State.Url); } }

        public SPFieldCollection Fields { get { return new SPFieldCollection(State.Fields); } }

        public SPContentTypeCollection ContentTypes { get { return new SPContentTypeCollection(State.ContentTypes); } }

        /// <summary>All items of the list and its folders, folders left out.</summary>
        public SPListItemCollection Items
        {
            get { return new SPListItemCollection(this, State.Items.Where(i => !i.IsFolder).Select(i => new SPListItem(this, i)).ToList()); }
        }

        public SPListItem GetItemById(int id)
        {
            ItemState state = State.Items.FirstOrDefault(i => i.Id == id);
            if (state == null)
            {
                throw new ArgumentException("Item does not exist: " + id);
            }
            return new SPListItem(this, state);
        }

        public SPListItemCollection GetItems(SPQuery query)
        {
            return new SPListItemCollection(this, query.Run(this));
        }

        internal SPListItem ItemOfPath(string path)
        {
            string folder = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : string.Empty;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            foreach (ItemState item in State.Items)
            {
                if (string.Equals(item.FolderUrl, folder, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(SPListItem.NameOf(item), name, StringComparison.OrdinalIgnoreCase))
                {
                    return new SPListItem(this, item);
                }
            }
            return null;
        }

        internal ItemState NewItemState(string folderUrl)
        {
            ItemState item = new ItemState { FolderUrl = folderUrl };
            ContentTypeState contentType = State.ContentTypes.FirstOrDefault();
            item.ContentTypeId = contentType == null ? null : contentType.Id;
            return item;
        }

        /// <summary>Gives the item its ID, creation data and place in the list.</summary>
        internal void AddItemState(ItemState item)
        {
            item.Id = State.NextId++;
            string now = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            SPUser user = item.IsFolder || State.Url == "_catalogs/users" ? null : Web.CurrentUser;
            string author = user == null ? null : user.ID + ";#" + user.Name;
            if (!item.Values.ContainsKey("Created")) item.Values["Created"] = now;
            if (!item.Values.ContainsKey("Modified")) item.Values["Modified"] = now;
            item.Values["Author"] = author;
            item.Values["Editor"] = author;
            State.Items.Add(item);
        }
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly SPList _list;
        private readonly List<SPListItem> _items;

        internal SPListItemCollection(SPList list, List<SPListItem> items)
        {
            _list = list;
            _items = items;
        }

        public int Count { get { return _items.Count; } }

        public SPListItem this[int index] { get { return _items[index]; } }

        /// <summary>A new item of the list; it is stored on its first Update.</summary>
        public SPListItem Add()
        {
            return new SPListItem(_list, _list.NewItemState(_list.State.Url)) { IsNew = true };
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class SPListItem
    {
        private readonly SPList _list;
        internal readonly ItemState State;
        internal bool IsNew { get; set; }
        private bool _modifiedSet;

        internal SPListItem(SPList list, ItemState state)
        {
            _list = list;
            State = state;
        }

        internal static string NameOf(ItemState item)
        {
            return item.FileName ?? item.Id + "_.000";
        }

        public int ID { get { return State.Id; } }

        public string Name { get { return NameOf(State); } }

        public string Title
        {
            get
            {
                string title = this["Title"] as string;
                return string.IsNullOrEmpty(title) && State.FileName != null ? State.FileName.Remove(State.FileName.Length - Path.GetExtension(State.FileName).Length) : title;
            }
        }

        /// <summary>Web-relative URL, for example "DvkInbox/file.ddoc".</summary>
        public string Url { get { return State.FolderUrl + "/" + Name; } }

        public SPList ParentList { get { return _list; } }

        public SPFieldCollection Fields { get { return _list.Fields; } }

        public SPFileSystemObjectType FileSystemObjectType
        {
            get { return State.IsFolder ? SPFileSystemObjectType.Folder : SPFileSystemObjectType.File; }
        }

        public SPFile File
        {
            get { return State.IsFolder || State.Content == null ? null : new SPFile(this); }
        }

        public SPContentType ContentType
        {
            get { return _list.ContentTypes[new SPContentTypeId(State.ContentTypeId ?? "0x01")]; }
        }

        public object this[string fieldName]
        {
            get
            {
                switch (fieldName)
                {
                    case "ID": return State.Id;
                    case "FileLeafRef": return Name;
                    case "FileRef": return "/" + Url;
                    case "ContentTypeId": return State.ContentTypeId;
                    case "ContentType": return ContentType == null ? null : ContentType.Name;
                    case "FSObjType": return State.IsFolder ? 1 : 0;
                    case "_UIVersionString": return State.Version + ".0";
                }
                FieldState field = FieldOf(fieldName);
                object value;
                State.Values.TryGetValue(field.Name, out value);
                return SPField.Convert(field.Type, value);
            }
            set
            {
                if (fieldName == "ContentTypeId")
                {
                    State.ContentTypeId = value == null ? null : value.ToString();
                    return;
                }
                FieldState field = FieldOf(fieldName);
                if (field.Name == "Modified")
                {
                    _modifiedSet = true;
                }
                object stored = SPField.Convert(field.Type, value);
                if (stored is DateTime)
                {
                    stored = ((DateTime)stored).ToString("o", CultureInfo.InvariantCulture);
                }
                State.Values[field.Name] = stored;
            }
        }

        private FieldState FieldOf(string fieldName)
        {
            FieldState field = _list.State.Fields.FirstOrDefault(f => f.Name == fieldName)
                               ?? _list.State.Fields.FirstOrDefault(f => f.Title == fieldName);
            if (field == null)
            {
                throw new ArgumentException("Value does not fall within the expected range. Field: " + fieldName);
            }
            return field;
        }

        public void Update()
        {
            Store(true);
        }

        public void UpdateOverwriteVersion()
        {
            Store(false);
        }

        private void Store(bool newVersion)
        {
            if (IsNew)
            {
                _list.AddItemState(State);
                IsNew = false;
            }
            else
            {
                List<ItemState> items = _list.State.Items;
                int index = items.FindIndex(i => i.Id == State.Id);
                if (index >= 0) items[index] = State; else items.Add(State);
                // Every Update of a stored item raises Version by one here, and overwriting a file
                // through SPFileCollection.Add does the same, whatever the list's versioning
                // setting, unlike SharePoint, where a new version is made only when versioning is
                // enabled on the list.
                if (newVersion) State.Version++;
            }
            if (!_modifiedSet)
            {
                State.Values["Modified"] = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            }
            _modifiedSet = false;
            _list.Web.Site.Save();
        }

        public void Delete()
        {
            string prefix = Url + "/";
            _list.State.Items.RemoveAll(i => i.Id == State.Id || (State.IsFolder && (i.FolderUrl + "/").StartsWith(prefix, StringComparison.OrdinalIgnoreCase)));
            _list.Web.Site.Save();
        }

        /// <summary>Copies the file with its field values to a full or server-relative URL.</summary>
        public void CopyTo(string destinationUrl)
        {
            string path = _list.Web.Relative(destinationUrl);
            SPList target = _list.Web.ListOfPath(path);
            if (target == null)
            {
                throw new ArgumentException("Destination is not in a list: " + destinationUrl);
            }
            ItemState copy = target.NewItemState(path.Substring(0, path.LastIndexOf('/')));
            copy.FileName = path.Substring(path.LastIndexOf('/') + 1);
            copy.ContentTypeId = State.ContentTypeId;
            copy.Content = State.Content;
            copy.Version = State.Version;
            foreach (KeyValuePair<string, object> value in State.Values)
            {
                copy.Values[value.Key] = value.Value;
            }
            SPListItem existing = target.ItemOfPath(path);
            if (existing != null)
            {
                target.State.Items.RemoveAll(i => i.Id == existing.ID);
            }
            target.AddItemState(copy);
            _list.Web.Site.Save();
        }
    }

    public class SPFile
    {
        private readonly SPListItem _item;

        internal SPFile(SPListItem item)
        {
            _item = item;
        }

        public string ServerRelativeUrl { get { return "/" + _item.Url; } }

        public SPListItem Item { get { return _item; } }

        public string UIVersionLabel { get { return _item.State.Version + ".0"; } }

        public SPUser Author
        {
            get
            {
                string author = _item.State.Values.ContainsKey("Author") ? _item.State.Values["Author"] as string : null;
                if (string.IsNullOrEmpty(author))
                {
                    return null;
                }
                return new SPUser(_item.ParentList.Web.UserInfoList.GetItemById(int.Parse(author.Substring(0, author.IndexOf(';')))));
            }
        }

        public byte[] OpenBinary()
        {
            return Convert.FromBase64String(_item.State.Content);
        }

        public Stream OpenBinaryStream()
        {
            return new MemoryStream(OpenBinary(), false);
        }
    }

    public class SPFolder
    {
        private readonly SPList _list;
        private readonly string _path;

        internal SPFolder(SPList list, string path)
        {
            _list = list;
            _path = path.Trim('/');
        }

        public string Name { get { return _path.Substring(_path.LastIndexOf('/') + 1); } }

        public string Url { get { return _path; } }

        public string ServerRelativeUrl { get { return "/" + _path; } }

        public Guid ContainingDocumentLibrary { get { return _list.ID; } }

        public SPFolderCollection SubFolders { get { return new SPFolderCollection(_list, _path); } }

        public SPFileCollection Files { get { return new SPFileCollection(_list, _path); } }

        public override string ToString()
        {
            return ServerRelativeUrl;
        }
    }

    public class SPFolderCollection : IEnumerable
    {
        private readonly SPList _list;
        private readonly string _path;

        internal SPFolderCollection(SPList list, string path)
        {
            _list = list;
            _path = path;
        }

        private IEnumerable<ItemState> Folders
        {
            get { return _list.State.Items.Where(i => i.IsFolder && string.Equals(i.FolderUrl, _path, StringComparison.OrdinalIgnoreCase)); }
        }

        public SPFolder Add(string strUrl)
        {
            string name = strUrl.Trim('/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            ItemState folder = _list.NewItemState(_path);
            folder.IsFolder = true;
            folder.FileName = name;
            folder.ContentTypeId = "0x0120";
            _list.AddItemState(folder);
            _list.Web.Site.Save();
            return new SPFolder(_list, _path + "/" + name);
        }

        public IEnumerator GetEnumerator()
        {
            return Folders.Select(f => new SPFolder(_list, _path + "/" + f.FileName)).ToList().GetEnumerator();
        }
    }

    public class SPFileCollection
    {
        private readonly SPList _list;
        private readonly string _path;

        internal SPFileCollection(SPList list, string path)
        {
            _list = list;
            _path = path;
        }

        public SPFile Add(string urlOfFile, byte[] file, Hashtable properties, bool overwrite)
        {
            string path = urlOfFile.Contains("/") ? _list.Web.Relative(urlOfFile) : _path + "/" + urlOfFile;
            SPListItem existing = _list.ItemOfPath(path);
            if (existing != null && !overwrite)
            {
                throw new SPException("A file with the name " + path + " already exists.");
            }
            ItemState item;
            if (existing != null)
            {
                item = existing.State;
                item.Version++;
            }
            else
            {
                item = _list.NewItemState(path.Substring(0, path.LastIndexOf('/')));
                item.FileName = path.Substring(path.LastIndexOf('/') + 1);
                _list.AddItemState(item);
            }
            item.Content = Convert.ToBase64String(file);
            SPListItem listItem = new SPListItem(_list, item);
            if (properties != null)
            {
                foreach (DictionaryEntry property in properties)
                {
                    listItem[(string)property.Key] = property.Value;
                }
            }
            _list.Web.Site.Save();
            return new SPFile(listItem);
        }

        public SPFile Add(string urlOfFile, byte[] file, bool overwrite)
        {
            return Add(urlOfFile, file, null, overwrite);
        }

        public SPFile Add(string urlOfFile, Stream file, Hashtable properties, bool overwrite)
        {
            MemoryStream bytes = new MemoryStream();
            file.CopyTo(bytes);
            return Add(urlOfFile, bytes.ToArray(), properties, overwrite);
        }
    }
}
