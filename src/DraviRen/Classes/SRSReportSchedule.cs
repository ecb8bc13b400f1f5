/*
 * Maps one SrsReportSchedule row for LINQ to SQL and serializes it as a data contract, and
 * SRSScheduleObject carries lists of it. The key spans four columns, so a row is identified by
 * Compid, OperatorCode, ScheduleId and ScheduleOrder together. The remaining columns carry the
 * report reference, its description, a schedule GUID and the report's input and options.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;


namespace DraviRen.Classes
{
    [Table(Name = "SrsReportSchedule")]
    [DataContract()]
    public class SRSReportSchedule
    {
        /// <summary>
        /// Only the four key members set a DataMember Order. The data contract serializer writes
        /// members without an Order first, in alphabetical order, and then these four in order 0 to
        /// 3.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [DataMember(Order=0)]
        public string Compid
        {
            get;
            set;
        }

        [Column(IsPrimaryKey = true)]
        [DataMember(Order=1)]
        public string OperatorCode
        {
            get;
            set;
        }

        [Column(IsPrimaryKey = true)]
        [DataMember(Order=2)]
        public string ScheduleId
        {
            get;
            set;
        }

        /// <summary>
        /// Because ScheduleOrder is part of the key, one schedule id can hold several rows, one for
        /// each order value.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [DataMember(Order=3)]
        public int ScheduleOrder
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
        public string ReportID
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ReportDescription
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ScheduleGuid
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string BoXmlIn
        {
            get;
            set;
        }


        [Column()]
        [DataMember()]
        public string ReportOptions
        {
            get;
            set;
        }

        /// <summary>
        /// ReportParameters is stored as raw bytes, while BoXmlIn and ReportOptions are strings;
        /// nothing here gives their format.
        /// </summary>
        [Column()]
        [DataMember()]
        public Byte[] ReportParameters
        {
            get;
            set;
        }
    }
}
