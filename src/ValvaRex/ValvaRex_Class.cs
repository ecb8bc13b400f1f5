/*
 * Client-side proxy that forwards report, schedule, printer, SQL-test and document operations to a
 * remote service over a WCF net.tcp channel. InitializeService must run first: it builds the
 * shared base address in MAHelper, and InitializeChannel refuses to work without it. Every public
 * call follows one path: build a fresh channel factory and channel through InitializeChannel,
 * invoke the matching IServerSideSOAP operation, then close the channel and factory in a finally
 * block, aborting them if closing throws. Failures reach callers in one of three ways, depending
 * on the method: an "ERROR: " string, an ErrorMessage on the returned object, or an exception
 * whose message is prefixed with the method name. Downloaded reports are written under per-user
 * temp folders and returned as paths. Document methods first pack local report files into a
 * compressed archive.
 */
using System;
using System.Collections.Generic;
using BELMEVELCrystalGuiClient.Classes;
using System.IO;
using System.Runtime.InteropServices;
using DraviRen.Classes;
using System.ServiceModel;


using DraviRen.Classes.Database;
using DraviRen.Classes.PurgeManager;
using DraviRen.Classes.ReportDesigner;
using System.ServiceModel.Channels;
using System.Xml;
using DraviRen.Classes.Scheduler;


using System.IO.Compression;
using System.Linq;




namespace ValvaRex
{
    /// <summary>
    /// Fixed COM class identifier from System.Runtime.InteropServices. It keeps the identity of
    /// this class stable for COM clients across builds, so changing it breaks existing
    /// registrations.
    /// </summary>
    [GuidAttribute("CDD65AFD-38B6-4C76-AD0C-14E918E58F0A")]
    public class ValvaRex_Class
    {
        /// <summary>
        /// Used for every size and quota limit on the binding. int.MaxValue bytes is about 2 GB, so
        /// large report payloads and long XML strings are not rejected by WCF's default quotas.
        /// </summary>
        private const int GENERAL_MAX = int.MaxValue;

        /// <summary>
        /// Holds only the factory created by the most recent InitializeChannel call. Each public
        /// method closes whatever this field points to in its finally block, so any call that
        /// creates a channel in between replaces the factory that gets closed.
        /// </summary>
        private ChannelFactory<IServerSideSOAP> ChannelFac = null;       
        /// <summary>
        /// Path.GetTempPath ends with a separator, so this is a subfolder of the user's temp
        /// folder. Downloaded reports go into one subfolder per report GUID below it, and
        /// InitializeService tries to wipe the whole tree.
        /// </summary>
        private string TempViewFolder = Path.GetTempPath() + @"SRSServerView\";
        /// <summary>
        /// Separate temp root for completed documents. Each download gets a fresh GUID-named folder
        /// below it, and unlike TempViewFolder it is not cleared at initialization.
        /// </summary>
        private string TempDocViewFolder = Path.GetTempPath() + @"SRSServerDocView\";

        public ValvaRex_Class()
        {

        }

        /// <summary>
        /// Builds the service address from Parameter1 (host and optional port), asks the service
        /// for its version to prove it is reachable, and records whether the service runs on this
        /// same machine. Returns a success string with the final address, or a fixed "ERROR: "
        /// string if any step fails.
        /// </summary>
        public string InitializeService(string Parameter1, string Parameter2)
        {
            try
            {
                //Initialize The SOAP Service
                MAHelper.ServiceSOAPBaseAddress = "net.tcp://" + Parameter1;

                if (!MAHelper.ServiceSOAPBaseAddress.EndsWith(@"/")) MAHelper.ServiceSOAPBaseAddress += "/";
                MAHelper.ServiceSOAPBaseAddress += @"SRS/SOAP";

                //Detect whether client is running on an App server...
                MAHelper.CurrentMachineName = Environment.MachineName;

                

                // GetVersion reports failures as a string beginning "ERROR: " instead of throwing.
                // Turning that into an exception here routes it to the outer catch, so a failed
                // version check makes initialization fail.
                string Ver = GetVersion(MAHelper.CurrentMachineName, string.Empty);
                if (Ver.StartsWith("ERROR: ")) throw new System.Exception(Ver);

                //Retrieve The Service Version
                string[] splitServerVer = Ver.Split('-');
                // The version reply is split on '-' and the second piece is taken as the service's
                // machine name; for a reply "A-SERVER1-X" this is "SERVER1". A reply with no
                // hyphen throws IndexOutOfRangeException, which the outer catch turns into the
                // generic error string.
                MAHelper.ServiceMachineName = splitServerVer[1];

                // Plain ordinal, case-sensitive string comparison. "appsrv" and "APPSRV" count as
                // different machines, so ServiceOnAppServer is true only when both names match
                // exactly.
                if (MAHelper.CurrentMachineName == MAHelper.ServiceMachineName)
                {
                    MAHelper.ServiceOnAppServer = true;
                }
                else
                {
                    MAHelper.ServiceOnAppServer = false;
                }

                //try to delete the previous view dir...
                try
                {
                    // Recursive delete of downloaded reports from earlier sessions. Any failure is
                    // ignored, such as a missing folder or a file still open in a viewer, so
                    // initialization still succeeds.
                    System.IO.Directory.Delete(TempViewFolder, true);
                }
                catch (System.Exception ex)
                {


                }


                return "Service Initialized on: " + MAHelper.ServiceSOAPBaseAddress;

            }
            catch (System.Exception ex)
            {


                // The underlying exception text is dropped here, so callers only see this fixed
                // message and cannot tell an unreachable host from a malformed version reply.
                return "ERROR: Unable to Initialize Service";
            }


        }

