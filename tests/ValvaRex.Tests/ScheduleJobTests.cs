using System;
using System.Collections.Generic;
using System.IO;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using System.Transactions;
using DraviRen.Classes;
using DraviRen.Classes.Database;
using DraviRen.Classes.Scheduler;
using Mono.Data.Sqlite;
using Xunit;

namespace ValvaRex.Tests
{
    /// <summary>
    /// Joining the collection makes xUnit pass the one shared SRSServerFixture into the
    /// constructor.
    /// </summary>
    [Collection("SRS Server")]
    public class ScheduleJobTests
    {
        private readonly ValvaRex_Class srs;
        /// <summary>
        /// xUnit builds a new instance for each fact, so each fact gets a fresh Guid-based
        /// operator, and queue queries filtered by op see only that fact's rows.
        /// </summary>
        private readonly string op = "OP" + Guid.NewGuid().ToString("N");

        public ScheduleJobTests(SRSServerFixture server)
        {
            srs = server.Client();
        }

        /// <summary>Adds schedule S1 of three reports, given out of order; the second is exported as csv.</summary>
        private string AddSchedule(string oldScheduleId = null)
        {
            // The returned string is used as the schedule's guid: ProcessSchedule takes it, and
            // later calls compare it to ScheduleGuid and OldScheduleGUID.
            return srs.AddScheduleReport(op, "C1", new SRSScheduleObject
            {
                OldScheduleId = oldScheduleId,
                SRSReportScheduleList = new List<SRSReportSchedule>
                {
                    new SRSReportSchedule { ScheduleId = "S1", ScheduleOrder = 2, ReportID = "Stock", ReportDescription = "Stock today", BoXmlIn = "<Store>7</Store>", ReportOptions = "<Options><ExportExt>csv</ExportExt></Options>" },
                    new SRSReportSchedule { ScheduleId = "S1", ScheduleOrder = 1, ReportID = "Sales", ReportDescription = "Sales today", BoXmlIn = "<Region>North</Region>" },
                    new SRSReportSchedule { ScheduleId = "S1", ScheduleOrder = 3, ReportID = "Staff", ReportDescription = "Staff today" }
                }
            });
        }

        private List<SRSScheduleQueueQuery> Processed()
        {
            // Each call adds S1 again, then processes it for company C1 only.
            srs.ProcessSchedule(AddSchedule(), "C1");
            // Entries come back in ScheduleOrder (Sales, Stock, Staff), and the index-based tests
            // rely on that order.
            return srs.QueryReportScheduleQueue(op, "C1");
        }

        /// <summary>Loads through LINQ to SQL, as the server reads its queues, one row of T's table that has no CompletedDate yet.</summary>
        private static void LoadPendingRow<T>() where T : class
        {
            // Mono's ServiceHost.Open leaves a completed ambient transaction on the fixture's thread, which SqliteConnection.Open reads.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqliteConnection connection = new SqliteConnection("Data Source=:memory:"))
            {
                connection.Open();
                // Only properties marked with ColumnAttribute become columns, in reflection order,
                // and that order must match the VALUES list built on 124.
                List<PropertyInfo> columns = typeof(T).GetProperties().Where(c => c.IsDefined(typeof(ColumnAttribute), false)).ToList();
                string table = typeof(T).GetCustomAttribute<TableAttribute>().Name;
                // The table takes its name from TableAttribute, and its columns have no declared
                // types, which SQLite accepts.
                new SqliteCommand("CREATE TABLE " + table + " (" + string.Join(", ", columns.Select(c => c.Name)) + ")", connection).ExecuteNonQuery();
                SqliteCommand insert = new SqliteCommand("INSERT INTO " + table + " VALUES (" + string.Join(", ", columns.Select(c => "@" + c.Name)) + ")", connection);
                // CompletedDate is stored as NULL, a string as "x", a byte array as one zero byte,
                // and any other type as its Activator.CreateInstance default, for example 0 for
                // int.
                foreach (PropertyInfo c in columns)
                    insert.Parameters.AddWithValue("@" + c.Name, c.Name == "CompletedDate" ? DBNull.Value : c.PropertyType == typeof(string) ? "x" : c.PropertyType == typeof(byte[]) ? new byte[1] : Activator.CreateInstance(c.PropertyType));
                insert.ExecuteNonQuery();
                // The DataContext reuses the open connection, so it reads the same in-memory
                // database, and Assert.Single requires that exactly one row maps back.
                T row = Assert.Single(new DataContext(connection).GetTable<T>().ToList());
                Assert.Null(typeof(T).GetProperty("CompletedDate").GetValue(row));
            }
        }

        [Fact]
        public void PendingQueueRowsLoadWithNoCompletionDate()
        {
            // The same check runs for each of the four queue row types.
            LoadPendingRow<SRSScheduleQueueQuery>();
            LoadPendingRow<SRSScheduleQueue>();
            LoadPendingRow<SRSReportQueueQuery>();
            LoadPendingRow<SRSDocumentQueueQuery>();
        }

