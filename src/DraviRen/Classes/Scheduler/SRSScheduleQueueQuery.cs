/*
 * Describes a SrsScheduleQueue row both for LINQ to SQL and as a serializable data contract,
 * carrying an entry's identity, subject, report name, status and owner but no report bytes.
 * ValvaRex.SRSScheduleQueue maps the same table more fully, adding ScheduleOrder, ScheduleDate,
 * XmlDriver and the exported and completed report bytes. Every property here is both a column and
 * a data member.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace DraviRen.Classes.Scheduler

{
    [DataContract()]
    [Table(Name = "SrsScheduleQueue")]
    public class SRSScheduleQueueQuery
    {

        /// <summary>
        /// Guid, not ReportGuid, is the primary key, so nothing in this mapping stops several queue
        /// rows from sharing one ReportGuid.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [DataMember()]
        public string Guid
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ReportGuid
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ScheduleId
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ExportExt
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ScheduleSubject
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so pending entries with a null completion date load too.
        /// </summary>
        [DataMember()]
        [Column()]
        public DateTime? CompletedDate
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

        /// <summary>
        /// Non-nullable int, so a row with a null Status cannot be loaded; its text is held in
        /// StatusDescription.
        /// </summary>
        [Column()]
        [DataMember()]
        public int Status
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string StatusDescription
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

        [Column()]
        [DataMember()]
        public string Compid
        {
            get;
            set;
        }

    }
}
