/*
 * Serializable data contract that moves a report to be designed as raw bytes, together with a
 * document template name and an error message; it has no table mapping.
 */
using System;
using System.Runtime.Serialization;

namespace DraviRen.Classes.ReportDesigner
{
      [DataContract()]
    public class SRSReportDesignerObject
    {
        [DataMember()]
        public string ErrorMessage
        {
            get;
            set;
        }

        [DataMember()]
        public Byte[] ReportToDesign
        {
            get;
            set;
        }

        [DataMember()]
        public string DocumentTemplateName
        {
            get;
            set;
        }


    }
}
