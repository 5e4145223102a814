/*
 * Maps each row of the dbo.dhl_message table to an object that LINQ to SQL can load, track and
 * write back, with one property per column and a one-to-many link to dhl_message_recipient rows
 * joined on dhl_message_id. Every column setter follows the same pattern: compare with the stored
 * value, raise PropertyChanging, store the value, then raise PropertyChanged with the property
 * name. A DataContext's change tracker can use these events to record edits. The recipient
 * collection is an EntitySet whose add and remove callbacks set or clear each recipient's
 * back-reference, so both sides of the link stay consistent.
 */
#pragma warning disable 1591

namespace DVK.SP2007.UniversalClient.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// LINQ to SQL's attribute-based mapping reads this attribute to bind the class to the
	/// dbo.dhl_message table, and reads the Column attributes below to bind each property to a
	/// column.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.dhl_message")]
	public class dhl_message : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance with an empty property name is reused for every
		/// PropertyChanging event. Listeners therefore learn only that this entity is about to
		/// change, not which property, and no new event object is allocated per set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _dhl_message_id;
		
		private int _is_incoming;
		
		private string _data;
		
		private string _title;
		
		private string _sender_org_code;
		
		private string _sender_org_name;
		
		private string _sender_person_code;
		
		private string _sender_name;
		
		private string _recipient_org_code;
		
		private string _recipient_org_name;
		
		private string _recipient_person_code;
		
		private string _recipient_name;
		
		private string _case_name;
		
		private string _dhl_folder_name;
		
		private int _sending_status_id;
		
		private int _unit_id;
		
		/// <summary>
		/// Nullable fields back columns declared without NOT NULL. Plain int fields back NOT NULL
		/// columns, so on a new entity they start at 0 rather than null.
		/// </summary>
		private System.Nullable<int> _dhl_id;
		
		private System.Nullable<System.DateTime> _sending_date;
		
		private System.Nullable<System.DateTime> _received_date;
		
		private System.Nullable<int> _local_item_id;
		
		private System.Nullable<int> _recipient_status_id;
		
		private string _fault_code;
		
		private string _fault_actor;
		
		private string _fault_string;
		
		private string _fault_detail;
		
		private System.Nullable<int> _status_update_needed;
		
		private string _metaxml;
		
		/// <summary>
		/// Created once in the constructor and never replaced; the setter of dhl_message_recipients
		/// only changes its contents.
		/// </summary>
		private EntitySet<dhl_message_recipient> _dhl_message_recipients;
		
		public dhl_message()
		{
			// Wires the attach and detach callbacks, so adding a recipient to this collection sets
			// that recipient's dhl_message to this entity, and removing one clears it.
			this._dhl_message_recipients = new EntitySet<dhl_message_recipient>(new Action<dhl_message_recipient>(this.attach_dhl_message_recipients), new Action<dhl_message_recipient>(this.detach_dhl_message_recipients));
		}
		
		/// <summary>
		/// Identity primary key filled by the database: IsDbGenerated marks the value as
		/// database-assigned, and AutoSync.OnInsert makes LINQ to SQL read the new key back into
		/// this property after the row is inserted. A new entity therefore holds 0 here until
		/// SubmitChanges inserts it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_message_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int dhl_message_id
		{
			get
			{
				return this._dhl_message_id;
			}
			set
			{
				// The guard means that assigning an equal value raises no events, so the tracker
				// does not record a change. For example, setting is_incoming from 1 to 1 does
				// nothing.
				if ((this._dhl_message_id != value))
				{
					// PropertyChanging fires before the field is overwritten, so a listener still
					// sees the old value at that point.
					this.SendPropertyChanging();
					this._dhl_message_id = value;
					this.SendPropertyChanged("dhl_message_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_is_incoming", DbType="Int NOT NULL")]
		public int is_incoming
		{
			get
			{
				return this._is_incoming;
			}
			set
			{
				if ((this._is_incoming != value))
				{
					this.SendPropertyChanging();
					this._is_incoming = value;
					this.SendPropertyChanged("is_incoming");
				}
			}
		}
		
		/// <summary>
		/// NText cannot be compared in SQL Server WHERE clauses, so UpdateCheck.Never leaves this
		/// column out of the optimistic concurrency check on update. CanBeNull=false matches the
		/// NOT NULL column, so a null string here is rejected when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_data", DbType="NText NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string data
		{
			get
			{
				return this._data;
			}
			set
			{
				if ((this._data != value))
				{
					this.SendPropertyChanging();
					this._data = value;
					this.SendPropertyChanged("data");
				}
			}
		}
		
		/// <summary>
		/// The setter does not check length. The 1000-character limit applies only in the database
		/// column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_title", DbType="NVarChar(1000)")]
		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				// String != compares text, not references, so assigning a different string object
				// with the same characters counts as unchanged and raises no events.
				if ((this._title != value))
				{
					this.SendPropertyChanging();
					this._title = value;
					this.SendPropertyChanged("title");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sender_org_code", DbType="NVarChar(20)")]
		public string sender_org_code
		{
			get
			{
				return this._sender_org_code;
			}
			set
			{
				if ((this._sender_org_code != value))
				{
					this.SendPropertyChanging();
					this._sender_org_code = value;
					this.SendPropertyChanged("sender_org_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sender_org_name", DbType="NVarChar(100)")]
		public string sender_org_name
		{
			get
			{
				return this._sender_org_name;
			}
			set
			{
				if ((this._sender_org_name != value))
				{
					this.SendPropertyChanging();
					this._sender_org_name = value;
					this.SendPropertyChanged("sender_org_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sender_person_code", DbType="NVarChar(20)")]
		public string sender_person_code
		{
			get
			{
				return this._sender_person_code;
			}
			set
			{
				if ((this._sender_person_code != value))
				{
					this.SendPropertyChanging();
					this._sender_person_code = value;
					this.SendPropertyChanged("sender_person_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sender_name", DbType="NVarChar(100)")]
		public string sender_name
		{
			get
			{
				return this._sender_name;
			}
			set
			{
				if ((this._sender_name != value))
				{
					this.SendPropertyChanging();
					this._sender_name = value;
					this.SendPropertyChanged("sender_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_org_code", DbType="NVarChar(20)")]
		public string recipient_org_code
		{
			get
			{
				return this._recipient_org_code;
			}
			set
			{
				if ((this._recipient_org_code != value))
				{
					this.SendPropertyChanging();
					this._recipient_org_code = value;
					this.SendPropertyChanged("recipient_org_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_org_name", DbType="NVarChar(100)")]
		public string recipient_org_name
		{
			get
			{
				return this._recipient_org_name;
			}
			set
			{
				if ((this._recipient_org_name != value))
				{
					this.SendPropertyChanging();
					this._recipient_org_name = value;
					this.SendPropertyChanged("recipient_org_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_person_code", DbType="NVarChar(20)")]
		public string recipient_person_code
		{
			get
			{
				return this._recipient_person_code;
			}
			set
			{
				if ((this._recipient_person_code != value))
				{
					this.SendPropertyChanging();
					this._recipient_person_code = value;
					this.SendPropertyChanged("recipient_person_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_name", DbType="NVarChar(100)")]
		public string recipient_name
		{
			get
			{
				return this._recipient_name;
			}
			set
			{
				if ((this._recipient_name != value))
				{
					this.SendPropertyChanging();
					this._recipient_name = value;
					this.SendPropertyChanged("recipient_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_case_name", DbType="NVarChar(250)")]
		public string case_name
		{
			get
			{
				return this._case_name;
			}
			set
			{
				if ((this._case_name != value))
				{
					this.SendPropertyChanging();
					this._case_name = value;
					this.SendPropertyChanged("case_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_folder_name", DbType="NVarChar(1000)")]
		public string dhl_folder_name
		{
			get
			{
				return this._dhl_folder_name;
			}
			set
			{
				if ((this._dhl_folder_name != value))
				{
					this.SendPropertyChanging();
					this._dhl_folder_name = value;
					this.SendPropertyChanged("dhl_folder_name");
				}
			}
		}
		
		/// <summary>
		/// A NOT NULL int column; an entity created in code and never assigned a value here is
		/// stored with 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sending_status_id", DbType="Int NOT NULL")]
		public int sending_status_id
		{
			get
			{
				return this._sending_status_id;
			}
			set
			{
				if ((this._sending_status_id != value))
				{
					this.SendPropertyChanging();
					this._sending_status_id = value;
					this.SendPropertyChanged("sending_status_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_unit_id", DbType="Int NOT NULL")]
		public int unit_id
		{
			get
			{
				return this._unit_id;
			}
			set
			{
				if ((this._unit_id != value))
				{
					this.SendPropertyChanging();
					this._unit_id = value;
					this.SendPropertyChanged("unit_id");
				}
			}
		}
		
		/// <summary>
		/// Nullable column. The comparison treats null and 0 as different, so changing null to 0
		/// raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_id", DbType="Int")]
		public System.Nullable<int> dhl_id
		{
			get
			{
				return this._dhl_id;
			}
			set
			{
				if ((this._dhl_id != value))
				{
					this.SendPropertyChanging();
					this._dhl_id = value;
					this.SendPropertyChanged("dhl_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sending_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> sending_date
		{
			get
			{
				return this._sending_date;
			}
			set
			{
				// Lifted != on Nullable<DateTime> returns false when both values are null, and
				// true when only one side is null.
				if ((this._sending_date != value))
				{
					this.SendPropertyChanging();
					this._sending_date = value;
					this.SendPropertyChanged("sending_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_received_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> received_date
		{
			get
			{
				return this._received_date;
			}
			set
			{
				if ((this._received_date != value))
				{
					this.SendPropertyChanging();
					this._received_date = value;
					this.SendPropertyChanged("received_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_local_item_id", DbType="Int")]
		public System.Nullable<int> local_item_id
		{
			get
			{
				return this._local_item_id;
			}
			set
			{
				if ((this._local_item_id != value))
				{
					this.SendPropertyChanging();
					this._local_item_id = value;
					this.SendPropertyChanged("local_item_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_status_id", DbType="Int")]
		public System.Nullable<int> recipient_status_id
		{
			get
			{
				return this._recipient_status_id;
			}
			set
			{
				if ((this._recipient_status_id != value))
				{
					this.SendPropertyChanging();
					this._recipient_status_id = value;
					this.SendPropertyChanged("recipient_status_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fault_code", DbType="NVarChar(50)")]
		public string fault_code
		{
			get
			{
				return this._fault_code;
			}
			set
			{
				if ((this._fault_code != value))
				{
					this.SendPropertyChanging();
					this._fault_code = value;
					this.SendPropertyChanged("fault_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fault_actor", DbType="NVarChar(250)")]
		public string fault_actor
		{
			get
			{
				return this._fault_actor;
			}
			set
			{
				if ((this._fault_actor != value))
				{
					this.SendPropertyChanging();
					this._fault_actor = value;
					this.SendPropertyChanged("fault_actor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fault_string", DbType="NVarChar(500)")]
		public string fault_string
		{
			get
			{
				return this._fault_string;
			}
			set
			{
				if ((this._fault_string != value))
				{
					this.SendPropertyChanging();
					this._fault_string = value;
					this.SendPropertyChanged("fault_string");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fault_detail", DbType="NVarChar(2000)")]
		public string fault_detail
		{
			get
			{
				return this._fault_detail;
			}
			set
			{
				if ((this._fault_detail != value))
				{
					this.SendPropertyChanging();
					this._fault_detail = value;
					this.SendPropertyChanged("fault_detail");
				}
			}
		}
		
		/// <summary>
		/// Nullable int column; the setter applies no range check, so any int or null is stored as
		/// given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status_update_needed", DbType="Int")]
		public System.Nullable<int> status_update_needed
		{
			get
			{
				return this._status_update_needed;
			}
			set
			{
				if ((this._status_update_needed != value))
				{
					this.SendPropertyChanging();
					this._status_update_needed = value;
					this.SendPropertyChanged("status_update_needed");
				}
			}
		}
		
		/// <summary>
		/// Another NText column, left out of the concurrency check for the same reason as data.
		/// Unlike data, it accepts null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_metaxml", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string metaxml
		{
			get
			{
				return this._metaxml;
			}
			set
			{
				if ((this._metaxml != value))
				{
					this.SendPropertyChanging();
					this._metaxml = value;
					this.SendPropertyChanged("metaxml");
				}
			}
		}
		
		/// <summary>
		/// Both ThisKey and OtherKey name dhl_message_id, so this collection holds recipient rows
		/// whose dhl_message_id equals this message's key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="dhl_message_dhl_message_recipient", Storage="_dhl_message_recipients", ThisKey="dhl_message_id", OtherKey="dhl_message_id")]
		public EntitySet<dhl_message_recipient> dhl_message_recipients
		{
			get
			{
				return this._dhl_message_recipients;
			}
			set
			{
				// Assign replaces the contents of the existing EntitySet with the given sequence,
				// and the attach and detach callbacks run for items added or removed. The
				// EntitySet instance itself stays the same.
				this._dhl_message_recipients.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Always passes the shared empty-name event args, whatever property is changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, this creates new event args with the actual property name
		/// on each call, so PropertyChanged listeners can tell which property changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a recipient is added to dhl_message_recipients. It raises PropertyChanging on
		/// this message before pointing the recipient's dhl_message at it.
		/// </summary>
		private void attach_dhl_message_recipients(dhl_message_recipient entity)
		{
			this.SendPropertyChanging();
			entity.dhl_message = this;
		}
		
		/// <summary>
		/// Runs when a recipient is removed from the collection. It sets that recipient's
		/// dhl_message to null, which clears the link from the recipient's side.
		/// </summary>
		private void detach_dhl_message_recipients(dhl_message_recipient entity)
		{
			this.SendPropertyChanging();
			entity.dhl_message = null;
		}
	}
}
#pragma warning restore 1591
