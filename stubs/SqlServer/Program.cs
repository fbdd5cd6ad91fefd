// SQL Server stand-in (stubs/SqlServer). SQL Server can't run here, so this small TDS server on
// 127.0.0.1 takes its place for the project's System.Data.SqlClient code: it answers the SQL
// Browser query for the instance name (UDP 1434), accepts any login, and runs each batch and
// sp_executesql call on a SQLite file per database, created on first start from the T-SQL
// script that ships with the main code (Fenmelin/src/Fenmelin/Database/Schema/<name>.sql).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    class Server
    {
        readonly string _dataFolder, _schemaFolder;
        readonly Dictionary<string, Database> _databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

        public Server(string dataFolder, string schemaFolder)
        {
            _dataFolder = dataFolder;
            _schemaFolder = schemaFolder;
            Directory.CreateDirectory(dataFolder);
        }

        /// <summary>The named database; null when there is neither a script nor a file for it.</summary>
        public Database Open(string name)
        {
            lock (_databases)
            {
                Database database;
                if (_databases.TryGetValue(name, out database)) return database;
                string script = Path.Combine(_schemaFolder, name + ".sql");
                string file = Path.Combine(_dataFolder, name + ".sqlite");
                bool known = File.Exists(script) || File.Exists(file) || name.Equals("master", StringComparison.OrdinalIgnoreCase);
                if (!known) return null;
                database = new Database(name, file, File.Exists(script) ? File.ReadAllText(script) : null);
                _databases[name] = database;
                return database;
            }
        }

        /// <summary>Creates every database that has a script, so a bad script fails at start.</summary>
        public void OpenAll()
        {
            if (!Directory.Exists(_schemaFolder)) return;
            foreach (string script in Directory.GetFiles(_schemaFolder, "*.sql"))
                Open(Path.GetFileNameWithoutExtension(script));
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port = 14330;
            string instance = "SQLEXPRESS";
            string data = "SqlServerData";
            string schema = FindSchemaFolder();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--instance": instance = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--schema": schema = args[i + 1]; break;
                }
            }

            var server = new Server(data, schema);
            server.OpenAll();

            var browser = new Thread(() => Browse(instance, port)) { IsBackground = true };
            browser.Start();

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in: instance " + instance + " on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(data));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(new TdsConnection(client, server).Run) { IsBackground = true }.Start();
            }
        }

        /// <summary>SQL Browser: tells a client that asks for the instance which TCP port it has.</summary>
        static void Browse(string instance, int port)
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)))
            {
                string answer = "ServerName;" + Environment.MachineName + ";InstanceName;" + instance + ";IsClustered;No;Version;15.0.2000.5;tcp;" + port + ";;";
                byte[] text = Encoding.ASCII.GetBytes(answer);
                byte[] reply = new byte[text.Length + 3];
                reply[0] = 0x05;
                reply[1] = (byte)text.Length; reply[2] = (byte)(text.Length >> 8);
                text.CopyTo(reply, 3);
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = udp.Receive(ref from);
                    if (request.Length == 0) continue;
                    string asked = request.Length > 1 ? Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0') : "";
                    bool wanted = request[0] == 0x02 || request[0] == 0x03 || (request[0] == 0x04 && asked.Equals(instance, StringComparison.OrdinalIgnoreCase));
                    if (wanted) udp.Send(reply, reply.Length, from);
                }
            }
        }

        static string FindSchemaFolder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Fenmelin", "src", "Fenmelin", "Database", "Schema");
                if (Directory.Exists(candidate)) return candidate;
            }
            return "Schema";
        }
    }
}
