/*
 * Tests the document print, email and fax services of the ValvaRex client against the shared
 * fixture server, using a per-test folder that holds a template, a schema and two invoice XML
 * files. Each test builds a DocumentPrint request with the helpers and sends it through the
 * client. It then reads back either the files the server wrote or the queue rows stored under the
 * test's unique operator code. A test that re-points the client at a dead port restores the
 * fixture connection in a finally block, because the client is shared across the collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DraviRen.Classes.Database;
using DraviRen.Classes.PurgeManager;
using Xunit;

namespace ValvaRex.Tests
{
    [Collection("SRS Server")]
    public class DocumentJobTests
    {
        private readonly SRSServerFixture server;
        private readonly ValvaRex_Class srs;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own operator code;
        /// Rows filters on it, so tests sharing the server never see each other's queue rows.
        /// </summary>
        private readonly string op = "OP" + Guid.NewGuid().ToString("N");
        private readonly string folder;

        public DocumentJobTests(SRSServerFixture server)
        {
            this.server = server;
            srs = server.Client();
            // The folder is named after the operator code, so concurrent instances never overwrite
            // each other's input files.
            folder = Directory.CreateDirectory(Path.Combine(server.Folder, op)).FullName;
            File.WriteAllText(Path.Combine(folder, "inv.rpt"), "template");
            File.WriteAllText(Path.Combine(folder, "inv.xsd"), "schema");
            File.WriteAllText(Path.Combine(folder, "inv1.xml"), "<Invoice>1</Invoice>");
            File.WriteAllText(Path.Combine(folder, "inv2.xml"), "<Invoice>2</Invoice>");
        }

        /// <summary>The Windows path of a file in the test's folder, as a calling program names it.</summary>
        private string Win(string name)
        {
            // Backslashes are forced even on Unix hosts. DocumentErrorsReachTheCaller shows that a
            // path left in Unix form is not found in the uploaded archive.
            return Path.Combine(folder, name).Replace('/', '\\');
        }

        private string Request(string elements)
        {
            // The caller's elements go just before the closing tag. An empty string gives a
            // request with no OutFile or Printer, which the preview rejects.
            return "<DocumentPrint><XmlFile>" + Win("inv1.xml") + "</XmlFile><XsdFile>" + Win("inv.xsd") + "</XsdFile><RPTFile>" + Win("inv.rpt")
                + "</RPTFile><CompanyId>C1</CompanyId><Operator>" + op + "</Operator><DocType>Invoice</DocType>" + elements + "</DocumentPrint>";
        }

        private string Email()
        {
            // The request has no top-level XmlFile. The two invoices travel as attachments of one
            // email item, and the returned string is the queued row's GUID.
            return srs.DocumentBatchEmail(string.Empty, "<DocumentPrint><XsdFile>" + Win("inv.xsd") + "</XsdFile><RPTFile>" + Win("inv.rpt") + "</RPTFile><CompanyId>C1</CompanyId><Operator>" + op
                + "</Operator><OutLook><EmailItems><EmailItem><To>a@example.org</To><Attachments><Attachment><XmlFile>" + Win("inv1.xml") + "</XmlFile></Attachment><Attachment><XmlFile>"
                + Win("inv2.xml") + "</XmlFile></Attachment></Attachments></EmailItem></EmailItems></OutLook></DocumentPrint>");
        }

        private List<SRSDocumentQueueQuery> Rows()
        {
            // Asks for page 1 with a page size of 100 and no column filters. The tests expect rows
            // in the order they were queued.
            return srs.QueryDocumentQueue(op, "C1", 1, 100, new Dictionary<string, string>()).DocumentQueueQueryList;
        }

        [Fact]
        public void DocumentOnlinePreviewWritesTheOutputOrUnpacksIt()
        {
            // The rendered output is the template file name on one line, then the invoice XML on
            // the next. The call returns the OutFile path it wrote.
            Assert.Equal(Win("out.pdf"), srs.DocumentOnlinePreview(string.Empty, Request("<OutFile>" + Win("out.pdf") + "</OutFile><PrintReport>True</PrintReport>")));
            Assert.Equal("inv.rpt\n<Invoice>1</Invoice>\n", File.ReadAllText(Path.Combine(folder, "out.pdf")));
            // Without PrintReport, the same output is still written to the named OutFile.
            Assert.Equal(Win("zipped.pdf"), srs.DocumentOnlinePreview(string.Empty, Request("<OutFile>" + Win("zipped.pdf") + "</OutFile>")));
            Assert.Equal("inv.rpt\n<Invoice>1</Invoice>\n", File.ReadAllText(Path.Combine(folder, "zipped.pdf")));
        }

        [Fact]
        public void DocumentOnlinePrintWritesIntoThePrinterFolder()
        {
            Assert.Equal("Printed inv1.pdf on Laser", srs.DocumentOnlinePrint(string.Empty, Request("<Printer>Laser</Printer>")));
            // The printer name becomes a folder under Printers, and the output is named after the
            // XML file with a .pdf extension.
            Assert.Equal("inv.rpt\n<Invoice>1</Invoice>\n", File.ReadAllText(Path.Combine(server.Folder, "Printers", "Laser", "inv1.pdf")));
            // ".." is refused as an unknown printer rather than resolving to a folder above
            // Printers.
            Assert.Equal("ERROR: Unknown printer ..", srs.DocumentOnlinePrint(string.Empty, Request("<Printer>..</Printer>")));
        }

        [Fact]
        public void DocumentBatchPrintQueuesAPrintDocument()
        {
            string guid = srs.DocumentBatchPrint(string.Empty, Request("<Printer>Draft</Printer>"));
            SRSDocumentQueueQuery row = Assert.Single(Rows());
            // DocDestination 1 marks a print job; the email and fax tests expect 2 and 3. A new
            // row is Queued, with a batch count of 1 and no email needed.
            Assert.Equal(new object[] { guid, 1, 1, "Queued", "Invoice", 0 }, new object[] { row.ReportGuid, row.DocDestination, row.BatchCount, row.StatusDescription, row.DocType, row.EmailRequired });
        }

        [Fact]
        public void DocumentBatchEmailQueuesAnEmailWithItsAttachments()
        {
            Email();
            SRSDocumentQueueQuery row = Assert.Single(Rows());
            // One email row carries both attachments as a batch of 1, with EmailRequired set.
            Assert.Equal(new object[] { 2, 1, 1 }, new object[] { row.DocDestination, row.BatchCount, row.EmailRequired });
            Assert.Contains("<To>a@example.org</To>", row.EmailInfo);
        }

        [Fact]
        public void DocumentBatchFaxQueuesAFaxDocument()
        {
            srs.DocumentBatchFax(string.Empty, Request(string.Empty));
            Assert.Equal(3, Assert.Single(Rows()).DocDestination);
        }

        [Fact]
        public void ProcessDocumentsAllCompaniesCompletesAndPrints()
        {
            srs.DocumentBatchPrint(string.Empty, Request("<Printer>Draft</Printer>"));
            Email();
            srs.DocumentBatchPrint(string.Empty, Request("<Printer>Gone</Printer>"));
            srs.ProcessDocumentsAllCompanies();
            // Draft is a known printer and Gone is not. The Draft job completes with Sent 1, the
            // email completes but stays unsent, and the Gone job fails.
            Assert.Equal(new[] { "Completed 1", "Completed 0", "Failed 0" }, Rows().Select(r => r.StatusDescription + " " + r.Sent));
            Assert.Equal("inv.rpt\n<Invoice>1</Invoice>\n", File.ReadAllText(Path.Combine(server.Folder, "Printers", "Draft", "inv1.pdf")));
        }

        [Fact]
        public void ProcessDocumentArchiveAllCompaniesArchivesTheSentDocuments()
        {
            srs.DocumentBatchPrint(string.Empty, Request("<Printer>Draft</Printer>"));
            Email();
            string faxed = srs.DocumentBatchFax(string.Empty, Request(string.Empty));
            srs.ProcessDocumentsAllCompanies();
            srs.UpdateDocumenSent(op, "C1", faxed);
            srs.ProcessDocumentArchiveAllCompanies();
            // Only rows with Sent set are archived: the printed job and the fax that
            // UpdateDocumenSent flagged. The email completed with Sent 0, so it stays Completed.
            Assert.Equal(new[] { "Archived", "Completed", "Archived" }, Rows().Select(r => r.StatusDescription));
        }

        [Fact]
        public void QueryDocumentQueueGivesOnePageOfTheMatchingRows()
        {
            List<string> faxes = Enumerable.Range(0, 5).Select(i => srs.DocumentBatchFax(string.Empty, Request(string.Empty))).ToList();
            Email();
            var page = srs.QueryDocumentQueue(op, "C1", 2, 2, new Dictionary<string, string> { { "DocDestination", "3" } });
            // Five faxes match DocDestination 3, so the email is excluded. With page 2 of size 2,
            // rows are numbered from 1 and the page holds rows 3 and 4, faxes[2] and faxes[3].
            Assert.Equal(new[] { 5, 2, 3, 4 }, new[] { page.TotalRowCount, page.PageRowCount, page.FirstRowNumber, page.LastRowNumber });
            Assert.Equal(faxes.Skip(2).Take(2), page.DocumentQueueQueryList.Select(r => r.ReportGuid));
        }

        [Fact]
        public void QueryCompletedDocumentUnpacksTheOutputs()
        {
            string guid = Email();
            srs.ProcessDocumentsAllCompanies();
            string view = srs.QueryCompletedDocument(guid, "C1");
            // Completed outputs are unpacked under a SRSServerDocView folder in the temp
            // directory.
            Assert.StartsWith(Path.Combine(Path.GetTempPath(), "SRSServerDocView"), view.Replace('\\', '/'));
            Assert.Equal("inv.rpt\n<Invoice>2</Invoice>\n", File.ReadAllText(Path.Combine(view, "inv2.pdf")));
            // Viewing a completed document sets its Viewed flag, which the inbox test relies on.
            Assert.Equal(1, Assert.Single(Rows()).Viewed);
        }

        [Fact]
        public void QueryDocumentInboxListsCompletedDocumentsNotYetViewed()
        {
            string viewed = Email(), unviewed = Email();
            srs.ProcessDocumentsAllCompanies();
            Email();
            srs.QueryCompletedDocument(viewed, "C1");
            XElement inbox = XElement.Parse(srs.QueryDocumentInbox(op, "net", "C1"));
            // The viewed document is left out, and so is the third email, queued after processing
            // and never completed. Only the unviewed completed email remains.
            Assert.Equal(unviewed, (string)Assert.Single(inbox.Elements("Document")).Element("ReportGuid"));
        }

        [Fact]
        public void DocumentQueueManagersChangeTheRows()
        {
            List<string> guids = Enumerable.Range(0, 4).Select(i => srs.DocumentBatchFax(string.Empty, Request(string.Empty))).ToList();
            srs.UpdateDocumentPriority(op, "C1", guids[0], 5);
            srs.ResetDocumentStatus(op, "C1", new List<string> { guids[1] }, 3);
            srs.UpdateDocumenSent(op, "C1", guids[2]);
            srs.DeleteDocumentsFromQueue(op, "C1", new List<string> { guids[3] });
            // Status code 3 reads as Failed, and the deleted fourth fax no longer appears. Rows
            // keep their queue order: the first fax has priority 5, the second is Failed and the
            // third is Sent.
            Assert.Equal(new[] { "5 Queued 0", "0 Failed 0", "0 Queued 1" }, Rows().Select(r => r.Priority + " " + r.StatusDescription + " " + r.Sent));
        }

        [Fact]
        public void DocumentPurgeManagerDeletesTheRowsMatchingTheSetFilters()
        {
            string failed = srs.DocumentBatchFax(string.Empty, Request(string.Empty));
            string kept = srs.DocumentBatchFax(string.Empty, Request(string.Empty));
            srs.ResetDocumentStatus(op, "C1", new List<string> { failed }, 3);
            Assert.Contains(op, srs.GetDocumentPurgeManagerData(op, "net", "C1").Operators);
            // The status and operator filters are both set, so only the row reset to status 3 for
            // this operator is deleted.
            SRSPurgeManager purge = srs.PurgeDocumentQueue(op, "net", "C1", new SRSPurgeManager { PurgByStatus = true, StatusCodesToDelete = { 3 }, PurgByOperator = true, Operators = { op } });
            Assert.Equal(1, purge.RowsDeleted);
            Assert.Equal(kept, Assert.Single(Rows()).ReportGuid);
        }

        [Fact]
        public void DocumentErrorsReachTheCaller()
        {
            // Preview needs an OutFile; without one, and with malformed XML, the error comes back
            // as a string rather than an exception.
            Assert.StartsWith("ERROR: ", srs.DocumentOnlinePreview(string.Empty, Request(string.Empty)));
            Assert.StartsWith("ERROR: ", srs.DocumentOnlinePreview(string.Empty, "<DocumentPrint>"));
            // Only inv1.xml is changed back to an unconverted host path; the other paths stay in
            // Windows form.
            string unixPath = Request("<OutFile>" + Win("out.pdf") + "</OutFile>").Replace(Win("inv1.xml"), Path.Combine(folder, "inv1.xml"));
            Assert.Equal("ERROR: The archive holds no file " + Path.Combine(folder, "inv1.xml"), srs.DocumentOnlinePreview(string.Empty, unixPath));
            // Queue-manager calls throw instead, with the method name prefixed to the error text.
            Assert.Equal("UpdateDocumentPriority - ERROR: Unknown GUID no-such-guid", Assert.Throws<Exception>(() => srs.UpdateDocumentPriority(op, "C1", "no-such-guid", 1)).Message);
            try
            {
                // With nothing listening on the port, the inbox query returns an error wrapped in
                // ReportInbox XML.
                srs.InitializeService("localhost:" + SRSServerFixture.FreePort(), string.Empty);
                Assert.StartsWith("<ReportInbox><Error>", srs.QueryDocumentInbox(op, "net", "C1"));
            }
            finally
            {
                // Calling Client again re-points the shared client at the fixture server, so tests
                // that follow in the collection reach it.
                server.Client();
            }
        }
    }
}
