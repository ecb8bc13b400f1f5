/*
 * Describes one SrsDocumentQueue row both for LINQ to SQL and as a serializable data contract, so
 * query results can go straight back to callers. Every property has both a Column and a DataMember
 * attribute, so each mapped column is also sent over the wire. SRSCompletedDocument maps the same
 * table by the same ReportGuid key but reads only the output file name and exported bytes. This
 * type is the element of SRSDocumentQueueQueryObject's paged list.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace DraviRen.Classes.Database
{
    [DataContract()]
    [Table(Name = "SrsDocumentQueue")]
    public class SRSDocumentQueueQuery
    {
        /// <summary>
        /// Primary key, which LINQ to SQL uses to identify the row when tracking changes.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [DataMember()]
        public string ReportGuid
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string DocType
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, unlike CompletedDate, so each row loaded through this type must have a
        /// RequestDate.
        /// </summary>
        [Column()]
        [DataMember()]
        public DateTime RequestDate
        {
            get;
            set;
        }


        /// <summary>
        /// Nullable DateTime, so a row with a null CompletedDate in the table can be loaded
        /// into this type.
        /// </summary>
        [Column()]
        [DataMember()]
        public DateTime? CompletedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Status holds a bare integer code, and its text is stored in the separate
        /// StatusDescription column; nothing here keeps the two in step.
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

        [Column()]
        [DataMember()]
        public int DocDestination
        {
            get;
            set;
        }


        [Column()]
        [DataMember()]
        public string DocInstruction
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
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

        [DataMember()]
        [Column()]
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Viewed, Notified, Sent and EmailRequired are non-nullable ints rather than bools, so
        /// they load whatever integer the column holds, and a null in any of them cannot be loaded.
        /// </summary>
        [Column()]
        [DataMember()]
        public int Viewed
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public int Notified
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public int Sent
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public string OutFileName
        {
            get;
            set;
        }


        [DataMember()]
        [Column()]
        public int BatchCount
        {
            get;
            set;
        }


        [DataMember()]
        [Column()]
        public int EmailRequired
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string EmailInfo
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string OperatorNetCode
        {
            get;
            set;
        }
    
    }
}
