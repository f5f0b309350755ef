// Stands in for the SQL Server service: accepts TDS connections on 127.0.0.1 and serves each from its own
// PostgreSQL connection (one PostgreSQL database per SQL Server database; "master" included).
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

var settings = Settings.Load(args);
await Catalog.PrepareServerAsync(settings);

var listener = new TcpListener(IPAddress.Loopback, settings.Port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{settings.Port}");
int spid = 50;
while (true)
{
    var socket = await listener.AcceptSocketAsync();
    socket.NoDelay = true;
    var conn = new TdsConnection(socket, settings, Interlocked.Increment(ref spid));
    _ = Task.Factory.StartNew(() => conn.RunAsync().GetAwaiter().GetResult(), TaskCreationOptions.LongRunning);
}
