using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core {
  /// <summary>
  /// Builds each connection from the one connection string it was given.
  /// </summary>
  public sealed class SqlConnectionFactory : ISqlConnectionFactory {
    private readonly string connectionString;

    public SqlConnectionFactory(string connectionString) {
      this.connectionString = connectionString;
    }

    public SqlConnection Create() => new SqlConnection(connectionString);
  }
}
