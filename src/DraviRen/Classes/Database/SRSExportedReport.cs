/*
 * Maps the exported bytes and export extension of a SrsReportQueue row for LINQ to SQL, alongside
 * SRSCompletedReport and SRSReportQueueQuery on the same table.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace DraviRen.Classes.Database
{
    [DataContract()]
    [Table(Name = "SrsReportQueue")]
    public class SRSExportedReport
    {
        /// <summary>
        /// Not a DataMember, so serialized instances carry no key.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public string ReportGuid
        {
            get;
            set;
        }

        [DataMember()]
        [Column()]
        public Byte[] ExportedReport
        {
            get;
            set;
        }

        [Column()]
        [DataMember()]
        public string ExportExtension
        {
            get;
            set;
        }
    
    }
}
