// Stand-in for SQL Server (not the real product): listens on 127.0.0.1 for the TDS protocol that
// Mono's SqlClient speaks and hands each statement on to PostgreSQL through Npgsql.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14330;
            string postgres = "Host=127.0.0.1;Port=55432;Database=uk;Username=postgres";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--postgres") postgres = args[i + 1];
            }
            bool verbose = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_VERBOSE") == "1";

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() =>
                {
                    using (client)
                    {
                        try
                        {
                            new TdsSession(client.GetStream(), postgres, verbose).Run();
                        }
                        catch (Exception ex)
                        {
                            if (verbose) Console.Error.WriteLine("session ended: " + ex.Message);
                        }
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
