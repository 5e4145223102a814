/*
 * Defines two plain row types whose properties carry LINQ to SQL column mappings, so query results
 * can be materialized into them. One holds a message recipient's codes, names, dates, status ids,
 * fault fields and meta XML. The other holds an institution, a person code and a unit id. Each
 * column attribute names its private backing field as Storage, so the mapper fills the field
 * directly and the setters are used only by other code. Neither type tracks changes or raises
 * notifications, and a setter just stores a value that differs from the current one.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;

namespace DVK.SP2007.UniversalClient.DataAccess
{
    using System.Linq.Expressions;


    /// <summary>
    /// Row for one recipient of a message: recipient identity, sending and receiving times, two
    /// status ids and the four parts of a fault report. Nullable CLR types are used exactly where
    /// the mapped column allows NULL.
    /// </summary>
    public class Get_DhlMessageRecipientsResult
    {

        private int _dhl_message_id;

        private string _recipient_org_code;

        private string _recipient_org_name;

        private string _recipient_person_code;

        private string _recipient_name;

        /// <summary>
        /// Nullable because the DateTime column allows NULL; a NULL column value reads back as null
        /// rather than DateTime.MinValue.
        /// </summary>
        private System.Nullable<System.DateTime> _sending_date;

        private System.Nullable<System.DateTime> _received_date;

        private int _sending_status_id;

        /// <summary>
        /// Unlike sending_status_id, this status may be NULL in the database, so callers must check
        /// HasValue before reading Value.
        /// </summary>
        private System.Nullable<int> _recipient_status_id;

        private string _fault_code;

        private string _fault_actor;

        private string _fault_string;

        private string _fault_detail;

        private string _metaxml;

        /// <summary>
        /// The mapper needs a public parameterless constructor to create an instance before it
        /// fills the fields.
        /// </summary>
        public Get_DhlMessageRecipientsResult()
        {
        }

        /// <summary>
        /// Storage points at the field, so materialization writes _dhl_message_id directly and does
        /// not go through the setter below.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dhl_message_id", DbType="Int NOT NULL")]
        public int dhl_message_id
        {
            get
            {
                return this._dhl_message_id;
            }
            set
            {
                // Assigns only when the value differs; no change event is raised in either case.
                if ((this._dhl_message_id != value))
                {
                    this._dhl_message_id = value;
                }
            }
        }

        /// <summary>
        /// CanBeNull=false tells the mapper about the NOT NULL column, so this string is expected
        /// to hold a value after a read.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_org_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
        public string recipient_org_code
        {
            get
            {
                return this._recipient_org_code;
            }
            set
            {
                // String != compares contents, not references, so assigning an equal string built
                // elsewhere leaves the field as it is.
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_recipient_person_code", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sending_date", DbType="DateTime")]
        public System.Nullable<System.DateTime> sending_date
        {
            get
            {
                return this._sending_date;
            }
            set
            {
                // Lifted comparison on Nullable: null against null counts as equal and skips the
                // write, while null against a value, or two different times, assigns.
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sending_status_id", DbType="Int NOT NULL")]
        public int sending_status_id
        {
            get
            {
                return this._sending_status_id;
            }
            set
            {
                // Non-nullable like dhl_message_id, since its column is NOT NULL; a row always
                // supplies a number here.
                if ((this._sending_status_id != value))
                {
                    this._sending_status_id = value;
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

        /// <summary>
        /// The four fault columns hold the parts of a failure report, with limits of 50, 250, 500
        /// and 2000 characters from code to detail.
        /// </summary>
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

        /// <summary>
        /// UpdateCheck.Never keeps this NText column out of optimistic concurrency checks; SQL
        /// Server cannot compare NText values with =, so including it in an update's WHERE clause
        /// would fail.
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
                    this._metaxml = value;
                }
            }
        }
    }

    /// <summary>
    /// Row for configured settings: a numeric id, institution code and name, a personal id code and
    /// a unit id, all mapped to NOT NULL columns.
    /// </summary>
    public class Get_DhlSettingsResult
    {

        private int _id;

        private string _institution_code;

        private string _institution_name;

        private string _personal_id_code;

        private int _unit_id;

        public Get_DhlSettingsResult()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="Int NOT NULL")]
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
                    this._id = value;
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
                    this._institution_code = value;
                }
            }
        }

        /// <summary>
        /// Both institution strings are NOT NULL; the name allows up to 250 characters, against 20
        /// for the code.
        /// </summary>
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
                    this._institution_name = value;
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
                    this._personal_id_code = value;
                }
            }
        }

        /// <summary>
        /// Plain int because its column is NOT NULL; a row always yields a number here, never null.
        /// </summary>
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
    }

}
