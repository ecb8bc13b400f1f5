/*
 * Wraps one page of SRSDocumentQueueQuery rows with paging counts and an error message as a
 * serializable data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DraviRen.Classes.Database;

namespace DraviRen.Classes
{
    [DataContract()]
         public class SRSDocumentQueueQueryObject
    {
        [DataMember()]
        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// TotalRowCount, PageRowCount, FirstRowNumber and LastRowNumber are set independently;
        /// nothing here checks that they agree with each other or with the list length.
        /// </summary>
        [DataMember()]
        public int TotalRowCount
        {
            get;
            set;
        }

        [DataMember()]
        public int PageRowCount
        {
            get;
            set;
        }

        [DataMember()]
        public int FirstRowNumber
        {
            get;
            set;
        }

        [DataMember()]
        public int LastRowNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        [DataMember()]
        public List<SRSDocumentQueueQuery> DocumentQueueQueryList
        {
            get;
            set;
        }

    }
}
