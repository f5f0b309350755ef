using System.Net;
using System.Net.Sockets;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace Dranerel.Tests.DataAccess;

public class SqlConnectionTests
{
    /// <summary>
    /// The repositories open Microsoft.Data.SqlClient connections under Mono: with nothing
    /// listening on the port, opening fails at the network with a SqlException.
    /// </summary>
    [Fact]
    public async Task A_repository_call_with_no_server_listening_fails_with_a_SqlException()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var repository = new SqlBootstrapRepository(new SqlConnectionFactory(
            $"Server=127.0.0.1,{port};Database=dranerel;User Id=sa;Password=x;Encrypt=false;TrustServerCertificate=true;Connect Timeout=5;Pooling=false"));

        var ex = await Assert.ThrowsAsync<SqlException>(() => repository.GetBootstrapStatus());

        Assert.Contains("TCP Provider", ex.Message);
    }
}
