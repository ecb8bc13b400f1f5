/*
 * Maps only the key and the completed report bytes of a SrsReportQueue row for LINQ to SQL.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace DraviRen.Classes.Database
{
    [DataContract()]
    [Table(Name = "SrsReportQueue")]
    public class SRSCompletedReport
    {
        /// <summary>
        /// Mapped as the key but not marked DataMember, so a serialized instance carries only
        /// CompletedReport and loses its key.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public string ReportGuid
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
