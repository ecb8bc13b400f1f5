/*
 * Maps the output file name and exported bytes of a SrsDocumentQueue row for LINQ to SQL, keyed by
 * ReportGuid, and serializes the same object as a data contract.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace DraviRen.Classes.Database
{
    [DataContract()]
     [Table(Name = "SrsDocumentQueue")]
    public class SRSCompletedDocument
    {

        [DataMember()]
        [Column(IsPrimaryKey = true)]
        public string ReportGuid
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

        /// <summary>
        /// Has no Column attribute, so LINQ to SQL never reads or writes it; it only travels in the
        /// serialized contract.
        /// </summary>
        [DataMember()]
        public string ErrorMessage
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

    }
}
