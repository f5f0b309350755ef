using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
	/// <summary>
	/// Reports whether the local database has been fully seeded for serverless operation.
	/// </summary>
	public interface ILocalBootstrapRepository
	{
		/// <summary>
		/// Lets the caller decide, before going offline, whether the local store can serve the
		/// configured company or must be seeded again.
		/// </summary>
		Task<LocalBootstrapStatus> GetBootstrapStatus();
	}

	/// <summary>
	/// Numeric values are fixed explicitly, so they may be stored or compared as integers and must
	/// not be renumbered.
	/// </summary>
	public enum LocalBootstrapStatus
	{
		/// <summary>Local database file empty or schema not initialized.</summary>
		Empty = 0,
		/// <summary>Partial seed (users only or other incomplete state).</summary>
		Incomplete = 1,
		/// <summary>Local database contains active users and required reference data for selected company.</summary>
		Ready = 2,
		/// <summary>Data exists for a different company id than the configured branch.</summary>
		WrongCompany = 3,
		/// <summary>Database exists but schema is behind (missing required columns).</summary>
		SchemaMissing = 4,
		/// <summary>The status could not be read (no row, or a database error).</summary>
		Failed = 5,
		/// <summary>A row exists but no status was read from it.</summary>
		Unknown = 6,
		/// <summary>Bootstrap has never run: the same as Empty.</summary>
		NotStarted = Empty,
		/// <summary>Bootstrap has completed: the same as Ready.</summary>
		Normal = Ready
	}
}
