/*
 * Tests the report side of the ValvaRex client against the shared fixture server: queueing,
 * processing, inbox, export, queue management, purging, preferences, activity counts, templates,
 * printers and SQL reachability. Queue sends a report request under the test's unique operator
 * code with name and value parameter pairs, and Rows reads that operator's queue back through
 * column filters. Status codes 0 to 4 stand for Queued, Processing, Completed, Failed and
 * Archived; the activity and purge tests show this order. Tests that change the service address
 * restore the fixture connection in a finally block, because that address lives in shared static
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using BELMEVELCrystalGuiClient.Classes;
using DraviRen.Classes;
using DraviRen.Classes.Database;
using DraviRen.Classes.PurgeManager;
using Xunit;

namespace ValvaRex.Tests
{
    [Collection("SRS Server")]
    public class ReportJobTests
    {
        private readonly SRSServerFixture server;
        private readonly ValvaRex_Class srs;
        /// <summary>
        /// xUnit creates a fresh instance per test, so each test queues under its own operator and
        /// filters its rows by it.
        /// </summary>
        private readonly string op = "OP" + Guid.NewGuid().ToString("N");

        public ReportJobTests(SRSServerFixture server)
        {
            this.server = server;
            srs = server.Client();
        }

        /// <summary>
        /// The parameters are flattened name and value pairs read two at a time, so an even count
        /// is expected. Priority is always 3. The result is the new GUID, or a string starting with
        /// "ERROR: ".
        /// </summary>
        private string Queue(string reportName, string exportExt = "", params string[] parameters)
        {
            ClientParameterValueList values = new ClientParameterValueList();
            for (int i = 0; i < parameters.Length; i += 2) values.Values.Add(new ClientParameterField { Name = parameters[i], Value = parameters[i + 1] });
            return srs.AddSRSReportToQueue("<SRSReport><OperatorCode>" + op + "</OperatorCode><OperatorNetCode>net</OperatorNetCode><CompanyId>C1</CompanyId><ReportName>"
                + reportName + "</ReportName><Priority>3</Priority><ExportExt>" + exportExt + "</ExportExt></SRSReport>", string.Empty, values);
        }

        /// <summary>
        /// The filters are column and value pairs; a repeated column keeps its last value. The null
        /// ErrorMessage check makes a bad filter fail here instead of as an empty list.
        /// </summary>
        private List<SRSReportQueueQuery> Rows(params string[] filters)
        {
            Dictionary<string, string> byColumn = new Dictionary<string, string>();
            for (int i = 0; i < filters.Length; i += 2) byColumn[filters[i]] = filters[i + 1];
            SRSReportQueueQueryObject queue = srs.QueryReportQueue(op, "C1", byColumn);
            Assert.Null(queue.ErrorMessage);
            return queue.ReportQueueQueryList;
        }

        [Fact]
        public void InitializeServiceNamesTheServerMachine()
        {
            // A fresh client instance is used, yet the assertions read static MAHelper fields, so
            // initializing also sets the machine name and app-server flag that every client sees.
            Assert.Equal("Service Initialized on: net.tcp://" + server.Address + "/SRS/SOAP", new ValvaRex_Class().InitializeService(server.Address, string.Empty));
            Assert.Equal(Environment.MachineName, MAHelper.ServiceMachineName);
            Assert.True(MAHelper.ServiceOnAppServer);
        }

        [Fact]
        public void LoadAllCompaniesListsTheServerCompanies()
        {
            Assert.Equal("<Companies><Company>C1</Company><Company>C2</Company></Companies>", srs.LoadAllCompanies());
        }

        [Fact]
        public void AddSRSReportToQueueQueuesTheRequest()
        {
            string guid = Queue("Sales", ".csv");
            SRSReportQueueQuery row = Assert.Single(Rows());
            // Status 0 is Queued. Giving an ExportExt sets ExportRequired to 1.
            Assert.Equal(new object[] { guid, "Sales", 3, 0, "Queued", 1, ".csv" },
                new object[] { row.ReportGuid, row.ReportName, row.Priority, row.Status, row.StatusDescription, row.ExportRequired, row.ExportExt });
            // An empty report name is rejected as an error string rather than queued.
            Assert.StartsWith("ERROR: ", Queue(string.Empty));
        }

        [Fact]
        public void ProcessReportsAllCompaniesRendersTheQueuedReports()
        {
            string guid = Queue("Sales", string.Empty, "Region", "North", "Year", "2026");
            srs.ProcessReportsAllCompanies();
            Assert.Equal("Completed", Assert.Single(Rows()).StatusDescription);
            // The rendered report is its name on the first line, then one "Name = Value" line per
            // parameter, in the order queued.
            Assert.Equal("Sales\nRegion = North\nYear = 2026\n", File.ReadAllText(srs.QueryCompletedReport(guid, "C1", "Sales")));
        }

        [Fact]
        public void RestartReportsProcessesTheReportsLeftProcessing()
        {
            string left = Queue("Left"), waiting = Queue("Waiting");
            // Status 1 is Processing. RestartReports picks up only rows left in that state, so
            // Left completes and Waiting stays Queued.
            srs.ResetReportStatus(op, "C1", new List<string> { left }, 1);
            srs.RestartReports();
            Assert.Equal(new[] { "Completed", "Queued" }, Rows().Select(r => r.StatusDescription));
            srs.ResetReportStatus(op, "C1", new List<string> { waiting }, 1);
            srs.LoadAllCompanies();
            // After Waiting is set to Processing, LoadAllCompanies also completes it, leaving
            // every row at status 2.
            Assert.All(Rows(), r => Assert.Equal(2, r.Status));
        }

        [Fact]
        public void CheckReportCrystalParametersReadsTheParameters()
        {
            ClientParameterContainer container = srs.CheckReportCrystalParameters(op, "net", "C1",
                "<Parameters><Parameter Name=\"Region\">North</Parameter><Parameter Name=\"Year\">2026</Parameter></Parameters>", "Sales", "db", "dbo");
            // The Parameter elements become fields in document order, with the Name attribute as
            // the name and the element text as the value.
            Assert.Equal(new[] { "Region=North", "Year=2026" }, container.Fields.Select(f => f.Name + "=" + f.Value));
        }

        [Fact]
        public void GetParameterQueryResultsGivesTheDistinctValuesQueued()
        {
            // The parameter name includes the operator code, so values queued by other tests never
            // mix in.
            string name = "Param" + op;
            Queue("Sales", string.Empty, name, "North");
            Queue("Sales", string.Empty, name, "South", "Other", "East");
            Queue("Stock", string.Empty, name, "North");
            // North, queued twice across Sales and Stock, is returned once. The value of the
            // unrelated Other parameter is not included.
            Assert.Equal(new[] { "North", "South" }, srs.GetParameterQueryResults(op, new ClientParameterField { Name = name }).Results);
        }

        [Fact]
        public void QueryReportQueueKeepsTheRowsMatchingEveryFilter()
        {
            Queue("Sales");
            string stock = Queue("Stock");
            Queue("Stock");
            srs.UpdateReportPriority(op, "C1", stock, 9);
            // A row must match every filter. Priority is compared through its string form, "9".
            Assert.Equal(stock, Assert.Single(Rows("ReportName", "Stock", "Priority", "9")).ReportGuid);
            Assert.Empty(srs.QueryReportQueue("Other" + op, "C1", new Dictionary<string, string>()).ReportQueueQueryList);
            // An unknown column is reported in ErrorMessage rather than thrown.
            Assert.Contains("Unknown column", srs.QueryReportQueue(op, "C1", new Dictionary<string, string> { { "Nothing", "1" } }).ErrorMessage);
        }

        [Fact]
        public void QueryReportInboxListsCompletedReportsNotYetViewed()
        {
            string viewed = Queue("Viewed"), unviewed = Queue("Unviewed");
            srs.ProcessReportsAllCompanies();
            Queue("Pending");
            srs.QueryCompletedReport(viewed, "C1", "Viewed");
            XElement inbox = XElement.Parse(srs.QueryReportInbox(op, "net", "C1"));
            // Viewed was opened after processing and Pending was never processed, so only Unviewed
            // is listed, with its GUID and name.
            Assert.Equal(unviewed, (string)Assert.Single(inbox.Elements("Report")).Element("ReportGuid"));
            Assert.Equal("Unviewed", (string)inbox.Element("Report").Element("ReportName"));
        }

        [Fact]
        public void QueryExportedReportWritesTheExportUnderTheViewFolder()
        {
            string guid = Queue("Sales", ".csv", "Region", "West");
            srs.ProcessReportsAllCompanies();
            string file = srs.QueryExportedReport(guid, "C1", "Sales", ".csv");
            // Exports are written under SRSServerView in the temp directory, in a folder named by
            // GUID, as the report name plus the extension.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "SRSServerView", guid, "Sales.csv"), file.Replace('\\', '/'));
            // The first line of the export is the file name with its extension, then the
            // parameters.
            Assert.Equal("Sales.csv\nRegion = West\n", File.ReadAllText(file));
        }

        [Fact]
        public void UpdateReportPriorityChangesThePriority()
        {
            string guid = Queue("Sales");
            // The reply counts the rows changed: "1 row updated" here, and the plural "2 rows
            // updated" for two.
            Assert.Equal("1 row updated", srs.UpdateReportPriority(op, "C1", guid, 7));
            Assert.Equal(7, Assert.Single(Rows()).Priority);
        }

        [Fact]
        public void ResetReportStatusSetsTheStatusAndItsDescription()
        {
            List<string> guids = new List<string> { Queue("A"), Queue("B") };
            Queue("C");
            Assert.Equal("2 rows updated", srs.ResetReportStatus(op, "C1", guids, 3));
            Assert.Equal(new[] { "Failed", "Failed", "Queued" }, Rows().Select(r => r.StatusDescription));
            // Code 9 is outside the known statuses, so the call throws with the method name as
            // prefix.
            Exception unknownStatus = Assert.Throws<Exception>(() => srs.ResetReportStatus(op, "C1", guids, 9));
            Assert.Equal("ResetReportStatus - ERROR: Unknown status code 9", unknownStatus.Message);
        }

        [Fact]
        public void DeleteItemsFromQueueRemovesTheRows()
        {
            string kept = Queue("Kept");
            Assert.Equal("2 rows deleted", srs.DeleteItemsFromQueue(op, "C1", new List<string> { Queue("A"), Queue("B") }));
            Assert.Equal(kept, Assert.Single(Rows()).ReportGuid);
        }

        [Fact]
        public void PurgeManagerDeletesTheRowsMatchingTheSetFilters()
        {
            string other = "Other" + op;
            Queue("A");
            string failed = Queue("B");
            srs.ResetReportStatus(op, "C1", new List<string> { failed }, 3);
            // This report has no net code and a null parameter list, and it is still queued. It
            // also gives the purge data a second operator.
            srs.AddSRSReportToQueue("<SRSReport><OperatorCode>" + other + "</OperatorCode><CompanyId>C1</CompanyId><ReportName>C</ReportName></SRSReport>", string.Empty, null);

            SRSPurgeManager purge = srs.GetPurgeManagerData(op, "net", "C1");
            Assert.Contains(op, purge.Operators);
            Assert.Contains(other, purge.Operators);
            Assert.Equal("Archived", purge.ReportStatus[4]);

            // A purge with no filter switched on is refused with an error instead of deleting
            // anything.
            Assert.Contains("No purge filter", srs.PurgeReportQueue(op, "net", "C1", new SRSPurgeManager()).ErrorMessage);
            // All three filters must match: this operator, status 3 and a creation time within an
            // hour of now. Only B qualifies, so A and the other operator's row survive.
            purge = srs.PurgeReportQueue(op, "net", "C1", new SRSPurgeManager
            {
                PurgByOperator = true, Operators = { op },
                PurgByStatus = true, StatusCodesToDelete = { 3 },
                PurgBydate = true, FromDate = DateTime.Now.AddHours(-1), ToDate = DateTime.Now.AddHours(1)
            });
            Assert.Equal(1, purge.RowsDeleted);
            Assert.Equal(new[] { "A" }, Rows().Select(r => r.ReportName));
            Assert.Single(srs.QueryReportQueue(other, "C1", null).ReportQueueQueryList);
        }

        [Fact]
        public void OperatorPreferencesAreStoredAndQueried()
        {
            // Report and document preferences are stored in separate sections and kept per
            // company, so C2 still shows empty ones.
            Assert.Equal("<Preferences><Reports></Reports><Documents></Documents></Preferences>", srs.QueryOperatorPreference(op, "net", "C1"));
            srs.UpdateOperatorPreference(op, "net", "C1", "<Inbox>On</Inbox>");
            srs.UpdateOperatorPreferenceDocuments(op, "net", "C1", "<Printer>Laser</Printer>");
            Assert.Equal("<Preferences><Reports><Inbox>On</Inbox></Reports><Documents><Printer>Laser</Printer></Documents></Preferences>",
                srs.QueryOperatorPreference(op, "net", "C1"));
            Assert.Equal("<Preferences><Reports></Reports><Documents></Documents></Preferences>", srs.QueryOperatorPreference(op, "net", "C2"));
        }

        [Fact]
        public void QueryOperatorActivityCountsTheReportsInEachStatus()
        {
            Queue("A");
            Queue("B");
            srs.ProcessReportsAllCompanies();
            Queue("C");
            XElement reports = XElement.Parse(srs.QueryOperatorActivity(op, "net", "C1")).Element("Reports");
            // One Status element per code, in code order. The two processed reports count as
            // Completed, and C, queued afterwards, counts as Queued.
            Assert.Equal(new[] { "Queued=1", "Processing=0", "Completed=2", "Failed=0", "Archived=0" },
                reports.Elements("Status").Select(s => (string)s.Attribute("Description") + "=" + s.Value));
        }

        [Fact]
        public void DesignReportHandsOutTheTemplate()
        {
            var design = srs.DesignReport(op, "net", "C1", "<DesignReport><DocumentTemplateName>Invoice.rpt</DocumentTemplateName></DesignReport>");
            // The template comes back as raw bytes. A missing template gives an ErrorMessage
            // instead.
            Assert.Equal("invoice template", System.Text.Encoding.UTF8.GetString(design.ReportToDesign));
            Assert.Null(design.ErrorMessage);
            Assert.NotNull(srs.DesignReport(op, "net", "C1", "<DesignReport><DocumentTemplateName>Missing.rpt</DocumentTemplateName></DesignReport>").ErrorMessage);
        }

        [Fact]
        public void RetrievePrintersOnServerListsThePrinterFolders()
        {
            // The printers are the fixture's printer folders, listed in name order.
            Assert.Equal(new[] { "Draft", "Laser" }, srs.RetrievePrintersOnServer());
            Assert.Equal("<ServerPrinters><Printer>Draft</Printer><Printer>Laser</Printer></ServerPrinters>", srs.RetrievePrintersOnServerXml());
        }

        [Fact]
        public void TestSQLConnectionReachesTheServerPort()
        {
            // Port 0 lets the OS choose a free port, so the connection test has a real listener to
            // reach.
            TcpListener sql = new TcpListener(IPAddress.Loopback, 0);
            sql.Start();
            try
            {
                // The address uses a comma between host and port.
                Assert.DoesNotContain("ERROR", srs.TestSQLConnection("127.0.0.1," + ((IPEndPoint)sql.LocalEndpoint).Port, "sa", "pw", false, "C1"));
            }
            finally
            {
                sql.Stop();
            }
            // The port from FreePort has no listener here, so the test expects an error string.
            Assert.StartsWith("ERROR: ", srs.TestSQLConnection("127.0.0.1:" + SRSServerFixture.FreePort(), "sa", "pw", false, "C1"));
        }

        [Fact]
        public void FailedCallsGiveTheClientsErrors()
        {
            string guid = Queue("Sales");
            Exception unknown = Assert.Throws<Exception>(() => srs.UpdateReportPriority(op, "C1", "no-such-guid", 1));
            Assert.Equal("UpdateReportPriority - ERROR: Unknown GUID no-such-guid", unknown.Message);
            srs.ProcessReportsAllCompanies();
            // A report name that climbs out with ..\ segments is rejected rather than read from
            // outside the output folder.
            Assert.Contains("is outside the folder", Assert.Throws<Exception>(() => srs.QueryCompletedReport(guid, "C1", @"..\..\escaped")).Message);

            string nowhere = "localhost:" + SRSServerFixture.FreePort();
            try
            {
                // After a failed initialize, the inbox and purge calls report errors instead of
                // throwing.
                Assert.Equal("ERROR: Unable to Initialize Service", srs.InitializeService(nowhere, string.Empty));
                Assert.StartsWith("<ReportInbox><Error>", srs.QueryReportInbox(op, "net", "C1"));
                Assert.NotNull(srs.GetPurgeManagerData(op, "net", "C1").ErrorMessage);
                // The SOAP base address is static state. Clearing it makes queueing fail with its
                // own message before any request is built.
                MAHelper.ServiceSOAPBaseAddress = string.Empty;
                Assert.StartsWith("ERROR: The Service SOAP base address has not be set", srs.AddSRSReportToQueue("<SRSReport/>", string.Empty, null));
            }
            finally
            {
                // Client() re-points the shared address at the fixture server for the rest of the
                // collection.
                server.Client();
            }
        }
    }
}
