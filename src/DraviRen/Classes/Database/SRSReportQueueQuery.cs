/*
 * Describes one SrsReportQueue row both for LINQ to SQL and as a serializable data contract, and
 * it is the element type of SRSReportQueueQueryObject's list. Every property is both a mapped
 * column and a data member. Unlike SRSCompletedReport and SRSExportedReport, it carries the
 * status, timing and operator columns of a queued report but none of its bytes, so it can be
 * listed without loading report content.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace DraviRen.Classes.Database
{
    [DataContract()]
    [Table(Name = "SrsReportQueue")]
    public class SRSReportQueueQuery
    {
        [Column(IsPrimaryKey = true)]
        [DataMember()]
        public string ReportGuid
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ReportName
        {
            get;
            set;
        }

        /// <summary>
        /// Priority, XmlDriver, ExportRequired, Viewed and Notified are non-nullable ints, so a
        /// null in any of these columns cannot be loaded through this type.
        /// </summary>
        [Column()]
        [DataMember()]
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// RequestDate is non-nullable, so rows with a null RequestDate cannot be read through this
        /// type; CompletedDate is null until the report completes.
        /// </summary>
        [Column()]
        [DataMember()]
        public DateTime RequestDate
        {
            get;
            set;
        }


        [Column()]
        [DataMember()]
        public DateTime? CompletedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as a bare integer, with its text in the separate StatusDescription column.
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
        public int XmlDriver
        {
            get;
            set;
        }


        /// <summary>
        /// ExportRequired is an int flag rather than a bool, and ExportExt is a plain string beside
        /// it; nothing here ties the two together.
        /// </summary>
        [Column()]
        [DataMember()]
        public int ExportRequired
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
        public string OperatorCode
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

        [Column()]
        [DataMember()]
        public int Viewed
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public int Notified
        {
            get;
            set;
        }

    }
}
