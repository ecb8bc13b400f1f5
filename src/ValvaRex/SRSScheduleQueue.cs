/*
 * Maps the full SrsScheduleQueue row for LINQ to SQL and as a serializable data contract,
 * including the exported and completed report bytes that SRSScheduleQueueQuery leaves out. Every
 * property is both a column and a data member, so serializing an instance sends both byte arrays
 * with it. Guid is the primary key, while ReportGuid, ScheduleOrder and OperatorCode are ordinary
 * columns.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValvaRex
{
    [DataContract()]
     [Table(Name = "SrsScheduleQueue")]
    public class SRSScheduleQueue 
    {

        [DataMember()]
        [Column(IsPrimaryKey = true)]
        public string Guid
        {
            get;
            set;
                    }

        [DataMember()]
        [Column()]
        public string ReportGuid
        {
            get;
            set;
        }

        /// <summary>
        /// ScheduleOrder, Status and XmlDriver are non-nullable ints, so a null in any of them
        /// cannot be loaded through this type.
        /// </summary>
        [DataMember()]
        [Column()]
        public int ScheduleOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, so every row read through this type must have a ScheduleDate.
        /// </summary>
        [DataMember()]
        [Column()]
        public DateTime ScheduleDate
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string ScheduleSubject
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string OperatorCode
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string Compid
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string ReportName
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public int Status
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string StatusDescription
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public int XmlDriver
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a queue row with no completion date can be materialized through this
        /// type.
        /// </summary>
        [DataMember()]
        [Column()]
        public DateTime? CompletedDate
        {
            get;
            set;
        }

        /// <summary>
        /// ExportedReport pairs with the extension in ExportExt, while CompletedReport is a
        /// separate byte column; nothing here requires either one to be set.
        /// </summary>
        [DataMember()]
        [Column()]
        public Byte[] ExportedReport
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string ExportExt
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public Byte[] CompletedReport
        {
            get;
            set;
                    }
    }
}
