// Stand-in for SQL Server, which cannot run here: listens on 127.0.0.1 (port from the first
// argument, else SQLSERVER_PORT, else 1433), speaks enough TDS for Mono's System.Data.SqlClient
// and runs each stored procedure as the PostgreSQL function of the same name. The login's
// database picks the PostgreSQL database; STANDIN_PG gives the rest of the PostgreSQL connection.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
string pg = Environment.GetEnvironmentVariable("STANDIN_PG") ?? "Host=127.0.0.1;Username=postgres";
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new Session(client, pg).Run());
}
