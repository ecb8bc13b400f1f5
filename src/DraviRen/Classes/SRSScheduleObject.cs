/*
 * Serializable data contract that bundles an input XML string with a list of SRSReportSchedule
 * rows and a previous schedule id and GUID; it has no table mapping.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraviRen.Classes
{
    [DataContract()]
    public class SRSScheduleObject
    {

        [DataMember()]
        public string XMLIn
        {
            get;
            set;
        }

        [DataMember()]
        public List<SRSReportSchedule> SRSReportScheduleList
        {
            get;
            set;
        }

        /// <summary>
        /// OldScheduleId and OldScheduleGUID are plain strings beside the list; nothing here ties
        /// them to the rows' ScheduleId or ScheduleGuid.
        /// </summary>
        [DataMember()]
        public string OldScheduleId
        {
            get;
            set;
        }

        [DataMember()]
        public string OldScheduleGUID
        {
            get;
            set;
        }


    }
}
