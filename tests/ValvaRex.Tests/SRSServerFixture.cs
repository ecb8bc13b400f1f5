using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using SRSServer;
using ValvaRex;
using Xunit;

namespace ValvaRex.Tests
{
    /// <summary>
    /// Hosts the SRS Server stand-in in the test process on a free localhost port, with its own
    /// companies, printers and templates. MAHelper is static, so every test runs in this one collection.
    /// </summary>
    public sealed class SRSServerFixture : IDisposable
    {
        public readonly string Address;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ValvaRexTests" + Guid.NewGuid().ToString("N"));
        private readonly ServiceHost host;

        public SRSServerFixture()
        {
            SRSServerStandIn.Companies = "C1, C2";
            SRSServerStandIn.PrintFolder = Directory.CreateDirectory(Path.Combine(Folder, "Printers")).FullName;
            SRSServerStandIn.TemplateFolder = Directory.CreateDirectory(Path.Combine(Folder, "Templates")).FullName;
            Directory.CreateDirectory(Path.Combine(SRSServerStandIn.PrintFolder, "Laser"));
            Directory.CreateDirectory(Path.Combine(SRSServerStandIn.PrintFolder, "Draft"));
            File.WriteAllText(Path.Combine(SRSServerStandIn.TemplateFolder, "Invoice.rpt"), "invoice template");
            Address = "localhost:" + FreePort();
            host = SRSServerStandIn.Start(Address);
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A client initialized on the stand-in; each test uses its own operator so the shared state never mixes.</summary>
        public ValvaRex_Class Client()
        {
            ValvaRex_Class srs = new ValvaRex_Class();
            Assert.StartsWith("Service Initialized", srs.InitializeService(Address, string.Empty));
            return srs;
        }

        public void Dispose()
        {
            host.Close();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("SRS Server")]
    public class SRSServerCollection : ICollectionFixture<SRSServerFixture>
    {
    }
}
