/*
 * Wraps a list of SRSReportQueueQuery rows and an error message as a serializable data contract,
 * with no paging counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DraviRen.Classes.Database;

namespace DraviRen.Classes
{
    [DataContract()]
    public class SRSReportQueueQueryObject
    {
        [DataMember()]
        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        [DataMember()]
        public List<SRSReportQueueQuery> ReportQueueQueryList
        {
            get;
            set;
        }

    }
}
