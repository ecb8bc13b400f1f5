/*
 * Carries the criteria and the result of a purge as a serializable data contract. Three flags
 * choose whether to filter by date range, by operator or by status, with FromDate and ToDate,
 * Operators and StatusCodesToDelete holding the values, and RowsDeleted and ErrorMessage are
 * filled in on return. It has no table mapping and no logic of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraviRen.Classes.PurgeManager
{
    [DataContract()]
    public class SRSPurgeManager
    {
        [DataMember()]
        public bool PurgBydate
        {
            get;
            set;
        }


        [DataMember()]
        public bool PurgByOperator
        {
            get;
            set;
        }

        [DataMember()]
        public bool PurgByStatus
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime FromDate
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime ToDate
        {
            get;
            set;
        }

        /// <summary>
        /// Initializers give a new instance empty collections, but data contract deserialization
        /// runs neither field initializers nor the constructor, so on a received instance these are
        /// null when the sender omitted them.
        /// </summary>
        [DataMember()]
        public List<string> Operators = new List<string>();

        [DataMember()]
        public Dictionary<int, string> ReportStatus = new Dictionary<int, string>();

        [DataMember()]
        public List<int> StatusCodesToDelete = new List<int>();

        [DataMember()]
        public int RowsDeleted
        {
            get;
            set;
        }

        [DataMember()]
        public string ErrorMessage
        {
            get;
            set;
        }

        public SRSPurgeManager()
        {

        }

    }
}
