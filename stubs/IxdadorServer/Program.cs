// Stand-in for the Ixdador application server, which cannot be had here. It publishes an IMServer
// over .NET Remoting (TCP, bound to 127.0.0.1) at tcp://127.0.0.1:PORT/IxdadorServer and serves the
// database in ServerData.xml beside it: users and roles, metadata, objects, values and files.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Ixdador.Interfaces;

namespace IxdadorServer
{
    /// <summary>
    /// Starts the server: IxdadorServer.exe PORT
    /// </summary>
    public static class Program
    {
        public static void Main(String[] args)
        {
            Int32 vPort = Int32.Parse(args[0]);
            Start(vPort);
            Console.WriteLine("Ixdador server stand-in: tcp://127.0.0.1:{0}/IxdadorServer", vPort);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Loads ServerData.xml from the folder of this assembly and publishes the server on
        /// 127.0.0.1:<paramref name="aPort"/>.
        /// </summary>
        public static void Start(Int32 aPort)
        {
            DataSet vData = new DataSet();
            vData.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "ServerData.xml"), XmlReadMode.ReadSchema);
            MetaDataHelper.SyncMetadata(vData);

            Hashtable vProperties = new Hashtable();
            vProperties["name"] = "IxdadorServer";
            vProperties["port"] = aPort;
            vProperties["bindTo"] = "127.0.0.1";
            vProperties["machineName"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider vFormatter = new BinaryServerFormatterSinkProvider();
            vFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new TcpChannel(vProperties, null, vFormatter), false);
            RemotingServices.Marshal(new MServer(vData), "IxdadorServer");
        }
    }

    /// <summary>
    /// The published server object; each read of Session gives a new session that is not logged in.
    /// </summary>
    public class MServer : MarshalByRefObject, IMServer
    {
        private DataSet mData;

        public MServer(DataSet aData)
        {
            mData = aData;
        }

        public IUserSession Session
        {
            get { return new UserSession(mData); }
        }

        /// <summary>
        /// The published object lives as long as the process.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}