        /// <summary>
        /// Returns the service's company list string as-is. Every failure becomes "ERROR: " plus
        /// the exception message. After a successful fetch it also asks the service to restart
        /// report processing.
        /// </summary>
        public string LoadAllCompanies()
        {

            //Retrieve All Companies
            IServerSideSOAP iSOAP = null;
            String returnString = string.Empty;
            try
            {
               
                iSOAP = InitializeChannel();

                returnString = iSOAP.LoadAllCompanies();


                //Restart any processing...
                //(RestartReports opens its own channel factory: keep this one to close below)
                ChannelFactory<IServerSideSOAP> CompaniesFac = ChannelFac;
                // RestartReports swallows all of its own errors, so a failed restart never changes
                // what LoadAllCompanies returns.
                RestartReports();
                // RestartReports has already closed the factory it created and left it in
                // ChannelFac. Putting the earlier factory back makes the finally block below close
                // the factory that owns iSOAP.
                ChannelFac = CompaniesFac;

            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    // Channel first, then factory. If either close throws, both are aborted so no
                    // connection is left half-open.
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


            return returnString;
        }
        /// <summary>
        /// Passes the three parameters straight to the service and returns its reply. Transport or
        /// service exceptions are turned into "ERROR: " plus the message instead of being thrown.
        /// </summary>
        public string AddSRSReportToQueue(string Parameter1, string Parameter2, ClientParameterValueList Parameter3)
        {
            IServerSideSOAP iSOAP = null;
            string ReplyMsg = string.Empty;
            try
            {
               
                iSOAP = InitializeChannel();

                // The reply string is returned unchanged. Unlike the preference and schedule
                // methods, a reply that contains "ERROR" is not converted into an exception here.
                ReplyMsg = iSOAP.AddSRSReportToQueue(Parameter1, Parameter2, Parameter3);


            }
            catch (System.Exception ex)
            {
                ReplyMsg = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


            return ReplyMsg;
        }
       
        /// <summary>
        /// Fire-and-forget trigger with no result. Any exception is rethrown to the caller after
        /// the channel and factory have been closed or aborted in the finally block.
        /// </summary>
        public void ProcessReportsAllCompanies()
        {

            IServerSideSOAP iSOAP = null;
            try
            {
                
                iSOAP = InitializeChannel();

                iSOAP.ProcessReportsAllCompanies();


            }
            catch (System.Exception ex)
            {
                // Rethrowing with "throw ex" keeps the exception object and message but restarts
                // its stack trace at this line.
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

        }
        /// <summary>
        /// Pure pass-through of all seven arguments. The service's result is captured by the return
        /// statement before the finally block closes the channel, so closing cannot affect the
        /// returned object.
        /// </summary>
        public ClientParameterContainer CheckReportCrystalParameters(string OperatorCode, string OperatorNetCode, string CompanyId, string XmlCrystalParameters, string ReportName, string dbName, string schemaName)
        {
            IServerSideSOAP iSOAP = null;
            try
            {
               
                iSOAP = InitializeChannel();
                return iSOAP.CheckReportCrystalParameters(OperatorCode, OperatorNetCode, CompanyId, XmlCrystalParameters, ReportName, dbName, schemaName);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


        }
        /// <summary>
        /// Same pass-through shape as CheckReportCrystalParameters, forwarding the operator code
        /// and one parameter field and returning the service's result list.
        /// </summary>
        public ParameterQueryResultList GetParameterQueryResults(string OperatorCode, ClientParameterField clientParameter)
        {
            IServerSideSOAP iSOAP = null;
            try
            {
              
                iSOAP = InitializeChannel();
                return iSOAP.GetParameterQueryResults(OperatorCode, clientParameter);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


        }
        /// <summary>
        /// Always returns an object, never throws. On failure the caller gets an empty
        /// SRSReportQueueQueryObject whose ErrorMessage holds the exception text, so callers must
        /// check ErrorMessage rather than catch.
        /// </summary>
        public SRSReportQueueQueryObject QueryReportQueue(string OperatorCode, string CompanyId, Dictionary<string, string> Filters)
        {

            IServerSideSOAP iSOAP = null;
			// Created up front only so the catch block has an object to put the error on. A
			// successful call replaces it with the service's own instance.
			SRSReportQueueQueryObject ReportObject = new SRSReportQueueQueryObject();
            try
            {
               
                iSOAP = InitializeChannel();
				ReportObject = iSOAP.QueryReportQueue(OperatorCode, CompanyId, Filters);


            }
            catch (System.Exception ex)
            {
				// The message is stored without a method-name prefix, unlike the
				// exception-throwing methods.
				ReportObject.ErrorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

			return ReportObject;


        }
        /// <summary>
        /// Returns an XML fragment that always has a single ReportInbox root. For example, a
        /// service reply "&lt;Item/&gt;" becomes
        /// "&lt;ReportInbox&gt;&lt;Item/&gt;&lt;/ReportInbox&gt;".
        /// </summary>
        public string QueryReportInbox(string Operator, string OperatorNetCode, string CompId)
        {
            IServerSideSOAP iSOAP = null;
            String returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();

                // The service's reply is concatenated as raw text, so it must already be
                // well-formed XML content for the result to parse.
                returnString = "<ReportInbox>" + iSOAP.QueryReportInbox(Operator, OperatorNetCode, CompId) + "</ReportInbox>";
            }
            catch (System.Exception ex)
            {
                // SecurityElement.Escape replaces <, >, &, quotes and apostrophes in the message,
                // so an error text like "a<b" still gives parseable XML: <Error>a&lt;b</Error>.
                returnString = "<ReportInbox><Error>" + System.Security.SecurityElement.Escape(ex.Message) + "</Error></ReportInbox>";
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


            return returnString;
        }
        /// <summary>
        /// Success returns the service's object directly from inside the try. Failure returns the
        /// locally built SRSPurgeManager carrying the exception message. The finally block runs in
        /// both cases before the method exits.
        /// </summary>
        public SRSPurgeManager GetPurgeManagerData(string Operator, string OperatorNetCode, string CompanyId)
        {
            IServerSideSOAP iSOAP = null;
            SRSPurgeManager WcfResult = new SRSPurgeManager();
            try
            {
               
                iSOAP = InitializeChannel();               
                // The finally block still closes the channel and factory after this value has been
                // produced, because returning from a try does not skip finally.
                return iSOAP.GetPurgeManagerData(Operator, OperatorNetCode, CompanyId);
            }
            catch (System.Exception ex)
            {
                // Only reached on failure; the default object created above becomes the result
                // with just ErrorMessage set.
                WcfResult.ErrorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return WcfResult;
        }
        /// <summary>
        /// Sends the caller's purge settings and returns the service's updated object. On failure
        /// the caller's own object is returned with ErrorMessage set, because the assignment inside
        /// the try never completed.
        /// </summary>
        public SRSPurgeManager PurgeReportQueue(string Operator, string OperatorNetCode, string CompanyId, SRSPurgeManager srspurgemanager)
        {
            IServerSideSOAP iSOAP = null;
            try
            {
               
                iSOAP = InitializeChannel();
                srspurgemanager = iSOAP.PurgeReportQueue(Operator, OperatorNetCode, CompanyId, srspurgemanager);
            }
            catch (System.Exception ex)
            {
                // If the caller passed null, setting ErrorMessage throws NullReferenceException
                // from this catch, and that exception propagates after the finally block runs.
                srspurgemanager.ErrorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return srspurgemanager;
        }
        /// <summary>
        /// Downloads a finished report's bytes and saves them as
        /// TempViewFolder\&lt;ReportGuid&gt;\&lt;ReportName&gt;.pdf, returning that full path. An
        /// existing file at that path is overwritten. Any failure, including a path check, is
        /// rethrown after channel cleanup.
        /// </summary>
        public string QueryCompletedReport(string ReportGuid, string CompanyId ,string ReportName)
        {

            IServerSideSOAP iSOAP = null;
            try
            {
              
                iSOAP = InitializeChannel();

                byte[] ret = iSOAP.QueryCompletedReport(ReportGuid, CompanyId);


                // Folders are created on demand because InitializeService may have deleted the
                // whole tree.
                if (!Directory.Exists(TempViewFolder)) Directory.CreateDirectory(TempViewFolder);
                // ReportGuid is used verbatim as a folder name, so the next check rejects values
                // such as "..\x" that would climb out of the temp view folder.
                string TempReportDir = TempViewFolder + ReportGuid + @"\";
                // Must run before CreateDirectory. Otherwise an escaping ReportGuid would create a
                // folder outside the view root before the check throws.
                EnsurePathWithinFolder(TempViewFolder, TempReportDir);
                if (!Directory.Exists(TempReportDir)) Directory.CreateDirectory(TempReportDir);
                
                // ".pdf" is always appended, whatever format the service actually returned.
                string TempReportFileName = TempReportDir + ReportName + ".pdf";
                EnsurePathWithinFolder(TempReportDir, TempReportFileName);

                // WriteAllBytes creates or truncates the file. If ret is null it throws and no
                // file is written.
                File.WriteAllBytes(TempReportFileName, ret);

                return TempReportFileName;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }



        }
        /// <summary>
        /// Same flow as QueryCompletedReport, but ExportExt is appended verbatim. It must include
        /// its own dot (".xls", not "xls"), otherwise the result looks like "Sales" + "xls" =
        /// "Salesxls".
        /// </summary>
        public string QueryExportedReport(string ReportGuid, string CompanyId ,string ReportName, string ExportExt)
        {

            IServerSideSOAP iSOAP = null;
            try
            {
              
                iSOAP = InitializeChannel();

                byte[] ret = iSOAP.QueryExportedReport(ReportGuid, CompanyId);


                if (!Directory.Exists(TempViewFolder)) Directory.CreateDirectory(TempViewFolder);
                string TempReportDir = TempViewFolder + ReportGuid + @"\";
                EnsurePathWithinFolder(TempViewFolder, TempReportDir);
                if (!Directory.Exists(TempReportDir)) Directory.CreateDirectory(TempReportDir);

                // The containment check runs after the extension is joined, so an ExportExt
                // containing path separators is caught too.
                string TempReportFileName = TempReportDir + ReportName + ExportExt;
                EnsurePathWithinFolder(TempReportDir, TempReportFileName);

                File.WriteAllBytes(TempReportFileName, ret);

                return TempReportFileName;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }
            
        }
        /// <summary>
        /// Returns the operator's preference string from the service. A reply containing "ERROR"
        /// anywhere (case-sensitive) is turned into an exception, for example
        /// "QueryOperatorPreference - ERROR: no row". Every failure, transport or service, carries
        /// that method-name prefix.
        /// </summary>
        public string QueryOperatorPreference(string OperatorCode, string OperatorNetCode, string Compid)
        {
            string returnString = string.Empty;

            IServerSideSOAP iSOAP = null;
            try
            {
                
                iSOAP = InitializeChannel();
                returnString =  iSOAP.QueryOperatorPreference(OperatorCode, OperatorNetCode, Compid);
               
                // Contains matches the substring anywhere. A legitimate preference value that
                // happens to include the text "ERROR" is also treated as a failure.
                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (System.Exception ex)
            {
                // Wrapping keeps only ex.Message, so the inner exception type and stack trace are
                // not passed on to the caller.
                throw new System.Exception("QueryOperatorPreference - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Same contract as QueryOperatorPreference: "ERROR" anywhere in the reply, or any
        /// exception, surfaces as an exception prefixed "QueryOperatorActivity - ".
        /// </summary>
        public string QueryOperatorActivity(string OperatorCode, string OperatorNetCode, string Compid)
        {
            string returnString = string.Empty;
            IServerSideSOAP iSOAP = null;
            try
            {
                
                iSOAP = InitializeChannel();
                returnString =  iSOAP.QueryOperatorActivity(OperatorCode, OperatorNetCode, Compid);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("QueryOperatorActivity - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Sends the Preferences string for the given operator and company and returns the
        /// service's confirmation. A reply containing "ERROR", or any exception, is rethrown as
        /// "UpdateOperatorPreference - " plus the message.
        /// </summary>
        public string UpdateOperatorPreference(string OperatorCode, string OperatorNetCode, string Compid, string Preferences)
        {
            string returnString = string.Empty;

            IServerSideSOAP iSOAP = null;
            try
            {
                
                iSOAP = InitializeChannel();
                returnString =  iSOAP.UpdateOperatorPreference(OperatorCode, OperatorNetCode, Compid, Preferences);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("UpdateOperatorPreference - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Forwards the list of queue item GUIDs for deletion and returns the service's reply
        /// as-is. The reply is not scanned for "ERROR"; only exceptions are reported, rethrown with
        /// the prefix "DeleteItemsFromQueue - ".
        /// </summary>
        public string DeleteItemsFromQueue(string OperatorCode, string CompId, List<string> GuidList)
        {

            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                
                iSOAP = InitializeChannel();
                returnString = iSOAP.DeleteItemsFromQueue(OperatorCode, CompId, GuidList);
         

            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: DeleteItemsFromQueue - " + ex.Message;
                // Only this throw reaches the caller. The string assigned just above is not
                // returned, because the throw leaves the method.
                throw new System.Exception("DeleteItemsFromQueue - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }

         #region Schedulers
        
       
        /// <summary>
        /// Submits a schedule definition and returns the service's reply. As with the other update
        /// methods, "ERROR" anywhere in the reply, or any exception, becomes an exception prefixed
        /// "AddScheduleReport - ".
        /// </summary>
        public string AddScheduleReport(string OperatorCode, string CompanyId, SRSScheduleObject ScheduleObject)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();

                returnString = iSOAP.AddScheduleReport(OperatorCode, CompanyId, ScheduleObject);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("AddScheduleReport - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }      
        /// <summary>
        /// Deletes one schedule by its event ID. Replies containing "ERROR", and any transport
        /// exception, surface as exceptions prefixed "DeleteReportSchedule - ".
        /// </summary>
        public string DeleteReportSchedule(string OperatorCode, string CompanyId, string EditingEventID)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();

                returnString = iSOAP.DeleteReportSchedule(OperatorCode, CompanyId, EditingEventID);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("DeleteReportSchedule - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Fetches one schedule object by event ID and returns it as the service produced it,
        /// including null if that is what the service returns. Exceptions are rethrown prefixed
        /// "GetReportSchedule - ".
        /// </summary>
        public SRSScheduleObject GetReportSchedule(string OperatorCode, string CompanyId, string EditingEventID)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            SRSScheduleObject returnobject = null;
            try
            {
                iSOAP = InitializeChannel();

                returnobject = iSOAP.GetReportSchedule(OperatorCode, CompanyId, EditingEventID);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("GetReportSchedule - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnobject;
        }
       
        /// <summary>
        /// Forwards the GUID list and returns the reply unscanned. Failures are rethrown with the
        /// prefix "DeleteItemsFromQueue - ", the same prefix the queue-deletion method uses.
        /// </summary>
        public string DeleteSchdeduleStatus(string OperatorCode, string CompId, List<string> GuidList)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {

                iSOAP = InitializeChannel();
                returnString = iSOAP.DeleteSchdeduleStatus(OperatorCode, CompId, GuidList);
                ((IClientChannel)iSOAP).Close();

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("DeleteItemsFromQueue - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Asks the service to run one schedule for a company. Nothing is returned. Exceptions
        /// propagate prefixed "ProcessSchedule - " after the channel has been closed.
        /// </summary>
        public void ProcessSchedule(string ScheduleGUID, string CompanyId)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();

                iSOAP.ProcessSchedule(ScheduleGUID, CompanyId);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("ProcessSchedule - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


        }
        /// <summary>
        /// Returns the service's schedule queue list directly from inside the try. The finally
        /// block still closes the channel and factory before the caller receives it.
        /// </summary>
        public List<SRSScheduleQueueQuery> QueryReportScheduleQueue(string OperatorCode, string CompanyId)
        {

            IServerSideSOAP iSOAP = null;            
            try
            {
                iSOAP = InitializeChannel();
                return iSOAP.QueryReportScheduleQueue(OperatorCode, CompanyId);
  
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("QueryReportScheduleQueue - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            
        }
        /// <summary>
        /// Downloads a scheduled report in the requested export format and saves it under
        /// TempViewFolder\&lt;ReportGuid&gt;\, returning the full file path. Unlike
        /// QueryExportedReport, this method adds the dot itself.
        /// </summary>
        public string  QueryScheduledReport(string ReportGuid, string CompanyId, string ReportName,string ExportExt)
        {
            string TempReportFileName =null;

            IServerSideSOAP iSOAP = null;
            try
            {
                iSOAP = InitializeChannel();

                byte[] ret = iSOAP.QueryScheduledReport(ReportGuid, CompanyId, ExportExt);

               
                if (!Directory.Exists(TempViewFolder)) Directory.CreateDirectory(TempViewFolder);
                string TempReportDir = TempViewFolder + ReportGuid + @"\";
                EnsurePathWithinFolder(TempViewFolder, TempReportDir);
                if (!Directory.Exists(TempReportDir)) Directory.CreateDirectory(TempReportDir);

                
                // An empty or null ExportExt defaults to PDF. For example, ("R1", "") gives
                // "R1.pdf" and ("R1", "csv") gives "R1.csv". A value passed as ".csv" would give
                // "R1..csv".
                if (string.IsNullOrEmpty(ExportExt)) 
                {
                    TempReportFileName = TempReportDir + ReportName + ".pdf";
                }
                else
                {
                    TempReportFileName = TempReportDir + ReportName + "." + ExportExt;
                }
                EnsurePathWithinFolder(TempReportDir, TempReportFileName);

                File.WriteAllBytes(TempReportFileName, ret);

                return TempReportFileName;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }



        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Called only by InitializeService. It returns the service's version string, or "ERROR: "
        /// plus the message instead of throwing, which lets InitializeService detect the failure by
        /// its prefix. Parameter1 is the local machine name.
        /// </summary>
        private string GetVersion(string Parameter1, string Parameter2)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
               
                iSOAP = InitializeChannel();


                // InitializeChannel throws if the base address is empty, so this method only works
                // after InitializeService has set it.
                returnString = iSOAP.GetVersion(Parameter1, Parameter2);

                ((IClientChannel)iSOAP).Close();

            }
            catch (System.Exception ex)
            {
                // The "ERROR: " prefix is what InitializeService checks for with StartsWith, so
                // keep the two in step.
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {

                // Unlike the other methods, the channel and factory each get their own try. A
                // failed channel close aborts only the channel, and the factory is then still
                // closed normally.
                if (iSOAP != null)
                {
                    try
                    {
                        ((IClientChannel)iSOAP).Close();
                    }
                    catch (System.Exception)
                    {
                        ((IClientChannel)iSOAP).Abort();
                    }
                }

                if (ChannelFac != null)
                {
                    try
                    {
                        ChannelFac.Close();
                    }
                    catch (System.Exception)
                    {
                        ChannelFac.Abort();
                    }
                }
            }



            return returnString;

        } 
        /// <summary>
        /// Throws unless path, once fully resolved, lies strictly inside baseFolder. Example: a
        /// base "C:\Tmp\SRSServerView\" with path "C:\Tmp\SRSServerView\..\x.pdf" resolves to
        /// "C:\Tmp\x.pdf" and is rejected. The match ignores case, as Windows file names do.
        /// </summary>
        private static void EnsurePathWithinFolder(string baseFolder, string path)
        {
            // GetFullPath collapses "." and ".." segments, so the comparison is made on the real
            // target location rather than on the raw text.
            string fullBase = Path.GetFullPath(baseFolder);
            // Without a trailing separator, the prefix "C:\Tmp\View" would also match the sibling
            // folder "C:\Tmp\ViewOther\file", so one is appended if missing.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString())) fullBase += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // A path equal to the base without its trailing separator does not match and is
            // rejected. Callers always pass a subfolder or a file inside one.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new System.Exception("The path '" + path + "' is outside the folder '" + baseFolder + "'.");
        }
        /// <summary>
        /// Builds a new ChannelFactory and channel for every call and stores the factory in
        /// ChannelFac, which the caller then closes in its finally block. The caller owns both
        /// objects, and nothing here is cached between calls.
        /// </summary>
        private IServerSideSOAP InitializeChannel()
        {
            try
            {
                // Guards against use before InitializeService. The message is thrown straight to
                // the calling method, which then reports it using its own error convention.
                if (string.IsNullOrEmpty(MAHelper.ServiceSOAPBaseAddress)) throw new System.Exception("The Service SOAP base address has not be set, try calling the the InitializeService method and try again.");
               
                // The security mode, size limits and timeouts set here must match the service's
                // binding, otherwise channel opening or message exchange fails.
                NetTcpBinding binding = new NetTcpBinding();
                binding.Security.Mode = SecurityMode.None;
                // In WCF buffered transfer mode MaxBufferSize must equal MaxReceivedMessageSize,
                // so change both together.
                binding.MaxReceivedMessageSize = GENERAL_MAX;
                binding.MaxBufferSize = GENERAL_MAX; 
                binding.MaxBufferPoolSize = GENERAL_MAX;
                binding.MaxConnections = 10000000;
                binding.ListenBacklog = 10000000;
                binding.ReaderQuotas.MaxDepth = 10000;
                binding.ReaderQuotas.MaxArrayLength = GENERAL_MAX;
                binding.ReaderQuotas.MaxBytesPerRead = GENERAL_MAX;
                binding.ReaderQuotas.MaxNameTableCharCount = GENERAL_MAX;
                binding.ReaderQuotas.MaxStringContentLength = GENERAL_MAX;

                // All four timeouts and OperationTimeout are four hours, so a stalled server call
                // can block the caller for up to that long before failing.
                binding.CloseTimeout = System.TimeSpan.FromHours(4);
                binding.SendTimeout = System.TimeSpan.FromHours(4);
                binding.ReceiveTimeout = System.TimeSpan.FromHours(4);
                binding.OpenTimeout = System.TimeSpan.FromHours(4);
               
                EndpointAddress endpoint = new EndpointAddress(new Uri(MAHelper.ServiceSOAPBaseAddress), new AddressHeader[0]);

               

                // Overwrites any earlier factory reference. A factory that was not closed before
                // this point is no longer reachable through the field.
                this.ChannelFac = new ChannelFactory<IServerSideSOAP>(binding, endpoint);
                IServerSideSOAP Channel = this.ChannelFac.CreateChannel();
                ((IClientChannel)Channel).OperationTimeout = System.TimeSpan.FromHours(4);

                return Channel;   
            
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
          
        }

     
       

        #endregion

        #region Reports..
        /// <summary>
        /// Downloads a completed document and returns the folder it was unpacked into, with a
        /// trailing backslash. An empty payload returns an empty string and creates nothing. All
        /// other failures are rethrown after channel cleanup.
        /// </summary>
        public string QueryCompletedDocument(string DocumentGuid, string CompanyId)
        {
            string strDocumentURL = string.Empty;
            IServerSideSOAP iSOAP = null;
            try
            {
               
                iSOAP = InitializeChannel();
                SRSCompletedDocument completedDocument = iSOAP.QueryCompletedDocument(DocumentGuid, CompanyId);
                // A null ExportedReport throws NullReferenceException here, which is rethrown to
                // the caller.
                if (completedDocument.ExportedReport.Length > 0)
                {
                    if (!Directory.Exists(TempDocViewFolder)) Directory.CreateDirectory(TempDocViewFolder);
                    // A fresh GUID folder for every call means repeated downloads of the same
                    // document never overwrite each other; old folders stay under
                    // TempDocViewFolder.
                    string TempReportDir = TempDocViewFolder + Guid.NewGuid() + @"\";
                    if (!Directory.Exists(TempReportDir)) Directory.CreateDirectory(TempReportDir);

                    try
                    {
                        // The payload is first treated as a compressed archive and unpacked into
                        // the new folder.
                        BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                        belmevelCompression.Decompress(completedDocument.ExportedReport, TempReportDir);
                    }
                    catch (System.Exception)
                    {
                        // If unpacking fails, the bytes are saved as one plain file named by
                        // OutFileName. The containment check stops an OutFileName such as
                        // "..\a.pdf" from writing outside the new folder.
                        string TempReportFileName = System.IO.Path.Combine(TempReportDir, completedDocument.OutFileName);
                        EnsurePathWithinFolder(TempReportDir, TempReportFileName);
                        File.WriteAllBytes(TempReportFileName, completedDocument.ExportedReport);
                    }

                    // The folder is returned in both the unpacked and the single-file cases, so
                    // callers look inside it rather than expecting a file path.
                    strDocumentURL = TempReportDir;
                }
             
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return strDocumentURL;
        }

        #endregion

        #region Report Designer
        /// <summary>
        /// Sends the designer XML and returns the service's designer object. Failures return a new
        /// empty object whose ErrorMessage is "DesignReport - " plus the exception text, rather
        /// than throwing.
        /// </summary>
        public SRSReportDesignerObject DesignReport(string OperatorCode, string OperatorNetCode, string CompanyId, string XMLIn)
        {
            IServerSideSOAP iSOAP = null;
            SRSReportDesignerObject ReportDesignerObject = new SRSReportDesignerObject();
            try
            {
               
                iSOAP = InitializeChannel();
                ReportDesignerObject = iSOAP.DesignReport(OperatorCode, OperatorNetCode, CompanyId, XMLIn);
            }
            catch (System.Exception ex)
            {
                // Unlike the purge and queue-query methods, this ErrorMessage carries the method
                // name as a prefix.
                ReportDesignerObject.ErrorMessage = "DesignReport - " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return ReportDesignerObject;

        }

        #endregion

        #region Queue Managers
        /// <summary>
        /// Sets a new priority for one queued report and returns the service's reply. "ERROR" in
        /// the reply, or any exception, surfaces as an exception prefixed "UpdateReportPriority -
        /// ".
        /// </summary>
        public string UpdateReportPriority(string OperatorCode, string CompanyId, string ReportGUID, int Priority)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {





                iSOAP = InitializeChannel();

                returnString = iSOAP.UpdateReportPriority(OperatorCode, CompanyId, ReportGUID, Priority);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);


            }
            catch (System.Exception ex)
            {
                throw new System.Exception("UpdateReportPriority - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;

        }
        /// <summary>
        /// Applies NewStatus to every report GUID in the list in one service call. Replies
        /// containing "ERROR", and exceptions, are rethrown prefixed "ResetReportStatus - ".
        /// </summary>
        public string ResetReportStatus(string OperatorCode, string CompanyId, List<string> GUIDList, int NewStatus)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();
                returnString = iSOAP.ResetReportStatus(OperatorCode, CompanyId, GUIDList, NewStatus);
                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("ResetReportStatus - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;

        }
        #endregion
        #region Printers

        /// <summary>
        /// Triggers a server-side restart of report processing and reports nothing back. Every
        /// exception is swallowed, so callers cannot tell whether the restart happened. It replaces
        /// ChannelFac with its own factory, which is why LoadAllCompanies saves and restores the
        /// field around this call.
        /// </summary>
        public void RestartReports()
        {
            IServerSideSOAP iSOAP = null;
            try
            {
               
                iSOAP = InitializeChannel();
                iSOAP.RestartReports();
            }
            catch (System.Exception ex)
            {
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }
        }

        /// <summary>
        /// Returns the printer names the service reports. On failure an exception prefixed
        /// "RetrievePrintersOnServer - " is thrown, so the list built in the catch never reaches
        /// the caller.
        /// </summary>
        public List<string> RetrievePrintersOnServer()
        {
            IServerSideSOAP iSOAP = null;
            List<string> PrinterList = new List<string>();
            try
            {
               
                iSOAP = InitializeChannel();
                PrinterList = iSOAP.RetrievePrintersOnServer();               
            }
            catch (System.Exception ex)
            {
                PrinterList.Add("ERROR: " + ex.Message);
                throw new System.Exception("RetrievePrintersOnServer - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }
 

            return PrinterList;
        }
        /// <summary>
        /// Wraps the server's printer names in XML. For example, printers "P1" and "P&amp;Q" give
        /// &lt;ServerPrinters&gt;&lt;Printer&gt;P1&lt;/Printer&gt;&lt;Printer&gt;P&amp;amp;Q&lt;/Printer&gt;&lt;/ServerPrinters&gt;.
        /// An exception from the list call is rethrown with a second prefix, such as
        /// "RetrievePrintersOnServerXml - RetrievePrintersOnServer - ...".
        /// </summary>
        public string RetrievePrintersOnServerXml()
        {
            string xmlString = string.Empty;
            XmlDocument doc = new XmlDocument();
            try
            {

                List<string> PrinterList = RetrievePrintersOnServer();
                // The channel is opened and closed inside RetrievePrintersOnServer, so this method
                // does no channel handling of its own.
                XmlElement ServerPrinters = (XmlElement)doc.AppendChild(doc.CreateElement("ServerPrinters"));
                foreach (string printer in PrinterList)
                {
                    // Setting InnerText escapes characters such as & and <, so printer names
                    // cannot break the XML.
                    ServerPrinters.AppendChild(doc.CreateElement("Printer")).InnerText = printer;
                }

                // With no printers, OuterXml is the self-closing element "<ServerPrinters />".
                xmlString = doc.OuterXml;
             
            }
            catch (System.Exception ex)
            {

                throw new System.Exception("RetrievePrintersOnServerXml - " + ex.Message);
            }
            finally
            {

            }


            return xmlString;
        }

        #endregion
        #region SQL connections
        /// <summary>
        /// Forwards the connection details, including the password, to the service, which performs
        /// the test. Its result string is returned unchanged. Exceptions are rethrown prefixed
        /// "TestSQLConnection - ".
        /// </summary>
        public string TestSQLConnection(string SQLServerName, string UserName, string Password, bool IsWindowsAuthentication, string CompanyId)
        {
            IServerSideSOAP iSOAP = null;
          
            try
            {
               
                iSOAP = InitializeChannel();
                return iSOAP.TestSQLConnection(SQLServerName, UserName, Password, IsWindowsAuthentication, CompanyId);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("TestSQLConnection - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

        }
        #endregion
        #region Document Methods

        #region - Online


        /// <summary>
        /// Parameter2 is XML with a DocumentPrint element whose XmlFile, XsdFile, RPTFile and
        /// OutFile children hold full local paths. The three input files are compressed and sent,
        /// and the returned output is written to OutFile or unpacked into its folder. It returns
        /// the OutFile path on success, the service's message if it reports a problem, or "ERROR: "
        /// plus the exception text.
        /// </summary>
        public string DocumentOnlinePreview(string Parameter1, string Parameter2)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            XmlDocument doc = null;
            BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = null;
            try
            {
                doc = new XmlDocument();
                // Malformed XML, or a missing required child node (null, so
                // NullReferenceException), ends up in the catch as an "ERROR: " string.
                doc.LoadXml(Parameter2);

                XmlNode xmlNodeXMLFileName = doc.SelectSingleNode("//DocumentPrint/XmlFile");
                XmlNode xmlNodeXSDFileName = doc.SelectSingleNode("//DocumentPrint/XsdFile");
                XmlNode xmlNodeRPTFileName = doc.SelectSingleNode("//DocumentPrint/RPTFile");
                XmlNode xmlNodeOutFile = doc.SelectSingleNode("//DocumentPrint/OutFile");

                // Everything before the last backslash is the output folder, so "C:\Out\inv.pdf"
                // gives "C:\Out". A value with no backslash makes LastIndexOf return -1, so
                // Substring throws and the method returns an "ERROR: " string.
                string outputFolderPath = xmlNodeOutFile.InnerText.Substring(0, xmlNodeOutFile.InnerText.LastIndexOf(@"\"));
                string outputFileName = xmlNodeOutFile.InnerText;

                belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                // Files are added in the order report, schema, data while the nodes still hold
                // full paths. The path stripping below must therefore come after Compress.
                belmevelCompression.AddFile(xmlNodeRPTFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXSDFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXMLFileName.InnerText);
                byte[] compressedFiles = belmevelCompression.Compress();

                // Each path is cut down to its file name, for example "C:\Docs\inv.xml" becomes
                // "inv.xml". A value with no backslash stays unchanged, because LastIndexOf gives
                // -1 and Substring(0) keeps the whole string.
                xmlNodeXMLFileName.InnerText = xmlNodeXMLFileName.InnerText.Substring(xmlNodeXMLFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeXSDFileName.InnerText = xmlNodeXSDFileName.InnerText.Substring(xmlNodeXSDFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeRPTFileName.InnerText = xmlNodeRPTFileName.InnerText.Substring(xmlNodeRPTFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeOutFile.InnerText = xmlNodeOutFile.InnerText.Substring(xmlNodeOutFile.InnerText.LastIndexOf(@"\") + 1);


                bool printReport = false; bool printReportResult = false;
                // PrintReport is optional. Only text that bool.TryParse accepts, such as "true" or
                // "True", turns printing on. A missing node or any other text such as "1" or "yes"
                // leaves it false.
                if (doc.SelectSingleNode("//DocumentPrint/PrintReport") != null && bool.TryParse(doc.SelectSingleNode("//DocumentPrint/PrintReport").InnerText, out printReportResult))
                {
                    printReport = printReportResult;
                }

                iSOAP = InitializeChannel();
                byte[] exportedReport = null;
                // The XML sent is the modified document, with file names only. The exported bytes
                // come back through the out parameter.
                string serviceOutcome = iSOAP.DocumentOnlinePreview(compressedFiles, doc.OuterXml, out exportedReport);

                // An empty outcome string means success. Any other text from the service is
                // returned to the caller as-is, without an "ERROR: " prefix.
                if (string.IsNullOrEmpty(serviceOutcome))
                {
                    if (printReport)
                    {
                        // In print mode the payload is written as a single file at the full
                        // original OutFile path, overwriting any existing file.
                        File.WriteAllBytes(outputFileName, exportedReport);
                    }
                    else
                    {
                        belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                        // In preview mode the payload is treated as an archive and unpacked into
                        // OutFile's folder. The returned path is still the OutFile path, so the
                        // archive is expected to contain that file.
                        belmevelCompression.Decompress(exportedReport, outputFolderPath);
                    }

                    returnString = outputFileName;
                }
                else
                {
                    returnString = serviceOutcome;
                }
            }
            catch (System.Exception ex)
            {
                // Failures in parsing, compression, the service call or writing the output all
                // collapse into this one string form.
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();

                    // Setting these locals to null has no effect beyond dropping the references
                    // before the method returns.
                    doc = null;
                    belmevelCompression = null;
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Same packaging as DocumentOnlinePreview, but there is no OutFile handling and no bytes
        /// come back. The service's reply string, or "ERROR: " plus the exception text, is
        /// returned.
        /// </summary>
        public string DocumentOnlinePrint(string Parameter1, string Parameter2)
        {


            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            XmlDocument doc = null;
            BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = null;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(Parameter2);

                XmlNode xmlNodeXMLFileName = doc.SelectSingleNode("//DocumentPrint/XmlFile");
                XmlNode xmlNodeXSDFileName = doc.SelectSingleNode("//DocumentPrint/XsdFile");
                XmlNode xmlNodeRPTFileName = doc.SelectSingleNode("//DocumentPrint/RPTFile");

                belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                belmevelCompression.AddFile(xmlNodeRPTFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXSDFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXMLFileName.InnerText);
                byte[] compressedFiles = belmevelCompression.Compress();



                // The stripping runs only after Compress has read the files from their full paths,
                // so the XML sent carries file names only.
                xmlNodeXMLFileName.InnerText = xmlNodeXMLFileName.InnerText.Substring(xmlNodeXMLFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeXSDFileName.InnerText = xmlNodeXSDFileName.InnerText.Substring(xmlNodeXSDFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeRPTFileName.InnerText = xmlNodeRPTFileName.InnerText.Substring(xmlNodeRPTFileName.InnerText.LastIndexOf(@"\") + 1);


                iSOAP = InitializeChannel();

                returnString = iSOAP.DocumentOnlinePrint(compressedFiles, doc.OuterXml);

            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();

                    doc = null;
                    belmevelCompression = null;
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }

        #endregion

        #region - Batch

        /// <summary>
        /// Batch counterpart of DocumentOnlinePrint with the same inputs and archive order (report,
        /// schema, data). It returns the service's reply or "ERROR: " plus the exception text.
        /// </summary>
        public string DocumentBatchPrint(string Parameter1, string Parameter2)
        {


            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            XmlDocument doc = null;
            BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = null;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(Parameter2);

                XmlNode xmlNodeXMLFileName = doc.SelectSingleNode("//DocumentPrint/XmlFile");
                XmlNode xmlNodeXSDFileName = doc.SelectSingleNode("//DocumentPrint/XsdFile");
                XmlNode xmlNodeRPTFileName = doc.SelectSingleNode("//DocumentPrint/RPTFile");

                belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                belmevelCompression.AddFile(xmlNodeRPTFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXSDFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXMLFileName.InnerText);
                byte[] compressedFiles = belmevelCompression.Compress();



                xmlNodeXMLFileName.InnerText = xmlNodeXMLFileName.InnerText.Substring(xmlNodeXMLFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeXSDFileName.InnerText = xmlNodeXSDFileName.InnerText.Substring(xmlNodeXSDFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeRPTFileName.InnerText = xmlNodeRPTFileName.InnerText.Substring(xmlNodeRPTFileName.InnerText.LastIndexOf(@"\") + 1);


                iSOAP = InitializeChannel();

                returnString = iSOAP.DocumentBatchPrint(compressedFiles, doc.OuterXml);

            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();

                    doc = null;
                    belmevelCompression = null;
                }
                catch { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Builds an archive from the report and schema files plus the XmlFile of every email
        /// attachment, so the top-level XmlFile node is neither read nor sent. The archive order is
        /// report, schema, then attachments in document order. It returns the service's reply or
        /// "ERROR: " plus the exception text.
        /// </summary>
        public string DocumentBatchEmail(string Parameter1, string Parameter2)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            XmlDocument doc = null;
            BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = null;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(Parameter2);

                XmlNode xmlNodeXSDFileName = doc.SelectSingleNode("//DocumentPrint/XsdFile");
                XmlNode xmlNodeRPTFileName = doc.SelectSingleNode("//DocumentPrint/RPTFile");

                belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                belmevelCompression.AddFile(xmlNodeRPTFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXSDFileName.InnerText);


                xmlNodeXSDFileName.InnerText = xmlNodeXSDFileName.InnerText.Substring(xmlNodeXSDFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeRPTFileName.InnerText = xmlNodeRPTFileName.InnerText.Substring(xmlNodeRPTFileName.InnerText.LastIndexOf(@"\") + 1);

                // Selects every attachment's XmlFile across all email items. If there are none,
                // the archive holds only the report and schema files.
                XmlNodeList emailPDFAttachments = doc.SelectNodes("//DocumentPrint/OutLook/EmailItems/EmailItem/Attachments/Attachment/XmlFile");

                // Each attachment file is added with its full path before that node is cut down to
                // a bare file name, so this read-then-rewrite order must be kept inside the loop.
                foreach (XmlNode xmlNodeAttachment in emailPDFAttachments)
                {
                    belmevelCompression.AddFile(xmlNodeAttachment.InnerText);
                    xmlNodeAttachment.InnerText = xmlNodeAttachment.InnerText.Substring(xmlNodeAttachment.InnerText.LastIndexOf(@"\") + 1);
                }

                // Compression waits until after the loop because the attachments have to be in the
                // archive; calling Compress before the loop would leave them out.
                byte[] compressedFiles = belmevelCompression.Compress();
                iSOAP = InitializeChannel();
                returnString = iSOAP.DocumentBatchEmail(compressedFiles, doc.OuterXml);
            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();

                    doc = null;
                    belmevelCompression = null;

                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Same packaging and path stripping as DocumentBatchPrint, sent to the service's fax
        /// operation. It returns the service's reply or "ERROR: " plus the exception text.
        /// </summary>
        public string DocumentBatchFax(string Parameter1, string Parameter2)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            XmlDocument doc = null;
            BELMEVELInstanceLibrary.BELMEVELCompression belmevelCompression = null;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(Parameter2);

                XmlNode xmlNodeXMLFileName = doc.SelectSingleNode("//DocumentPrint/XmlFile");
                XmlNode xmlNodeXSDFileName = doc.SelectSingleNode("//DocumentPrint/XsdFile");
                XmlNode xmlNodeRPTFileName = doc.SelectSingleNode("//DocumentPrint/RPTFile");

                belmevelCompression = new BELMEVELInstanceLibrary.BELMEVELCompression();
                belmevelCompression.AddFile(xmlNodeRPTFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXSDFileName.InnerText);
                belmevelCompression.AddFile(xmlNodeXMLFileName.InnerText);
                byte[] compressedFiles = belmevelCompression.Compress();



                xmlNodeXMLFileName.InnerText = xmlNodeXMLFileName.InnerText.Substring(xmlNodeXMLFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeXSDFileName.InnerText = xmlNodeXSDFileName.InnerText.Substring(xmlNodeXSDFileName.InnerText.LastIndexOf(@"\") + 1);
                xmlNodeRPTFileName.InnerText = xmlNodeRPTFileName.InnerText.Substring(xmlNodeRPTFileName.InnerText.LastIndexOf(@"\") + 1);


                iSOAP = InitializeChannel();

                returnString = iSOAP.DocumentBatchFax(compressedFiles, doc.OuterXml);

            }
            catch (System.Exception ex)
            {
                returnString = "ERROR: " + ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();

                    doc = null;
                    belmevelCompression = null;
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Triggers document processing for all companies with no result. Exceptions are rethrown
        /// to the caller after the channel has been cleaned up.
        /// </summary>
        public void ProcessDocumentsAllCompanies()
        {

            IServerSideSOAP iSOAP = null;
            try
            {

                iSOAP = InitializeChannel();

                iSOAP.ProcessDocumentsAllCompanies();


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

        }
        /// <summary>
        /// Triggers document archiving for all companies. It has the same error flow as
        /// ProcessDocumentsAllCompanies: cleanup first, then the exception is rethrown.
        /// </summary>
        public void ProcessDocumentArchiveAllCompanies()
        {
            IServerSideSOAP iSOAP = null;
            try
            {
                iSOAP = InitializeChannel();
                iSOAP.ProcessDocumentArchiveAllCompanies();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

        }
        #endregion

        #region - Document Queue

        /// <summary>
        /// Forwards the paging values and filters unchanged and returns the service's page of
        /// results. No bounds are checked on this side, so zero or negative values reach the
        /// service as given.
        /// </summary>
        public SRSDocumentQueueQueryObject QueryDocumentQueue(string OperatorCode, string CompanyId, int PageNumber, int PageSize, Dictionary<string, string> Filters)
        {
            IServerSideSOAP iSOAP = null;
            try
            {
               
                iSOAP = InitializeChannel();
                return iSOAP.QueryDocumentQueue(OperatorCode, CompanyId, PageNumber, PageSize, Filters);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


        }

        /// <summary>
        /// Deletes the listed documents from the queue. A reply containing "ERROR", or any
        /// exception, is rethrown with the prefix "DeleteItemsFromQueue - ", the same text the
        /// report-queue deletion uses.
        /// </summary>
        public string DeleteDocumentsFromQueue(string OperatorCode, string CompId, List<string> GuidList)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
               
                iSOAP = InitializeChannel();


                returnString = iSOAP.DeleteDocumentsFromQueue(OperatorCode, CompId, GuidList);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (Exception ex)
            {
                throw new System.Exception("DeleteItemsFromQueue - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Applies NewStatus to each listed document. Errors, including replies containing "ERROR",
        /// are rethrown with the prefix "ResetReportStatus - ".
        /// </summary>
        public string  ResetDocumentStatus(string OperatorCode, string CompanyId, List<string> GUIDList, int NewStatus)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {          
                iSOAP = InitializeChannel();

                returnString = iSOAP.ResetDocumentStatus(OperatorCode, CompanyId, GUIDList, NewStatus);
                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
              
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("ResetReportStatus - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;

        }

        /// <summary>
        /// Sets one document's priority. "ERROR" in the reply, or any exception, becomes an
        /// exception prefixed "UpdateDocumentPriority - ".
        /// </summary>
        public string UpdateDocumentPriority(string OperatorCode, string CompanyId, string DocumentGuid, int Priority)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
              
                iSOAP = InitializeChannel();

                returnString = iSOAP.UpdateDocumentPriority(OperatorCode, CompanyId, DocumentGuid, Priority);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);


            }
            catch (System.Exception ex)
            {
                throw new System.Exception("UpdateDocumentPriority - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }

        /// <summary>
        /// Marks one document as sent on the service. Replies containing "ERROR", and exceptions,
        /// surface as exceptions prefixed "UpdateDocumenSent - ".
        /// </summary>
        public string UpdateDocumenSent(string OperatorCode, string CompanyId, string DocumentGuid)
        {
            IServerSideSOAP iSOAP = null;
            string returnString = string.Empty;
            try
            {
                
                iSOAP = InitializeChannel();

                returnString = iSOAP.UpdateDocumenSent(OperatorCode, CompanyId, DocumentGuid);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);


            }
            catch (System.Exception ex)
            {
                throw new System.Exception("UpdateDocumenSent - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }

        /// <summary>
        /// Document-side counterpart of UpdateOperatorPreference with the same error contract,
        /// using the prefix "UpdateOperatorPreferenceDocuments - ".
        /// </summary>
        public string UpdateOperatorPreferenceDocuments(string OperatorCode, string OperatorNetCode, string Compid, string Preferences)
        {
            string returnString = string.Empty;

            IServerSideSOAP iSOAP = null;
            try
            {
                
                iSOAP = InitializeChannel();
                returnString = iSOAP.UpdateOperatorPreferenceDocuments(OperatorCode, OperatorNetCode, Compid, Preferences);

                if (returnString.Contains("ERROR")) throw new System.Exception(returnString);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("UpdateOperatorPreferenceDocuments - " + ex.Message);
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return returnString;
        }
        /// <summary>
        /// Unlike QueryReportInbox, a successful reply is returned without a wrapping element. Only
        /// the error path builds a ReportInbox root, so callers get different shapes on success and
        /// failure.
        /// </summary>
        public string QueryDocumentInbox(string Operator, string OperatorNetCode, string CompId)
        {
            IServerSideSOAP iSOAP = null;
            String returnString = string.Empty;
            try
            {
                iSOAP = InitializeChannel();

                // The service's string is passed through unchanged; whether it has a root element
                // depends entirely on the service.
                returnString = iSOAP.QueryDocumentInbox(Operator, OperatorNetCode, CompId);
            }
            catch (System.Exception ex)
            {
                // The escaping works as in QueryReportInbox, so the error text cannot break the
                // XML.
                returnString = "<ReportInbox><Error>" + System.Security.SecurityElement.Escape(ex.Message) + "</Error></ReportInbox>";
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }


            return returnString;
        }
        /// <summary>
        /// Document counterpart of GetPurgeManagerData. Success returns the service's object from
        /// inside the try; failure returns a new SRSPurgeManager with only ErrorMessage set.
        /// </summary>
        public SRSPurgeManager GetDocumentPurgeManagerData(string Operator, string OperatorNetCode, string CompanyId)
        {

            IServerSideSOAP iSOAP = null;
            SRSPurgeManager WcfResult = new SRSPurgeManager();
            try
            {

                iSOAP = InitializeChannel();
                return iSOAP.GetDocumentPurgeManagerData(Operator, OperatorNetCode, CompanyId);
            }
            catch (System.Exception ex)
            {
                WcfResult.ErrorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return WcfResult;

        }
        /// <summary>
        /// Document counterpart of PurgeReportQueue. On failure the caller's object comes back with
        /// ErrorMessage set, and a null argument makes the catch itself throw
        /// NullReferenceException.
        /// </summary>
        public SRSPurgeManager PurgeDocumentQueue(string Operator, string OperatorNetCode, string CompanyId, SRSPurgeManager srsPurgeManager)
        {
            IServerSideSOAP iSOAP = null;
            try
            {
                iSOAP = InitializeChannel();
                srsPurgeManager = iSOAP.PurgeDocumentQueue(Operator, OperatorNetCode, CompanyId, srsPurgeManager);

            }
            catch (System.Exception ex)
            {
                srsPurgeManager.ErrorMessage = ex.Message;
            }
            finally
            {
                try
                {
                    if (iSOAP != null) ((IClientChannel)iSOAP).Close();

                    if (ChannelFac != null) ChannelFac.Close();
                }
                catch (System.Exception) { if (iSOAP != null) ((IClientChannel)iSOAP).Abort(); if (ChannelFac != null) ChannelFac.Abort(); }
            }

            return srsPurgeManager;

        }
        #endregion 

        #endregion
    }
}
