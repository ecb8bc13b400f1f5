/*
 * Declares the WCF service contract shared by client and server for a per-company reporting and
 * document service. It covers queuing reports, querying, reprioritising, resetting and deleting
 * queue entries, fetching finished output, schedules, operator preferences, purging, and document
 * preview, print, email and fax. Only signatures live here: an implementing class supplies the
 * behaviour and a host binds it to an endpoint. Every parameter and return type, including those
 * from the imported namespaces, must be serializable by WCF for its operation to be callable.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BELMEVELCrystalGuiClient.Classes;
using DraviRen.Classes;
using DraviRen.Classes.ReportDesigner;
using DraviRen.Classes.Scheduler;
using DraviRen.Classes.PurgeManager;
using DraviRen.Classes.Database;

namespace ValvaRex
{
    /// <summary>
    /// ServiceContract exposes the interface through WCF, but only members that also carry
    /// OperationContract become callable operations, so a method added here without that attribute
    /// never reaches clients.
    /// </summary>
    [ServiceContract]
    public interface IServerSideSOAP
    {
        [OperationContract]
        String GetVersion(String Parameter1, String Parameter2);
        [OperationContract]
        String LoadAllCompanies();
        [OperationContract]
        String AddSRSReportToQueue(String Parameter1, String Parameter2, ClientParameterValueList Parameter3);
        /// <summary>
        /// A void operation without IsOneWay is still request-reply in WCF, so the caller blocks
        /// until the server finishes processing or the call times out.
        /// </summary>
        [OperationContract]
        void ProcessReportsAllCompanies();
        [OperationContract]
        ClientParameterContainer CheckReportCrystalParameters(String OperatorCode, String OperatorNetCode, String CompanyId, String XmlCrystalParameters, string ReportName, string dbName, string schemaName);
        [OperationContract]
        ParameterQueryResultList GetParameterQueryResults(String OperatorCode, ClientParameterField clientParameter);
        [OperationContract]
        String UpdateReportPriority(String OperatorCode, String CompanyId, String ReportGUID, Int32 Priority);
        [OperationContract]
        String ResetReportStatus(String OperatorCode, String CompanyId, List<String> GUIDList, Int32 NewStatus);
        /// <summary>
        /// The filter dictionary is serialized into the request as plain key/value pairs, and which
        /// keys mean anything is left to the implementation.
        /// </summary>
        [OperationContract]
        SRSReportQueueQueryObject QueryReportQueue(String OperatorCode, String CompanyId, Dictionary<string, string> Filters);
        /// <summary>
        /// The whole result travels as one byte array in the reply, so its size is bounded by the
        /// binding's receive limits on the client side.
        /// </summary>
        [OperationContract]
        byte[] QueryCompletedReport(string ReportGuid, string CompanyId);
        [OperationContract]
        byte[] QueryExportedReport(string ReportGuid, string CompanyId);
        [OperationContract]
        String QueryOperatorPreference(String OperatorCode, String OperatorNetCode, String CompId);
        [OperationContract]
        String QueryOperatorActivity(String OperatorCode, String OperatorNetCode, String CompId);
        [OperationContract]
        String UpdateOperatorPreference(String OperatorCode, String OperatorNetCode, String CompId, String Preferences);
        [OperationContract]
        String DeleteItemsFromQueue(String OperatorCode, String CompId, List<String> GuidList);

        [OperationContract]
        String AddScheduleReport(String Operator, String CompId, SRSScheduleObject ScheduleObject);

        [OperationContract]
        String DeleteReportSchedule(String Operator, String CompId, String EditingEventID);

        [OperationContract]
        SRSScheduleObject GetReportSchedule(String Operator, String CompId, String EditingEventID);

        [OperationContract]
        List<SRSScheduleQueueQuery> QueryReportScheduleQueue(string OperatorCode, string CompanyId);

        [OperationContract]
        void ProcessSchedule(string ScheduleGUID, string CompanyId);

        [OperationContract]
        String DeleteSchdeduleStatus(String OperatorCode, String CompanyId, List<String> GuidList);

        /// <summary>
        /// Unlike the two byte-returning report queries above, this one also takes an export
        /// extension alongside the GUID and company id.
        /// </summary>
        [OperationContract]
        byte[] QueryScheduledReport(string ReportGuid, string CompanyId, string ExportExt);

        [OperationContract]
        SRSReportDesignerObject DesignReport(String OperatorCode, string OperatorNetCode, string CompanyId, string XMLIn);

        [OperationContract]
        List<String> RetrievePrintersOnServer();

        [OperationContract]
        void RestartReports();

        [OperationContract]
        String QueryReportInbox(String Operator, String OperatorNetCode, String CompId);

        [OperationContract]
        SRSPurgeManager GetPurgeManagerData(String Operator, String OperatorNetCode, String CompId);

        /// <summary>
        /// WCF passes the purge object by value: the server works on a deserialized copy, and
        /// callers must read the returned instance to see any changes it made.
        /// </summary>
        [OperationContract]
        SRSPurgeManager PurgeReportQueue(String Operator, String OperatorNetCode, String CompId, SRSPurgeManager srspurgemanager);

        [OperationContract]
        String TestSQLConnection(String SQLServerName, String UserName, String Password, Boolean IsWindowsAuthentication, String CompanyId);

        #region Document Online Preview

        /// <summary>
        /// The client does not send the out byte array; WCF returns it in the reply alongside the
        /// string result, and a generated proxy surfaces it as an extra output argument.
        /// </summary>
        [OperationContract]
        String DocumentOnlinePreview(Byte[] Parameter1, String Parameter2, out Byte[] Parameter3);

        #endregion

        #region Document Online Print

        [OperationContract]
        String DocumentOnlinePrint(Byte[] Parameter1, String Parameter2);

        #endregion

        #region Document Batch Print

        [OperationContract]
        String DocumentBatchPrint(Byte[] Parameter1, String Parameter2);

        #endregion

        #region Document Batch Email

        [OperationContract]
        String DocumentBatchEmail(Byte[] Parameter1, String Parameter2);

        #endregion

        #region Document Batch Fax

        [OperationContract]
        String DocumentBatchFax(Byte[] Parameter1, String Parameter2);

        #endregion

        #region Document Commands

        /// <summary>
        /// As with the report batch operation, this void call is request-reply, so a client waits
        /// for the whole pass to end.
        /// </summary>
        [OperationContract]
        void ProcessDocumentsAllCompanies();

        [OperationContract]
        void ProcessDocumentArchiveAllCompanies();

        /// <summary>
        /// Unlike QueryReportQueue, this document queue query takes a page number and page size, so
        /// clients fetch the queue one page at a time.
        /// </summary>
        [OperationContract]
        SRSDocumentQueueQueryObject QueryDocumentQueue(String OperatorCode, String CompanyId, Int32 PageNumber, Int32 PageSize, Dictionary<string, string> Filters);

        [OperationContract]
        string ResetDocumentStatus(String OperatorCode, String CompanyId, List<String> GUIDList, Int32 NewStatus);

        [OperationContract]
        string DeleteDocumentsFromQueue(String OperatorCode, String CompId, List<String> GuidList);

        [OperationContract]
        string UpdateDocumentPriority(String OperatorCode, String CompanyId, String DocumentGUID, Int32 Priority);

        [OperationContract]
        string UpdateDocumenSent(String OperatorCode, String CompanyId, String DocumentGUID);

        [OperationContract]
        SRSCompletedDocument QueryCompletedDocument(string DocumentGUID, string CompanyId);

        [OperationContract]
        String UpdateOperatorPreferenceDocuments(String OperatorCode, String OperatorNetCode, String CompId, String Preferences);

        [OperationContract]
        String QueryDocumentInbox(String Operator, String OperatorNetCode, String CompId);

        [OperationContract]
        SRSPurgeManager GetDocumentPurgeManagerData(String Operator, String OperatorNetCode, String CompId);

        /// <summary>
        /// The same by-value rule applies here, so the purge object that comes back reflects what
        /// the server did, while the caller's own instance stays unchanged.
        /// </summary>
        [OperationContract]
        SRSPurgeManager PurgeDocumentQueue(String Operator, String OperatorNetCode, String CompId, SRSPurgeManager srsPurgeManager);

        #endregion

    }
}
