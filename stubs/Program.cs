// Stand-in for Microsoft SQL Server, used because SQL Server cannot run here: it speaks the TDS wire
// protocol (MS-TDS) to System.Data.SqlClient and hands each stored-procedure call on to PostgreSQL.
//
// Usage: dotnet SqlServerStandIn.dll [--port 11433] [--pg-host 127.0.0.1] [--pg-port 5432]
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 11433;
            string pgHost = "127.0.0.1";
            int pgPort = 5432;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); i++; break;
                    case "--pg-host": pgHost = value; i++; break;
                    case "--pg-port": pgPort = int.Parse(value); i++; break;
                    default:
                        Console.Error.WriteLine("usage: SqlServerStandIn [--port 11433] [--pg-host 127.0.0.1] [--pg-port 5432]");
                        return 2;
                }
            }

            // Code page 1252 (the collation announced to the client) for varchar parameters.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();

            int nextSpid = 51;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("accept failed: " + e.Message);
                    continue;
                }
                int spid = nextSpid;
                nextSpid = nextSpid >= 30000 ? 51 : nextSpid + 1;
                Session session = new Session(client, (ushort)spid, pgHost, pgPort);
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Name = "tds-" + spid;
                thread.Start();
            }
        }
    }
}
