/*
 * Starts the server in-process on a free loopback port and loads ServerData.xml, found beside the
 * test assembly, into a DataSet. Tests then open sessions through Connect, and xUnit shares one
 * fixture across the "Server" collection.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Lanrinix.IxdadorConnector.Classes;
using Xunit;

namespace Ixdador.Tests
{
    /// <summary>
    /// Starts the server stand-in once, in this process, on a free port of 127.0.0.1.
    /// </summary>
    public class ServerFixture
    {
        public static readonly Guid DrawingType = new Guid("6f1a2b10-0001-4c00-9000-000000000002");
        public static readonly Guid ShaftObject = new Guid("0b1ec700-0000-4000-8000-000000000101");

        public readonly string Url;
        public readonly DataSet Data = new DataSet();

        public ServerFixture()
        {
            // Port 0 lets the OS choose a free port, and stopping the listener lets the server
            // bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            IxdadorServer.Program.Start(port);
            Url = "tcp://127.0.0.1:" + port + "/IxdadorServer";
            Data.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location), "ServerData.xml"), XmlReadMode.ReadSchema);
        }

        public static Guid Attribute(int id)
        {
            // Ids 0 to 99 fill the last two digits, so 7 gives ...000000000007; other values don't
            // form a valid GUID string.
            return new Guid(string.Format("a77b0000-0000-4000-8000-0000000000{0:d2}", id));
        }

        public IxdadorSession Connect()
        {
            var session = new IxdadorSession();
            // Fails the test unless Connect returns a positive value.
            Assert.True(session.Connect(Url, "ivanov", "secret", 0) > 0);
            return session;
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
