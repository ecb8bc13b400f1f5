// Stand-in for the SRS Server, which can't be had: hosts the project's own IServerSideSOAP over
// net.tcp and keeps every queue in memory for as long as it runs. Rendering is its one shortcut:
// a rendered report or document is plain UTF-8 text listing the template and the data it was given.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using BELMEVELCrystalGuiClient.Classes;
using DraviRen.Classes;
using DraviRen.Classes.Database;
using DraviRen.Classes.PurgeManager;
using DraviRen.Classes.ReportDesigner;
using DraviRen.Classes.Scheduler;
using ValvaRex;

namespace SRSServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class SRSServerStandIn : IServerSideSOAP
    {
        public static string Companies = ConfigurationManager.AppSettings["Companies"] ?? string.Empty;
        public static string PrintFolder = Folder("PrintFolder");
        public static string TemplateFolder = Folder("TemplateFolder");

        private static readonly Dictionary<int, string> StatusTable = new Dictionary<int, string>
        {
            { 0, "Queued" }, { 1, "Processing" }, { 2, "Completed" }, { 3, "Failed" }, { 4, "Archived" }
        };

        /// <summary>
        /// One queued report, document or scheduled report: its row as the client sees it (Row is
        /// dynamic, so the report and document queues share the code below) and what the row leaves out.
        /// </summary>
        private class Item
        {
            public string Key;
            public string Compid;
            public dynamic Row;
            public List<ClientParameterField> Parameters = new List<ClientParameterField>();
            public XElement Request;
            public byte[] Input, Completed, Exported;
        }

        private readonly List<Item> reports = new List<Item>();
        private readonly List<Item> documents = new List<Item>();
        private readonly List<Item> scheduled = new List<Item>();
        private readonly List<SRSReportSchedule> schedules = new List<SRSReportSchedule>();
        private readonly Dictionary<string, string[]> preferences = new Dictionary<string, string[]>();

        public static void Main(string[] args)
        {
            ServiceHost host = Start(args.Length > 0 ? args[0] : "localhost:8090");
            Console.WriteLine("SRS Server stand-in listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string address)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                MaxConnections = 10000000,
                ListenBacklog = 10000000,
                ReceiveTimeout = TimeSpan.FromHours(4),
                SendTimeout = TimeSpan.FromHours(4),
            };
            binding.ReaderQuotas.MaxDepth = 10000;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            ServiceHost host = new ServiceHost(new SRSServerStandIn());
            CustomBinding gated = new CustomBinding(binding);
            gated.Elements.Insert(gated.Elements.Count - 1, new AcceptGateBindingElement());
            host.AddServiceEndpoint(typeof(IServerSideSOAP), gated, "net.tcp://" + address.TrimEnd('/') + "/SRS/SOAP");
            host.Open();
            return host;
        }

        #region Helpers

        private static string Folder(string setting)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[setting] ?? string.Empty);
        }

        private static string Try(Func<string> answer)
        {
            try
            {
                return answer();
            }
            catch (Exception ex)
            {
                return "ERROR: " + ex.Message;
            }
        }

        private static string FileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        private static byte[] Render(string template, IEnumerable<string> data)
        {
            return Encoding.UTF8.GetBytes(template + "\n" + string.Join("\n", data) + "\n");
        }

        private static void SetStatus(dynamic row, int status)
        {
            if (!StatusTable.ContainsKey(status)) throw new Exception("Unknown status code " + status);
            row.Status = status;
            row.StatusDescription = StatusTable[status];
        }

        private static bool Owned(Item item, string operatorCode, string companyId)
        {
            return item.Compid == companyId && item.Row.OperatorCode == operatorCode;
        }

        private static Item Find(List<Item> items, string key, string companyId)
        {
            Item item = items.FirstOrDefault(i => i.Key == key && i.Compid == companyId);
            if (item == null) throw new FaultException("Unknown GUID " + key);
            return item;
        }

        private static IEnumerable<Item> Matching(List<Item> items, string operatorCode, string companyId, Dictionary<string, string> filters)
        {
            List<Item> rows = items.Where(i => Owned(i, operatorCode, companyId)).ToList();
            foreach (KeyValuePair<string, string> filter in filters ?? new Dictionary<string, string>())
            {
                if (rows.Count == 0) break;
                var column = ((object)rows[0].Row).GetType().GetProperty(filter.Key);
                if (column == null) throw new Exception("Unknown column " + filter.Key);
                rows = rows.Where(i => Convert.ToString(column.GetValue(i.Row)) == filter.Value).ToList();
            }
            return rows;
        }

        private static string Inbox(List<Item> items, string operatorCode, string companyId, string tag, params string[] columns)
        {
            return string.Concat(items.Where(i => Owned(i, operatorCode, companyId) && i.Row.Status == 2 && i.Row.Viewed == 0)
                .Select(i => new XElement(tag, columns.Select(c => new XElement(c, ((object)i.Row).GetType().GetProperty(c).GetValue(i.Row))))
                .ToString(SaveOptions.DisableFormatting)));
        }

        private static string Reprioritize(List<Item> items, string companyId, string guid, int priority)
        {
            return Try(() =>
            {
                Find(items, guid, companyId).Row.Priority = priority;
                return "1 row updated";
            });
        }

        private static string Reset(List<Item> items, string companyId, List<string> guids, int status)
        {
            return Try(() =>
            {
                List<Item> found = guids.Select(g => Find(items, g, companyId)).ToList();
                found.ForEach(i => SetStatus(i.Row, status));
                return found.Count + " rows updated";
            });
        }

        private static string Delete(List<Item> items, string companyId, List<string> guids)
        {
            return Try(() =>
            {
                List<Item> found = guids.Select(g => Find(items, g, companyId)).ToList();
                return items.RemoveAll(found.Contains) + " rows deleted";
            });
        }

        private static SRSPurgeManager PurgeData(List<Item> items, string companyId)
        {
            return new SRSPurgeManager
            {
                Operators = items.Where(i => i.Compid == companyId).Select(i => (string)i.Row.OperatorCode).Distinct().ToList(),
                ReportStatus = new Dictionary<int, string>(StatusTable)
            };
        }

        private static SRSPurgeManager Purge(List<Item> items, string companyId, SRSPurgeManager purge)
        {
            if (!purge.PurgBydate && !purge.PurgByOperator && !purge.PurgByStatus)
            {
                purge.ErrorMessage = "No purge filter is set, nothing was deleted";
                return purge;
            }
            purge.RowsDeleted = items.RemoveAll(i => i.Compid == companyId
                && (!purge.PurgBydate || (i.Row.RequestDate >= purge.FromDate && i.Row.RequestDate <= purge.ToDate))
                && (!purge.PurgByOperator || purge.Operators.Contains((string)i.Row.OperatorCode))
                && (!purge.PurgByStatus || purge.StatusCodesToDelete.Contains((int)i.Row.Status)));
            return purge;
        }

        private void Process(List<Item> queued)
        {
            foreach (Item item in queued)
            {
                SRSReportQueueQuery row = item.Row;
                string[] data = item.Parameters.Select(p => p.Name + " = " + p.Value).ToArray();
                item.Completed = Render(row.ReportName, data);
                if (row.ExportRequired == 1) item.Exported = Render(row.ReportName + row.ExportExt, data);
                row.CompletedDate = DateTime.Now;
                SetStatus(row, 2);
            }
        }

        #endregion

        #region Reports, companies and preferences

        public string GetVersion(string Parameter1, string Parameter2)
        {
            return typeof(IServerSideSOAP).Assembly.GetName().Version + "-" + Environment.MachineName;
        }

        public string LoadAllCompanies()
        {
            return new XElement("Companies", Companies.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => new XElement("Company", c.Trim()))).ToString(SaveOptions.DisableFormatting);
        }

        public string AddSRSReportToQueue(string Parameter1, string Parameter2, ClientParameterValueList Parameter3)
        {
            return Try(() =>
            {
                XElement request = XElement.Parse(Parameter1);
                string name = (string)request.Element("ReportName");
                if (string.IsNullOrEmpty(name)) throw new Exception("The request names no report");
                string exportExt = (string)request.Element("ExportExt");
                SRSReportQueueQuery row = new SRSReportQueueQuery
                {
                    ReportGuid = Guid.NewGuid().ToString(),
                    ReportName = name,
                    Priority = (int?)request.Element("Priority") ?? 0,
                    RequestDate = DateTime.Now,
                    ExportRequired = string.IsNullOrEmpty(exportExt) ? 0 : 1,
                    ExportExt = exportExt,
                    OperatorCode = (string)request.Element("OperatorCode"),
                    OperatorNetCode = (string)request.Element("OperatorNetCode")
                };
                SetStatus(row, 0);
                reports.Add(new Item { Key = row.ReportGuid, Compid = (string)request.Element("CompanyId"), Row = row, Parameters = Parameter3?.Values ?? new List<ClientParameterField>() });
                return row.ReportGuid;
            });
        }

        public void ProcessReportsAllCompanies()
        {
            Process(reports.Where(i => i.Row.Status == 0).ToList());
        }

        public void RestartReports()
        {
            List<Item> left = reports.Where(i => i.Row.Status == 1).ToList();
            left.ForEach(i => SetStatus(i.Row, 0));
            Process(left);
        }

        public ClientParameterContainer CheckReportCrystalParameters(string OperatorCode, string OperatorNetCode, string CompanyId, string XmlCrystalParameters, string ReportName, string dbName, string schemaName)
        {
            return new ClientParameterContainer
            {
                Fields = XElement.Parse(XmlCrystalParameters).Elements("Parameter")
                    .Select(p => new ClientParameterField { Name = (string)p.Attribute("Name"), Value = p.Value }).ToList()
            };
        }

        public ParameterQueryResultList GetParameterQueryResults(string OperatorCode, ClientParameterField clientParameter)
        {
            return new ParameterQueryResultList
            {
                Results = reports.SelectMany(i => i.Parameters).Where(p => p.Name == clientParameter.Name).Select(p => p.Value).Distinct().ToList()
            };
        }

        public SRSReportQueueQueryObject QueryReportQueue(string OperatorCode, string CompanyId, Dictionary<string, string> Filters)
        {
            SRSReportQueueQueryObject result = new SRSReportQueueQueryObject();
            try
            {
                result.ReportQueueQueryList = Matching(reports, OperatorCode, CompanyId, Filters).Select(i => (SRSReportQueueQuery)i.Row).ToList();
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }
            return result;
        }

        public string QueryReportInbox(string Operator, string OperatorNetCode, string CompId)
        {
            return Inbox(reports, Operator, CompId, "Report", "ReportGuid", "ReportName", "CompletedDate");
        }

        public byte[] QueryCompletedReport(string ReportGuid, string CompanyId)
        {
            Item item = Find(reports, ReportGuid, CompanyId);
            if (item.Completed == null) throw new FaultException("The report " + ReportGuid + " is not completed");
            item.Row.Viewed = 1;
            return item.Completed;
        }

        public byte[] QueryExportedReport(string ReportGuid, string CompanyId)
        {
            Item item = Find(reports, ReportGuid, CompanyId);
            if (item.Exported == null) throw new FaultException("The report " + ReportGuid + " has no export");
            return item.Exported;
        }

        public string UpdateReportPriority(string OperatorCode, string CompanyId, string ReportGUID, int Priority)
        {
            return Reprioritize(reports, CompanyId, ReportGUID, Priority);
        }

        public string ResetReportStatus(string OperatorCode, string CompanyId, List<string> GUIDList, int NewStatus)
        {
            return Reset(reports, CompanyId, GUIDList, NewStatus);
        }

        public string DeleteItemsFromQueue(string OperatorCode, string CompId, List<string> GuidList)
        {
            return Delete(reports, CompId, GuidList);
        }

        public SRSPurgeManager GetPurgeManagerData(string Operator, string OperatorNetCode, string CompId)
        {
            return PurgeData(reports, CompId);
        }

        public SRSPurgeManager PurgeReportQueue(string Operator, string OperatorNetCode, string CompId, SRSPurgeManager srspurgemanager)
        {
            return Purge(reports, CompId, srspurgemanager);
        }

        private string[] Preferences(string operatorCode, string companyId)
        {
            string key = operatorCode + "|" + companyId;
            if (!preferences.ContainsKey(key)) preferences[key] = new[] { string.Empty, string.Empty };
            return preferences[key];
        }

        public string QueryOperatorPreference(string OperatorCode, string OperatorNetCode, string CompId)
        {
            string[] stored = Preferences(OperatorCode, CompId);
            return "<Preferences><Reports>" + stored[0] + "</Reports><Documents>" + stored[1] + "</Documents></Preferences>";
        }

        public string UpdateOperatorPreference(string OperatorCode, string OperatorNetCode, string CompId, string Preferences)
        {
            this.Preferences(OperatorCode, CompId)[0] = Preferences;
            return "Report preferences updated";
        }

        public string UpdateOperatorPreferenceDocuments(string OperatorCode, string OperatorNetCode, string CompId, string Preferences)
        {
            this.Preferences(OperatorCode, CompId)[1] = Preferences;
            return "Document preferences updated";
        }

        public string QueryOperatorActivity(string OperatorCode, string OperatorNetCode, string CompId)
        {
            Func<string, List<Item>, XElement> counts = (tag, items) => new XElement(tag, StatusTable.Select(s =>
                new XElement("Status", new XAttribute("Code", s.Key), new XAttribute("Description", s.Value),
                    items.Count(i => Owned(i, OperatorCode, CompId) && i.Row.Status == s.Key))));
            return new XElement("OperatorActivity", counts("Reports", reports), counts("Documents", documents)).ToString(SaveOptions.DisableFormatting);
        }

        public SRSReportDesignerObject DesignReport(string OperatorCode, string OperatorNetCode, string CompanyId, string XMLIn)
        {
            SRSReportDesignerObject result = new SRSReportDesignerObject();
            try
            {
                result.DocumentTemplateName = (string)XElement.Parse(XMLIn).Element("DocumentTemplateName");
                result.ReportToDesign = File.ReadAllBytes(Path.Combine(TemplateFolder, FileName(result.DocumentTemplateName)));
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }
            return result;
        }

        public List<string> RetrievePrintersOnServer()
        {
            return Directory.GetDirectories(PrintFolder).Select(Path.GetFileName).OrderBy(p => p).ToList();
        }

        public string TestSQLConnection(string SQLServerName, string UserName, string Password, bool IsWindowsAuthentication, string CompanyId)
        {
            return Try(() =>
            {
                string[] server = SQLServerName.Split(',', ':');
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(server[0], server.Length > 1 ? int.Parse(server[1]) : 1433);
                }
                return "Connected to " + SQLServerName;
            });
        }

        #endregion

        #region Schedules

        public string AddScheduleReport(string Operator, string CompId, SRSScheduleObject ScheduleObject)
        {
            return Try(() =>
            {
                if (ScheduleObject.SRSReportScheduleList == null || ScheduleObject.SRSReportScheduleList.Count == 0) throw new Exception("The schedule has no reports");
                string scheduleGuid = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(ScheduleObject.OldScheduleId)) schedules.RemoveAll(s => s.Compid == CompId && s.OperatorCode == Operator && s.ScheduleId == ScheduleObject.OldScheduleId);
                foreach (SRSReportSchedule row in ScheduleObject.SRSReportScheduleList)
                {
                    row.Compid = CompId;
                    row.OperatorCode = Operator;
                    row.ScheduleGuid = scheduleGuid;
                    schedules.Add(row);
                }
                return scheduleGuid;
            });
        }

        public string DeleteReportSchedule(string Operator, string CompId, string EditingEventID)
        {
            return Try(() =>
            {
                int deleted = schedules.RemoveAll(s => s.Compid == CompId && s.OperatorCode == Operator && s.ScheduleId == EditingEventID);
                if (deleted == 0) throw new Exception("Unknown schedule " + EditingEventID);
                return deleted + " rows deleted";
            });
        }

        private List<SRSReportSchedule> Schedule(string companyId, Func<SRSReportSchedule, bool> match)
        {
            return schedules.Where(s => s.Compid == companyId && match(s)).OrderBy(s => s.ScheduleOrder).ToList();
        }

        public SRSScheduleObject GetReportSchedule(string Operator, string CompId, string EditingEventID)
        {
            List<SRSReportSchedule> rows = Schedule(CompId, s => s.OperatorCode == Operator && s.ScheduleId == EditingEventID);
            return new SRSScheduleObject { SRSReportScheduleList = rows, OldScheduleId = EditingEventID, OldScheduleGUID = rows.Select(s => s.ScheduleGuid).FirstOrDefault() };
        }

        public void ProcessSchedule(string ScheduleGUID, string CompanyId)
        {
            List<SRSReportSchedule> rows = Schedule(CompanyId, s => s.ScheduleGuid == ScheduleGUID);
            if (rows.Count == 0) throw new FaultException("Unknown schedule GUID " + ScheduleGUID);
            foreach (SRSReportSchedule schedule in rows)
            {
                string exportExt = string.IsNullOrEmpty(schedule.ReportOptions) ? null
                    : (string)XElement.Parse(schedule.ReportOptions).DescendantsAndSelf("ExportExt").FirstOrDefault();
                string[] data = { schedule.BoXmlIn, schedule.ReportParameters == null ? null : Encoding.UTF8.GetString(schedule.ReportParameters) };
                SRSScheduleQueueQuery row = new SRSScheduleQueueQuery
                {
                    Guid = Guid.NewGuid().ToString(),
                    ReportGuid = Guid.NewGuid().ToString(),
                    ScheduleId = schedule.ScheduleId,
                    ExportExt = exportExt,
                    ScheduleSubject = schedule.ReportDescription,
                    CompletedDate = DateTime.Now,
                    ReportName = schedule.ReportID,
                    OperatorCode = schedule.OperatorCode,
                    Compid = CompanyId
                };
                SetStatus(row, 2);
                scheduled.Add(new Item
                {
                    Key = row.Guid,
                    Compid = CompanyId,
                    Row = row,
                    Completed = Render(schedule.ReportID, data.Where(d => d != null)),
                    Exported = string.IsNullOrEmpty(exportExt) ? null : Render(schedule.ReportID + "." + exportExt, data.Where(d => d != null))
                });
            }
        }

        public List<SRSScheduleQueueQuery> QueryReportScheduleQueue(string OperatorCode, string CompanyId)
        {
            return scheduled.Where(i => Owned(i, OperatorCode, CompanyId)).Select(i => (SRSScheduleQueueQuery)i.Row).ToList();
        }

        public string DeleteSchdeduleStatus(string OperatorCode, string CompanyId, List<string> GuidList)
        {
            return Delete(scheduled, CompanyId, GuidList);
        }

        public byte[] QueryScheduledReport(string ReportGuid, string CompanyId, string ExportExt)
        {
            Item item = scheduled.FirstOrDefault(i => i.Compid == CompanyId && i.Row.ReportGuid == ReportGuid);
            byte[] report = item == null ? null : string.IsNullOrEmpty(ExportExt) ? item.Completed : item.Exported;
            if (report == null) throw new FaultException("No scheduled report " + ReportGuid + " " + ExportExt);
            return report;
        }

        #endregion

        #region Documents

        private static List<string> DataFiles(XElement request)
        {
            return request.Elements("XmlFile").Concat(request.Descendants("Attachment").Elements("XmlFile")).Select(f => f.Value).ToList();
        }

        /// <summary>The files of a document's archive by name; each file that the request names must be there.</summary>
        private static Dictionary<string, byte[]> Unpack(byte[] archive, XElement request)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (MemoryStream content = new MemoryStream())
                    {
                        entry.Open().CopyTo(content);
                        files[entry.Name] = content.ToArray();
                    }
                }
            }
            foreach (string name in DataFiles(request).Concat(new[] { (string)request.Element("RPTFile"), (string)request.Element("XsdFile") }))
            {
                if (name == null || !files.ContainsKey(name)) throw new Exception("The archive holds no file " + name);
            }
            return files;
        }

        private static byte[] Pack(Dictionary<string, byte[]> files)
        {
            MemoryStream archive = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(archive, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, byte[]> file in files)
                {
                    using (Stream entry = zip.CreateEntry(file.Key).Open()) entry.Write(file.Value, 0, file.Value.Length);
                }
            }
            return archive.ToArray();
        }

        private static byte[] RenderDocument(Dictionary<string, byte[]> files, XElement request, string dataFile)
        {
            return Render((string)request.Element("RPTFile"), new[] { Encoding.UTF8.GetString(files[dataFile]) });
        }

        private string PrinterFolder(XElement request)
        {
            string printer = (string)request.Element("Printer");
            if (!RetrievePrintersOnServer().Contains(printer)) throw new Exception("Unknown printer " + printer);
            return Path.Combine(PrintFolder, printer);
        }

        private string Enqueue(byte[] archive, string xml, int destination)
        {
            return Try(() =>
            {
                XElement request = XElement.Parse(xml);
                Unpack(archive, request);
                string outFile = (string)request.Element("OutFile");
                SRSDocumentQueueQuery row = new SRSDocumentQueueQuery
                {
                    ReportGuid = Guid.NewGuid().ToString(),
                    DocType = (string)request.Element("DocType"),
                    RequestDate = DateTime.Now,
                    DocDestination = destination,
                    OperatorCode = (string)request.Element("Operator"),
                    Compid = (string)request.Element("CompanyId"),
                    OutFileName = outFile == null ? null : FileName(outFile),
                    BatchCount = destination == 2 ? request.Descendants("EmailItem").Count() : DataFiles(request).Count,
                    EmailRequired = destination == 2 ? 1 : 0,
                    EmailInfo = destination == 2 ? request.Element("OutLook").ToString(SaveOptions.DisableFormatting) : null
                };
                SetStatus(row, 0);
                documents.Add(new Item { Key = row.ReportGuid, Compid = row.Compid, Row = row, Request = request, Input = archive });
                return row.ReportGuid;
            });
        }

        public string DocumentOnlinePreview(byte[] Parameter1, string Parameter2, out byte[] Parameter3)
        {
            Parameter3 = null;
            try
            {
                XElement request = XElement.Parse(Parameter2);
                byte[] output = RenderDocument(Unpack(Parameter1, request), request, (string)request.Element("XmlFile"));
                bool printReport;
                Parameter3 = bool.TryParse((string)request.Element("PrintReport"), out printReport) && printReport ? output
                    : Pack(new Dictionary<string, byte[]> { { (string)request.Element("OutFile"), output } });
                return string.Empty;
            }
            catch (Exception ex)
            {
                return "ERROR: " + ex.Message;
            }
        }

        public string DocumentOnlinePrint(byte[] Parameter1, string Parameter2)
        {
            return Try(() =>
            {
                XElement request = XElement.Parse(Parameter2);
                string dataFile = (string)request.Element("XmlFile");
                byte[] output = RenderDocument(Unpack(Parameter1, request), request, dataFile);
                string outFile = FileName((string)request.Element("OutFile") ?? Path.ChangeExtension(dataFile, ".pdf"));
                File.WriteAllBytes(Path.Combine(PrinterFolder(request), outFile), output);
                return "Printed " + outFile + " on " + (string)request.Element("Printer");
            });
        }

        public string DocumentBatchPrint(byte[] Parameter1, string Parameter2)
        {
            return Enqueue(Parameter1, Parameter2, 1);
        }

        public string DocumentBatchEmail(byte[] Parameter1, string Parameter2)
        {
            return Enqueue(Parameter1, Parameter2, 2);
        }

        public string DocumentBatchFax(byte[] Parameter1, string Parameter2)
        {
            return Enqueue(Parameter1, Parameter2, 3);
        }

        public void ProcessDocumentsAllCompanies()
        {
            foreach (Item item in documents.Where(i => i.Row.Status == 0).ToList())
            {
                SRSDocumentQueueQuery row = item.Row;
                try
                {
                    Dictionary<string, byte[]> files = Unpack(item.Input, item.Request);
                    Dictionary<string, byte[]> outputs = DataFiles(item.Request).ToDictionary(f => Path.ChangeExtension(f, ".pdf"), f => RenderDocument(files, item.Request, f));
                    if (row.DocDestination == 1)
                    {
                        string folder = PrinterFolder(item.Request);
                        foreach (KeyValuePair<string, byte[]> output in outputs) File.WriteAllBytes(Path.Combine(folder, output.Key), output.Value);
                        row.Sent = 1;
                    }
                    item.Exported = Pack(outputs);
                    row.OutFileName = row.OutFileName ?? outputs.Keys.First();
                    row.CompletedDate = DateTime.Now;
                    SetStatus(row, 2);
                }
                catch (Exception)
                {
                    SetStatus(row, 3);
                }
            }
        }

        public void ProcessDocumentArchiveAllCompanies()
        {
            documents.Where(i => i.Row.Status == 2 && i.Row.Sent == 1).ToList().ForEach(i => SetStatus(i.Row, 4));
        }

        public SRSDocumentQueueQueryObject QueryDocumentQueue(string OperatorCode, string CompanyId, int PageNumber, int PageSize, Dictionary<string, string> Filters)
        {
            SRSDocumentQueueQueryObject result = new SRSDocumentQueueQueryObject();
            try
            {
                List<SRSDocumentQueueQuery> rows = Matching(documents, OperatorCode, CompanyId, Filters).Select(i => (SRSDocumentQueueQuery)i.Row).OrderBy(r => r.RequestDate).ToList();
                result.TotalRowCount = rows.Count;
                result.DocumentQueueQueryList = rows.Skip((PageNumber - 1) * PageSize).Take(PageSize).ToList();
                result.PageRowCount = result.DocumentQueueQueryList.Count;
                result.FirstRowNumber = (PageNumber - 1) * PageSize + 1;
                result.LastRowNumber = result.FirstRowNumber + result.PageRowCount - 1;
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }
            return result;
        }

        public string ResetDocumentStatus(string OperatorCode, string CompanyId, List<string> GUIDList, int NewStatus)
        {
            return Reset(documents, CompanyId, GUIDList, NewStatus);
        }

        public string DeleteDocumentsFromQueue(string OperatorCode, string CompId, List<string> GuidList)
        {
            return Delete(documents, CompId, GuidList);
        }

        public string UpdateDocumentPriority(string OperatorCode, string CompanyId, string DocumentGUID, int Priority)
        {
            return Reprioritize(documents, CompanyId, DocumentGUID, Priority);
        }

        public string UpdateDocumenSent(string OperatorCode, string CompanyId, string DocumentGUID)
        {
            return Try(() =>
            {
                Find(documents, DocumentGUID, CompanyId).Row.Sent = 1;
                return "1 row updated";
            });
        }

        public SRSCompletedDocument QueryCompletedDocument(string DocumentGUID, string CompanyId)
        {
            Item item = Find(documents, DocumentGUID, CompanyId);
            item.Row.Viewed = 1;
            return new SRSCompletedDocument { ReportGuid = DocumentGUID, OutFileName = item.Row.OutFileName, ExportedReport = item.Exported ?? new byte[0] };
        }

        public string QueryDocumentInbox(string Operator, string OperatorNetCode, string CompId)
        {
            return "<DocumentInbox>" + Inbox(documents, Operator, CompId, "Document", "ReportGuid", "OutFileName", "CompletedDate") + "</DocumentInbox>";
        }

        public SRSPurgeManager GetDocumentPurgeManagerData(string Operator, string OperatorNetCode, string CompId)
        {
            return PurgeData(documents, CompId);
        }

        public SRSPurgeManager PurgeDocumentQueue(string Operator, string OperatorNetCode, string CompId, SRSPurgeManager srsPurgeManager)
        {
            return Purge(documents, CompId, srsPurgeManager);
        }

        #endregion
    }
}
