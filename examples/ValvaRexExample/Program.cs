/*
 * Drives one report through its whole round trip as a client. It connects to the service at the
 * address given as the first argument, or localhost:8090 when there is none, and lists the
 * companies. It then queues a SalesByCustomer request for operator OP1 and company 001 with two
 * parameter values, has every company's queue processed, lists that operator's queue and reads the
 * finished report back. The queuing call comes first because the read-back needs the GUID it
 * returns.
 */
using System;
using System.Collections.Generic;
using BELMEVELCrystalGuiClient.Classes;
using DraviRen.Classes;
using DraviRen.Classes.Database;
using ValvaRex;

namespace ValvaRexExample
{
    /// <summary>
    /// A calling program's part: queues one report on the SRS Server, has it processed and reads it back.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            ValvaRex_Class srs = new ValvaRex_Class();
            Console.WriteLine(srs.InitializeService(args.Length > 0 ? args[0] : "localhost:8090", string.Empty));
            Console.WriteLine("Companies: " + srs.LoadAllCompanies());

            ClientParameterValueList values = new ClientParameterValueList();
            values.Values.Add(new ClientParameterField { Name = "FromDate", Value = "2026-01-01" });
            values.Values.Add(new ClientParameterField { Name = "Customer", Value = "C042" });
            string guid = srs.AddSRSReportToQueue("<SRSReport><OperatorCode>OP1</OperatorCode><OperatorNetCode>op1</OperatorNetCode>"
                + "<CompanyId>001</CompanyId><ReportName>SalesByCustomer</ReportName><Priority>1</Priority></SRSReport>", string.Empty, values);
            Console.WriteLine("Queued report: " + guid);

            srs.ProcessReportsAllCompanies();
            // An empty filter dictionary asks for the operator's whole queue in company 001.
            SRSReportQueueQueryObject queue = srs.QueryReportQueue("OP1", "001", new Dictionary<string, string>());
            foreach (SRSReportQueueQuery row in queue.ReportQueueQueryList)
            {
                Console.WriteLine("Queue: " + row.ReportGuid + " " + row.ReportName + " " + row.StatusDescription);
            }

            // The GUID, company id and report name match the queued request. The returned string
            // is used as a file path, and File.ReadAllText throws if no file is there.
            string file = srs.QueryCompletedReport(guid, "001", "SalesByCustomer");
            Console.WriteLine("Completed report written to: " + file);
            Console.WriteLine(System.IO.File.ReadAllText(file));
        }
    }
}