        [Fact]
        public void AddScheduleReportStoresTheRowsUnderOneGuid()
        {
            string first = AddSchedule();
            // Passing OldScheduleId "S1" replaces the stored schedule, so a new guid comes back
            // while the row count stays at 3.
            string second = AddSchedule("S1");
            Assert.NotEqual(first, second);
            Assert.All(srs.GetReportSchedule(op, "C1", "S1").SRSReportScheduleList, s => Assert.Equal(second, s.ScheduleGuid));
            Assert.Equal(3, srs.GetReportSchedule(op, "C1", "S1").SRSReportScheduleList.Count);
        }

        [Fact]
        public void GetReportScheduleGivesTheRowsInScheduleOrder()
        {
            string guid = AddSchedule();
            SRSScheduleObject schedule = srs.GetReportSchedule(op, "C1", "S1");
            // The reports were given with orders 2, 1, 3 but come back sorted by ScheduleOrder.
            Assert.Equal(new[] { "Sales", "Stock", "Staff" }, schedule.SRSReportScheduleList.Select(s => s.ReportID));
            Assert.Equal("S1", schedule.OldScheduleId);
            Assert.Equal(guid, schedule.OldScheduleGUID);
        }

        [Fact]
        public void DeleteReportScheduleRemovesTheSchedule()
        {
            AddSchedule();
            // The message counts all three report rows of S1.
            Assert.Equal("3 rows deleted", srs.DeleteReportSchedule(op, "C1", "S1"));
            Assert.Empty(srs.GetReportSchedule(op, "C1", "S1").SRSReportScheduleList);
        }

        [Fact]
        public void ProcessScheduleCompletesOneEntryPerReport()
        {
            List<SRSScheduleQueueQuery> entries = Processed();
            // Only Stock carries an ExportExt, taken from its ReportOptions, so the last part is
            // empty for Sales and Staff.
            Assert.Equal(new[] { "Sales/Sales today/", "Stock/Stock today/csv", "Staff/Staff today/" },
                entries.Select(e => e.ReportName + "/" + e.ScheduleSubject + "/" + e.ExportExt));
            Assert.All(entries, e => Assert.Equal("S1 Completed", e.ScheduleId + " " + e.StatusDescription));
        }

        [Fact]
        public void QueryReportScheduleQueueListsOnlyTheOperatorsEntries()
        {
            Processed();
            // Queue queries filter on both operator and company, so another operator, or company
            // C2, gets nothing.
            Assert.Empty(srs.QueryReportScheduleQueue("Other" + op, "C1"));
            Assert.Empty(srs.QueryReportScheduleQueue(op, "C2"));
        }

        [Fact]
        public void QueryScheduledReportWritesTheReportOrItsExport()
        {
            List<SRSScheduleQueueQuery> entries = Processed();
            // A null export extension gives the report's pdf, stored in a folder named after its
            // ReportGuid.
            string sales = srs.QueryScheduledReport(entries[0].ReportGuid, "C1", "Sales", null);
            // Replace turns Windows separators into '/', so the suffix check holds on any
            // platform.
            Assert.EndsWith(entries[0].ReportGuid + "/Sales.pdf", sales.Replace('\\', '/'));
            Assert.Equal("Sales\n<Region>North</Region>\n", File.ReadAllText(sales));
            Assert.Equal("Stock.csv\n<Store>7</Store>\n", File.ReadAllText(srs.QueryScheduledReport(entries[1].ReportGuid, "C1", "Stock", "csv")));
            // Staff was not exported, so asking for its csv throws.
            Assert.ThrowsAny<Exception>(() => srs.QueryScheduledReport(entries[2].ReportGuid, "C1", "Staff", "csv"));
        }

        [Fact]
        public void DeleteSchdeduleStatusRemovesTheEntries()
        {
            List<SRSScheduleQueueQuery> entries = Processed();
            // Entries are removed by their own Guid, so deleting Sales and Staff leaves only
            // Stock.
            Assert.Equal("2 rows deleted", srs.DeleteSchdeduleStatus(op, "C1", new List<string> { entries[0].Guid, entries[2].Guid }));
            Assert.Equal("Stock", Assert.Single(srs.QueryReportScheduleQueue(op, "C1")).ReportName);
        }

        [Fact]
        public void ScheduleErrorsBecomeTheClientsExceptions()
        {
            // The client turns a server error into a plain Exception whose message starts with the
            // method name and " - ERROR: ".
            Exception empty = Assert.Throws<Exception>(() => srs.AddScheduleReport(op, "C1", new SRSScheduleObject { SRSReportScheduleList = new List<SRSReportSchedule>() }));
            Assert.Equal("AddScheduleReport - ERROR: The schedule has no reports", empty.Message);
            Exception unknown = Assert.Throws<Exception>(() => srs.DeleteReportSchedule(op, "C1", "NoSuchSchedule"));
            Assert.Equal("DeleteReportSchedule - ERROR: Unknown schedule NoSuchSchedule", unknown.Message);
            Assert.StartsWith("ProcessSchedule - ", Assert.Throws<Exception>(() => srs.ProcessSchedule("no-such-guid", "C1")).Message);
        }
    }
}
