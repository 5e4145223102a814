#pragma warning disable 1591

namespace DVK.SP2007.UniversalClient.DataAccess
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="UK")]
	public class UniversalClientDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    	public UniversalClientDataContext() : 
    			base(global::DVK.SP2007.UniversalClient.Properties.Settings.Default.UKConnectionString, mappingSource)
        {
		}
		
		public UniversalClientDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UniversalClientDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UniversalClientDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public UniversalClientDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<dhl_message> dhl_messages
		{
			get
			{
				return this.GetTable<dhl_message>();
			}
		}
		
		public System.Data.Linq.Table<dhl_settings_folder> dhl_settings_folders
		{
			get
			{
				return this.GetTable<dhl_settings_folder>();
			}
		}
		
		public System.Data.Linq.Table<dhl_message_recipient> dhl_message_recipients
		{
			get
			{
				return this.GetTable<dhl_message_recipient>();
			}
		}
		
		public System.Data.Linq.Table<dhl_organization> dhl_organizations
		{
			get
			{
				return this.GetTable<dhl_organization>();
			}
		}
		
		public System.Data.Linq.Table<dhl_setting> dhl_settings
		{
			get
			{
				return this.GetTable<dhl_setting>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Get_DhlMessages")]
		public ISingleResult<Get_DhlMessagesResult> Get_DhlMessages([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> incoming, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> unit_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_update_needed)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), incoming, status_id, unit_id, status_update_needed);
			return ((ISingleResult<Get_DhlMessagesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Get_DhlMessageRecipients")]
		public ISingleResult<Get_DhlMessageRecipientsResult> Get_DhlMessageRecipients([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> message_id)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), message_id);
			return ((ISingleResult<Get_DhlMessageRecipientsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Get_DhlSettings")]
		public ISingleResult<Get_DhlSettingsResult> Get_DhlSettings()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((ISingleResult<Get_DhlSettingsResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Save_DhlMessageRecipient")]
		public int Save_DhlMessageRecipient([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> dhl_message_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_org_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_org_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_person_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> sending_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> received_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> sending_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> recipient_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string fault_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(250)")] string fault_actor, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(500)")] string fault_string, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(2000)")] string fault_detail, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string metaxml)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), dhl_message_id, recipient_org_code, recipient_org_name, recipient_person_code, recipient_name, sending_date, received_date, sending_status_id, recipient_status_id, fault_code, fault_actor, fault_string, fault_detail, metaxml);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Update_DhlMessageStatus")]
		public int Update_DhlMessageStatus([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> dhl_message_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_id)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), dhl_message_id, status_id);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Update_DhlMsgStatusUpdateNeed")]
		public int Update_DhlMsgStatusUpdateNeed([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> message_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_update_needed)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), message_id, status_update_needed);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Update_DhlMessage")]
		public int Update_DhlMessage([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> is_incoming, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string data, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> dhl_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string title, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string sender_org_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string sender_org_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string sender_person_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string sender_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_org_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_org_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_person_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(250)")] string case_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string dhl_folder_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> sending_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> unit_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> sending_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> received_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> local_item_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> recipient_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string fault_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(250)")] string fault_actor, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(500)")] string fault_string, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(2000)")] string fault_detail, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_update_needed, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string metaxml)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), id, is_incoming, data, dhl_id, title, sender_org_code, sender_org_name, sender_person_code, sender_name, recipient_org_code, recipient_org_name, recipient_person_code, recipient_name, case_name, dhl_folder_name, sending_status_id, unit_id, sending_date, received_date, local_item_id, recipient_status_id, fault_code, fault_actor, fault_string, fault_detail, status_update_needed, metaxml);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.Add_DhlMessage")]
		public int Add_DhlMessage([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> is_incoming, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string data, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> dhl_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string title, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string sender_org_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string sender_org_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string sender_person_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string sender_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_org_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_org_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(20)")] string recipient_person_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(100)")] string recipient_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(250)")] string case_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(1000)")] string dhl_folder_name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> sending_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> unit_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> sending_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> received_date, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> local_item_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> recipient_status_id, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(50)")] string fault_code, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(250)")] string fault_actor, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(500)")] string fault_string, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(2000)")] string fault_detail, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> status_update_needed, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NText")] string metaxml)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), id, is_incoming, data, dhl_id, title, sender_org_code, sender_org_name, sender_person_code, sender_name, recipient_org_code, recipient_org_name, recipient_person_code, recipient_name, case_name, dhl_folder_name, sending_status_id, unit_id, sending_date, received_date, local_item_id, recipient_status_id, fault_code, fault_actor, fault_string, fault_detail, status_update_needed, metaxml);
			id = ((System.Nullable<int>)(result.GetParameterValue(0)));
			return ((int)(result.ReturnValue));
		}
	}
}
#pragma warning restore 1591
