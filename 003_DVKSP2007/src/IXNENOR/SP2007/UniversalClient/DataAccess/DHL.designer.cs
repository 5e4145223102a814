#pragma warning disable 1591

namespace DVK.SP2007.UniversalClient.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.dhl_settings_folders")]
	public class dhl_settings_folder : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private int _dhl_settings_id;
		
		private string _folder_name;
		
		private EntityRef<dhl_setting> _dhl_setting;
		
		public dhl_settings_folder()
		{
			this._dhl_setting = default(EntityRef<dhl_setting>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_settings_id", DbType="Int NOT NULL")]
		public int dhl_settings_id
		{
			get
			{
				return this._dhl_settings_id;
			}
			set
			{
				if ((this._dhl_settings_id != value))
				{
					if (this._dhl_setting.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._dhl_settings_id = value;
					this.SendPropertyChanged("dhl_settings_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_folder_name", DbType="NVarChar(4000)")]
		public string folder_name
		{
			get
			{
				return this._folder_name;
			}
			set
			{
				if ((this._folder_name != value))
				{
					this.SendPropertyChanging();
					this._folder_name = value;
					this.SendPropertyChanged("folder_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="dhl_setting_dhl_settings_folder", Storage="_dhl_setting", ThisKey="dhl_settings_id", OtherKey="id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public dhl_setting dhl_setting
		{
			get
			{
				return this._dhl_setting.Entity;
			}
			set
			{
				dhl_setting previousValue = this._dhl_setting.Entity;
				if (((previousValue != value) 
							|| (this._dhl_setting.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._dhl_setting.Entity = null;
						previousValue.dhl_settings_folders.Remove(this);
					}
					this._dhl_setting.Entity = value;
					if ((value != null))
					{
						value.dhl_settings_folders.Add(this);
						this._dhl_settings_id = value.id;
					}
					else
					{
						this._dhl_settings_id = default(int);
					}
					this.SendPropertyChanged("dhl_setting");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.dhl_message_recipient")]
	public class dhl_message_recipient : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _dhl_message_id;
		
		private string _recipient_org_code;
		
		private string _recipient_org_name;
		
		private string _recipient_person_code;
		
		private string _recipient_name;
		
		private System.Nullable<System.DateTime> _sending_date;
		
		private System.Nullable<System.DateTime> _received_date;
		
		private int _sending_status_id;
		
		private System.Nullable<int> _recipient_status_id;
		
		private string _fault_code;
		
		private string _fault_actor;
		
		private string _fault_string;
		
		private string _fault_detail;
		
		private string _metaxml;
		
		private EntityRef<dhl_message> _dhl_message;
		
		public dhl_message_recipient()
		{
			this._dhl_message = default(EntityRef<dhl_message>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_message_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int dhl_message_id
		{
			get
			{
				return this._dhl_message_id;
			}
			set
			{
				if ((this._dhl_message_id != value))
				{
					if (this._dhl_message.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._dhl_message_id = value;
					this.SendPropertyChanged("dhl_message_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_org_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_person_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sending_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> sending_date
		{
			get
			{
				return this._sending_date;
			}
			set
			{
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="dhl_message_dhl_message_recipient", Storage="_dhl_message", ThisKey="dhl_message_id", OtherKey="dhl_message_id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public dhl_message dhl_message
		{
			get
			{
				return this._dhl_message.Entity;
			}
			set
			{
				dhl_message previousValue = this._dhl_message.Entity;
				if (((previousValue != value) 
							|| (this._dhl_message.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._dhl_message.Entity = null;
						previousValue.dhl_message_recipients.Remove(this);
					}
					this._dhl_message.Entity = value;
					if ((value != null))
					{
						value.dhl_message_recipients.Add(this);
						this._dhl_message_id = value.dhl_message_id;
					}
					else
					{
						this._dhl_message_id = default(int);
					}
					this.SendPropertyChanged("dhl_message");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.dhl_organization")]
	public class dhl_organization : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _org_code;
		
		private string _org_name;
		
		private int _dhl_capable;
		
		private int _dhl_direct_capable;

        private string _dhl_direct_producer_name;
		
		public dhl_organization()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_org_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string org_code
		{
			get
			{
				return this._org_code;
			}
			set
			{
				if ((this._org_code != value))
				{
					this.SendPropertyChanging();
					this._org_code = value;
					this.SendPropertyChanged("org_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_org_name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string org_name
		{
			get
			{
				return this._org_name;
			}
			set
			{
				if ((this._org_name != value))
				{
					this.SendPropertyChanging();
					this._org_name = value;
					this.SendPropertyChanged("org_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_capable", DbType="Int NOT NULL")]
		public int dhl_capable
		{
			get
			{
				return this._dhl_capable;
			}
			set
			{
				if ((this._dhl_capable != value))
				{
					this.SendPropertyChanging();
					this._dhl_capable = value;
					this.SendPropertyChanged("dhl_capable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_direct_capable", DbType="Int NOT NULL")]
		public int dhl_direct_capable
		{
			get
			{
				return this._dhl_direct_capable;
			}
			set
			{
				if ((this._dhl_direct_capable != value))
				{
					this.SendPropertyChanging();
					this._dhl_direct_capable = value;
					this.SendPropertyChanged("dhl_direct_capable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_direct_producer_name", DbType="NVarChar(50)")]
		public string dhl_direct_producer_name
		{
			get
			{
				return this._dhl_direct_producer_name;
			}
			set
			{
				if ((this._dhl_direct_producer_name != value))
				{
					this.SendPropertyChanging();
					this._dhl_direct_producer_name = value;
					this.SendPropertyChanged("dhl_direct_producer_name");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.dhl_settings")]
	public class dhl_setting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private string _institution_code;
		
		private string _institution_name;
		
		private string _personal_id_code;
		
		private int _unit_id;
		
		private EntitySet<dhl_settings_folder> _dhl_settings_folders;
		
		public dhl_setting()
		{
			this._dhl_settings_folders = new EntitySet<dhl_settings_folder>(new Action<dhl_settings_folder>(this.attach_dhl_settings_folders), new Action<dhl_settings_folder>(this.detach_dhl_settings_folders));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_institution_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		public string institution_code
		{
			get
			{
				return this._institution_code;
			}
			set
			{
				if ((this._institution_code != value))
				{
					this.SendPropertyChanging();
					this._institution_code = value;
					this.SendPropertyChanged("institution_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_institution_name", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string institution_name
		{
			get
			{
				return this._institution_name;
			}
			set
			{
				if ((this._institution_name != value))
				{
					this.SendPropertyChanging();
					this._institution_name = value;
					this.SendPropertyChanged("institution_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_personal_id_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		public string personal_id_code
		{
			get
			{
				return this._personal_id_code;
			}
			set
			{
				if ((this._personal_id_code != value))
				{
					this.SendPropertyChanging();
					this._personal_id_code = value;
					this.SendPropertyChanged("personal_id_code");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="dhl_setting_dhl_settings_folder", Storage="_dhl_settings_folders", ThisKey="id", OtherKey="dhl_settings_id")]
		public EntitySet<dhl_settings_folder> dhl_settings_folders
		{
			get
			{
				return this._dhl_settings_folders;
			}
			set
			{
				this._dhl_settings_folders.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_dhl_settings_folders(dhl_settings_folder entity)
		{
			this.SendPropertyChanging();
			entity.dhl_setting = this;
		}
		
		private void detach_dhl_settings_folders(dhl_settings_folder entity)
		{
			this.SendPropertyChanging();
			entity.dhl_setting = null;
		}
	}
	
	public class Get_DhlMessagesResult
	{
		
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
		
		public Get_DhlMessagesResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_message_id", DbType="Int NOT NULL")]
		public int dhl_message_id
		{
			get
			{
				return this._dhl_message_id;
			}
			set
			{
				if ((this._dhl_message_id != value))
				{
					this._dhl_message_id = value;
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
					this._is_incoming = value;
				}
			}
		}
		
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
					this._data = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_title", DbType="NVarChar(1000)")]
		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				if ((this._title != value))
				{
					this._title = value;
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
					this._sender_org_code = value;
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
					this._sender_org_name = value;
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
					this._sender_person_code = value;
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
					this._sender_name = value;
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
					this._recipient_org_code = value;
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
					this._recipient_org_name = value;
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
					this._recipient_person_code = value;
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
					this._recipient_name = value;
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
					this._case_name = value;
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
					this._dhl_folder_name = value;
				}
			}
		}
		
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
					this._sending_status_id = value;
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
					this._unit_id = value;
				}
			}
		}
		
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
					this._dhl_id = value;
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
				if ((this._sending_date != value))
				{
					this._sending_date = value;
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
					this._received_date = value;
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
					this._local_item_id = value;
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
					this._recipient_status_id = value;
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
					this._fault_code = value;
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
					this._fault_actor = value;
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
					this._fault_string = value;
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
					this._fault_detail = value;
				}
			}
		}
		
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
					this._status_update_needed = value;
				}
			}
		}
		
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
					this._metaxml = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
