/*
 * Supplies SqlConnection instances to data-access code through a single Create method.
 */
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core {
  public interface ISqlConnectionFactory {
    SqlConnection Create();
  }
}
