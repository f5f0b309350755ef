// Stands in for a SQL Server session: runs a T-SQL batch statement by statement on the session's own
// PostgreSQL connection. Control flow (IF, BEGIN...END, DECLARE, SET, THROW, TRY...CATCH, RETURN),
// variables, @@ROWCOUNT, SET IDENTITY_INSERT, SET PARSEONLY, transactions and CREATE DATABASE are run here;
// every other statement is rewritten by Translator and run on PostgreSQL. A statement that fails inside a
// transaction is undone alone (as SQL Server does), the transaction stays open.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace SqlServerStandIn;

public sealed class SqlError(int number, string message, byte state = 1, byte severity = 16) : Exception(message)
{
    public int Number { get; } = number;
    public byte State { get; } = state;
    public byte Severity { get; } = severity;
}

sealed class ReturnSignal : Exception;

public sealed class Session : IDisposable
{
    static readonly ConcurrentDictionary<string, (TSqlScript? Script, string? Error)> ParseCache = new();
    static long s_txCounter;

    readonly Settings _settings;
    readonly TdsConnection _tds;
    readonly NpgsqlConnection _pg;
    NpgsqlTransaction? _tx;
    long _txId;
    readonly HashSet<string> _identityInsert = new(StringComparer.OrdinalIgnoreCase);
    bool _parseOnly;

    Dictionary<string, TdsValue> _vars = new(StringComparer.OrdinalIgnoreCase);
    long _rowCount;
    SqlError? _caught;

    Session(Settings s, TdsConnection tds, NpgsqlConnection pg) { _settings = s; _tds = tds; _pg = pg; }

    public static async Task<Session> OpenAsync(Settings s, string database, TdsConnection tds)
    {
        var pg = new NpgsqlConnection(Catalog.ConnectionString(s, database));
        await pg.OpenAsync();
        return new Session(s, tds, pg);
    }

    public void Dispose()
    {
        try { _tx?.Rollback(); } catch { }
        _pg.Dispose();
    }

    // ---------------- session-level requests ----------------

    public void Reset(bool keepTransaction)
    {
        if (!keepTransaction && _tx != null) { try { _tx.Rollback(); } catch { } _tx = null; }
        _identityInsert.Clear();
        _parseOnly = false;
    }

    public void BeginTransaction()
    {
        _tx ??= _pg.BeginTransaction();
        _txId = Interlocked.Increment(ref s_txCounter);
        _tds.EnvTransaction(true, _txId);
    }

    public void CommitTransaction()
    {
        if (_tx == null) { _tds.Error(3902, 1, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."); return; }
        try { _tx.Commit(); }
        catch (PostgresException ex) { _tx = null; _tds.EnvRollback(_txId); var e = Map(ex); _tds.Error(e.Number, e.State, e.Severity, e.Message); return; }
        _tx = null;
        _tds.EnvTransaction(false, _txId);
    }

    public void RollbackTransaction()
    {
        if (_tx == null) { _tds.Error(3903, 1, 16, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); return; }
        _tx.Rollback();
        _tx = null;
        _tds.EnvRollback(_txId);
    }

    // ---------------- batches ----------------

    public void Execute(string sql, Dictionary<string, TdsValue> parameters)
    {
        _vars = parameters;
        _rowCount = 0;
        _caught = null;
        var (script, parseError) = ParseCache.GetOrAdd(sql, Parse);
        if (parseError != null) { Log(102, parseError, sql); _tds.Error(102, 1, 15, parseError); return; }
        if (ParseCache.Count > 5000) ParseCache.Clear();
        try
        {
            foreach (var batch in script!.Batches)
                foreach (var st in batch.Statements)
                {
                    if (_parseOnly && !(st is PredicateSetStatement p && p.Options.HasFlag(SetOptions.ParseOnly))) continue;
                    Run(st, script.ScriptTokenStream);
                }
        }
        catch (ReturnSignal) { }
        catch (SqlError e) { Log(e.Number, e.Message, sql); _tds.Error(e.Number, e.State, e.Severity, e.Message); }
        catch (TranslationException e) { Log(50000, e.Message, sql); _tds.Error(50000, 1, 16, "SQL Server stand-in: " + e.Message); }
        catch (NpgsqlException e) when (e is not PostgresException) { Log(50000, e.Message, sql); _tds.Error(50000, 1, 16, "SQL Server stand-in: " + e.Message); }
    }

    /// <summary>Errors go to the log (stderr) with the start of the batch, for whoever looks into a failure.</summary>
    static void Log(int number, string message, string sql)
    {
        var one = string.Join(" ", sql.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
        Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss} error {number}: {message} :: {(one.Length > 300 ? one[..300] : one)}");
    }

    static (TSqlScript?, string?) Parse(string sql)
    {
        var parser = new TSql160Parser(true);
        var frag = parser.Parse(new StringReader(sql), out var errors);
        if (errors.Count > 0)
            return (null, string.Join(" ", errors.Select(e => $"Incorrect syntax near line {e.Line}: {e.Message}")));
        return ((TSqlScript)frag, null);
    }

    void RunList(StatementList? list, IList<TSqlParserToken> t)
    {
        if (list == null) return;
        foreach (var st in list.Statements) Run(st, t);
    }

    void Run(TSqlStatement st, IList<TSqlParserToken> t)
    {
        switch (st)
        {
            case SelectStatement sel:
                if (sel.Into != null || sel.QueryExpression is QuerySpecification q && q.SelectElements.Any(e => e is SelectSetVariable))
                    throw new TranslationException("SELECT INTO / SELECT @variable = is not supported by the stand-in.");
                Query(Translate(st, t), resultSet: true);
                break;
            case InsertStatement i: Query(Translate(st, t), i.InsertSpecification.OutputClause != null); break;
            case UpdateStatement u: Query(Translate(st, t), u.UpdateSpecification.OutputClause != null); break;
            case DeleteStatement d: Query(Translate(st, t), d.DeleteSpecification.OutputClause != null); break;
            case MergeStatement m: Query(Translate(st, t), m.MergeSpecification.OutputClause != null); break;
            case IfStatement f:
                if (Predicate(f.Predicate, t)) Run(f.ThenStatement, t);
                else if (f.ElseStatement != null) Run(f.ElseStatement, t);
                break;
            case BeginEndBlockStatement b: RunList(b.StatementList, t); break;
            case TryCatchStatement tc:
                try { RunList(tc.TryStatements, t); }
                catch (SqlError e) { _caught = e; RunList(tc.CatchStatements, t); }
                break;
            case DeclareVariableStatement dv:
                foreach (var d in dv.Declarations)
                    _vars[d.VariableName.Value] = d.Value != null ? Scalar(d.Value, d.DataType, t) : new TdsValue { SqlType = Translator.PgType(d.DataType) };
                break;
            case SetVariableStatement sv:
            {
                if (sv.AssignmentKind != AssignmentKind.Equals) throw new TranslationException("Compound SET is not supported by the stand-in.");
                var name = sv.Variable.Name;
                if (!_vars.TryGetValue(name, out var old)) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 2, 15);
                _vars[name] = Scalar(sv.Expression, null, t, old.SqlType);
                break;
            }
            case ThrowStatement th:
                if (th.ErrorNumber == null) throw _caught ?? new SqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                throw new SqlError(Convert.ToInt32(Scalar(th.ErrorNumber, null, t).Value), Convert.ToString(Scalar(th.Message, null, t).Value) ?? "",
                    Convert.ToByte(Scalar(th.State, null, t).Value));
            case ReturnStatement: throw new ReturnSignal();
            case SetIdentityInsertStatement ii:
            {
                var name = TableName(ii.Table);
                // Several tables can have IDENTITY_INSERT on at once here. SQL Server allows only
                // one table per session and raises an error when a second is turned on.
                if (ii.IsOn) _identityInsert.Add(name);
                else { _identityInsert.Remove(name); ResyncIdentity(name); }
                break;
            }
            case PredicateSetStatement ps:
                // Every option other than PARSEONLY is ignored, NOCOUNT and XACT_ABORT among them.
                // Under XACT_ABORT ON, SQL Server rolls back the whole transaction on an error,
                // but here only the failing statement is undone.
                if (ps.Options.HasFlag(SetOptions.ParseOnly)) _parseOnly = ps.IsOn;
                break;
            // The isolation level is not applied, so transactions run at the connection's default.
            // NOCHECK CONSTRAINT is skipped as well, so the constraints stay enforced.
            case SetTransactionIsolationLevelStatement or PrintStatement or AlterTableConstraintModificationStatement: break;
            // No nesting count is kept. A nested BEGIN TRANSACTION leaves @@TRANCOUNT at 1, and
            // the first COMMIT commits everything, where SQL Server counts up to 2 and commits
            // only at the outermost COMMIT.
            case BeginTransactionStatement: if (_tx == null) BeginTransaction(); break;
            case CommitTransactionStatement: CommitTransaction(); break;
            case RollbackTransactionStatement: RollbackTransaction(); break;
            case CreateDatabaseStatement cd:
                try { Catalog.CreateDatabaseAsync(_settings, cd.DatabaseName.Value).GetAwaiter().GetResult(); }
                catch (PostgresException ex) when (ex.SqlState == "42P04") { throw new SqlError(1801, $"Database '{cd.DatabaseName.Value}' already exists. Choose a different database name.", 3); }
                _tds.Done(null);
                break;
            case DropIndexStatement di:
                foreach (var c in di.DropIndexClauses.OfType<DropIndexClause>())
                {
                    var schema = c.Object.SchemaIdentifier?.Value.ToLowerInvariant() ?? "dbo";
                    Exec($"drop index {(di.IsIfExists ? "if exists " : "")}\"{schema}\".\"{c.Index.Value.ToLowerInvariant()}\"");
                }
                _tds.Done(null);
                break;
            case AlterTableAlterColumnStatement ac:
            {
                var table = Translate(ac.SchemaObjectName, t);
                var col = "\"" + ac.ColumnIdentifier.Value.ToLowerInvariant() + "\"";
                var type = Translator.PgType(ac.DataType);
                var sql = $"alter table {table} alter column {col} type {type} using {col}::{type}";
                var text = string.Concat(Enumerable.Range(ac.DataType.LastTokenIndex + 1, Math.Max(0, ac.LastTokenIndex - ac.DataType.LastTokenIndex)).Select(i => t[i].Text)).ToUpperInvariant();
                // When neither NULL nor NOT NULL is given, the column keeps its nullability. SQL
                // Server instead makes the column nullable under its default ANSI settings.
                if (Regex.IsMatch(text, @"\bNOT\s+NULL\b")) sql += $", alter column {col} set not null";
                else if (Regex.IsMatch(text, @"\bNULL\b")) sql += $", alter column {col} drop not null";
                Exec(sql);
                TypeComment(table, col, ac.DataType, t);
                _tds.Done(null);
                break;
            }
            case CreateSchemaStatement cs:
                Exec($"create schema \"{cs.Name.Value.ToLowerInvariant()}\"");
                _tds.Done(null);
                break;
            case ExecuteStatement:
                throw new SqlError(2812, "EXEC is not supported by the SQL Server stand-in.", 62);
            default:
                Exec(Translate(st, t));
                if (st is CreateTableStatement ct) TypeComments(ct.SchemaObjectName, ct.Definition.ColumnDefinitions, t);
                if (st is AlterTableAddTableElementStatement at) TypeComments(at.SchemaObjectName, at.Definition.ColumnDefinitions, t);
                _tds.Done(null);
                break;
        }
    }

    /// <summary>
    /// Each column keeps its declared SQL Server type (e.g. nvarchar(50), datetime2) as its comment, which
    /// INFORMATION_SCHEMA.COLUMNS reports (see Catalog).
    /// </summary>
    void TypeComments(SchemaObjectName table, IList<ColumnDefinition> columns, IList<TSqlParserToken> t)
    {
        var name = Translate(table, t);
        foreach (var c in columns.Where(c => c.DataType != null))
            TypeComment(name, "\"" + c.ColumnIdentifier.Value.ToLowerInvariant() + "\"", c.DataType, t);
    }

    void TypeComment(string table, string column, DataTypeReference type, IList<TSqlParserToken> t)
    {
        var text = string.Concat(Enumerable.Range(type.FirstTokenIndex, type.LastTokenIndex - type.FirstTokenIndex + 1).Select(i => t[i].Text))
            .Replace("[", "").Replace("]", "").Replace(" ", "").ToLowerInvariant();
        Exec($"comment on column {table}.{column} is '{text.Replace("'", "''")}'");
    }

    // ---------------- translation ----------------

    Translator NewTranslator(IList<TSqlParserToken> t) => new(t, VariableLiteral, GlobalLiteral, InsertColumns);

    Dictionary<string, string>? _aliases;

    string Translate(TSqlStatement st, IList<TSqlParserToken> t)
    {
        var tr = NewTranslator(t);
        var sql = tr.Statement(st);
        _aliases = tr.Aliases;
        return sql;
    }
    string Translate(TSqlFragment f, IList<TSqlParserToken> t) => NewTranslator(t).Expression(f);

    string VariableLiteral(string name) =>
        _vars.TryGetValue(name, out var v) ? (v.Value == null ? TypedNull(v.SqlType) : Literal(v.Value)) : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 2, 15);

    string GlobalLiteral(string name) => name switch
    {
        "@@ROWCOUNT" => _rowCount.ToString(CultureInfo.InvariantCulture),
        "@@TRANCOUNT" => _tx != null ? "1" : "0",
        "@@ERROR" => "0",
        "@@IDENTITY" => "lastval()",
        "@@SPID" => "1",
        "@@VERSION" => "'Microsoft SQL Server 2022 (stand-in on PostgreSQL)'",
        "ERROR_MESSAGE" => Literal(_caught?.Message),
        "ERROR_NUMBER" => Literal(_caught?.Number),
        "ERROR_SEVERITY" => Literal(_caught == null ? null : (int)_caught.Severity),
        "ERROR_STATE" => Literal(_caught == null ? null : (int)_caught.State),
        _ => throw new TranslationException($"{name} is not supported by the stand-in."),
    };

    /// <summary>A value as PostgreSQL text. Strings stay untyped so PostgreSQL types them from their use.</summary>
    public static string Literal(object? v) => v switch
    {
        null or DBNull => "NULL",
        string s => "'" + s.Replace("'", "''").Replace("\0", "") + "'",
        bool b => b ? "true" : "false",
        byte or short or int or long => Num(Convert.ToString(v, CultureInfo.InvariantCulture)!),
        decimal d => Num(d.ToString(CultureInfo.InvariantCulture)),
        double f => "'" + f.ToString("R", CultureInfo.InvariantCulture) + "'::float8",
        float f => "'" + f.ToString("R", CultureInfo.InvariantCulture) + "'::float4",
        DateTime dt => "'" + dt.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'::timestamp",
        DateTimeOffset o => "'" + o.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture) + "'::timestamptz",
        TimeSpan ts => "'" + ts.ToString("c", CultureInfo.InvariantCulture) + "'::time",
        Guid g => "'" + g + "'::uuid",
        byte[] bytes => "'\\x" + Convert.ToHexString(bytes) + "'::bytea",
        _ => throw new TranslationException($"Values of type {v.GetType().Name} are not supported by the stand-in."),
    };

    /// <summary>A NULL typed as its parameter was (strings stay untyped, as their type comes from their use).</summary>
    static string TypedNull(string sqlType) => sqlType switch
    {
        "int" => "NULL::integer", "bigint" => "NULL::bigint", "smallint" or "tinyint" => "NULL::smallint",
        "bit" => "NULL::boolean", "decimal" or "money" => "NULL::numeric", "float" => "NULL::float8", "real" => "NULL::float4",
        "datetime" or "datetime2" => "NULL::timestamp", "date" => "NULL::date", "time" => "NULL::time",
        "datetimeoffset" => "NULL::timestamptz", "uniqueidentifier" => "NULL::uuid", "varbinary" => "NULL::bytea",
        "" or "nvarchar" or "citext" => "NULL",
        _ => "NULL::" + sqlType,
    };

    static string Num(string s) => s.StartsWith('-') ? "(" + s + ")" : s;

    static string TableName(SchemaObjectName n) =>
        (n.SchemaIdentifier != null ? n.SchemaIdentifier.Value.ToLowerInvariant() + "." : "") + n.BaseIdentifier.Value.ToLowerInvariant();

    string? InsertColumns(SchemaObjectName n)
    {
        var name = TableName(n);
        var all = _identityInsert.Contains(name) || _identityInsert.Contains(n.BaseIdentifier.Value.ToLowerInvariant());
        using var cmd = new NpgsqlCommand(
            "select string_agg(quote_ident(attname), ', ' order by attnum) from pg_attribute " +
            "where attrelid = to_regclass(@n) and attnum > 0 and not attisdropped and attgenerated = '' and (@all or attidentity = '')", _pg, _tx);
        cmd.Parameters.AddWithValue("n", QuoteName(name));
        cmd.Parameters.AddWithValue("all", all);
        return cmd.ExecuteScalar() as string;
    }

    static string QuoteName(string dotted) => string.Join(".", dotted.Split('.').Select(p => "\"" + p + "\""));

    void ResyncIdentity(string table)
    {
        using var cmd = new NpgsqlCommand(
            "select quote_ident(attname) from pg_attribute where attrelid = to_regclass(@n) and attidentity <> ''", _pg, _tx);
        cmd.Parameters.AddWithValue("n", QuoteName(table));
        if (cmd.ExecuteScalar() is not string col) return;
        var q = QuoteName(table);
        var seq = $"pg_get_serial_sequence('{q.Replace("'", "''")}', '{col.Trim('"')}')";
        // As SQL Server: an explicit insert above the next value raises it, and nothing lowers it (nextval reads
        // the next value, and setval's false gives it out again).
        Exec($"select setval({seq}, greatest(coalesce(max({col}), 0) + 1, nextval({seq})), false) from {q}");
    }

    // ---------------- evaluation ----------------

    bool Predicate(BooleanExpression e, IList<TSqlParserToken> t)
    {
        switch (e)
        {
            case BooleanParenthesisExpression p: return Predicate(p.Expression, t);
            case BooleanNotExpression n: return !Predicate(n.Expression, t);
            case BooleanBinaryExpression { BinaryExpressionType: BooleanBinaryExpressionType.And } a:
                return Predicate(a.FirstExpression, t) && Predicate(a.SecondExpression, t);
            case BooleanBinaryExpression { BinaryExpressionType: BooleanBinaryExpressionType.Or } o:
                return Predicate(o.FirstExpression, t) || Predicate(o.SecondExpression, t);
        }
        var r = Select($"select case when {Translate(e, t)} then 1 else 0 end");
        return Convert.ToInt32(r.rows[0][0]) == 1;
    }

    TdsValue Scalar(ScalarExpression e, DataTypeReference? type, IList<TSqlParserToken> t, string? pgType = null)
    {
        var expr = Translate(e, t);
        pgType ??= type != null ? Translator.PgType(type) : null;
        var r = Select(pgType != null ? $"select cast(({expr}) as {pgType})" : $"select {expr}");
        return new TdsValue { Value = r.rows.Count > 0 ? r.rows[0][0] : null, SqlType = pgType ?? "" };
    }

    (List<TdsColumn> cols, List<object?[]> rows, int affected) Select(string sql) => Run(sql);

    void Exec(string sql) => Run(sql);

    void Query(string sql, bool resultSet)
    {
        var (cols, rows, affected) = Run(sql);
        if (resultSet || cols.Count > 0) _tds.Result(cols, rows);
        bool select = sql.StartsWith("select", StringComparison.OrdinalIgnoreCase) || sql.StartsWith("with", StringComparison.OrdinalIgnoreCase);
        _rowCount = select || affected < 0 ? rows.Count : affected;
        _tds.Done(_rowCount, select);
    }

    (List<TdsColumn> cols, List<object?[]> rows, int affected) Run(string sql)
    {
        if (Environment.GetEnvironmentVariable("STANDIN_TRACE") == "1") Console.Error.WriteLine("PG> " + sql);
        if (_tx == null) return RunRaw(sql);
        RunRaw("savepoint tsql_statement");
        try
        {
            var r = RunRaw(sql);
            RunRaw("release savepoint tsql_statement");
            return r;
        }
        catch (SqlError)
        {
            RunRaw("rollback to savepoint tsql_statement");
            RunRaw("release savepoint tsql_statement");
            throw;
        }
    }

    (List<TdsColumn> cols, List<object?[]> rows, int affected) RunRaw(string sql)
    {
        try
        {
            using var cmd = new NpgsqlCommand(sql, _pg, _tx);
            using var r = cmd.ExecuteReader();
            var cols = new List<TdsColumn>();
            var rows = new List<object?[]>();
            List<(int col, uint table, short attnum)> smallints = new();
            if (r.FieldCount > 0)
            {
                System.Collections.ObjectModel.ReadOnlyCollection<Npgsql.Schema.NpgsqlDbColumn>? schema = null;
                smallints = new List<(int col, uint table, short attnum)>();
                for (int i = 0; i < r.FieldCount; i++)
                {
                    var name = r.GetName(i);
                    var type = r.GetDataTypeName(i);
                    if (type == "smallint")
                    {
                        schema ??= r.GetColumnSchema();
                        if (schema[i].TableOID != 0) smallints.Add((i, schema[i].TableOID, schema[i].ColumnAttributeNumber ?? 0));
                    }
                    var col = new TdsColumn { Name = name == "?column?" ? "" : _aliases != null && _aliases.TryGetValue(name, out var orig) ? orig : name, Type = MapType(type) };
                    if (Regex.Match(type, @"^numeric\((\d+), ?(\d+)\)") is { Success: true } nm) col.Scale = byte.Parse(nm.Groups[2].Value);
                    cols.Add(col);
                }
                while (r.Read())
                {
                    var row = new object?[r.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        var v = r.IsDBNull(i) ? null : r.GetValue(i);
                        row[i] = v;
                        var c = cols[i];
                        // Length and scale come from the values in this result. A string over 4000
                        // characters marks the column as max, and a decimal's largest seen scale
                        // is kept, where SQL Server takes both from the declared type, so one
                        // query can report different metadata for different rows.
                        switch (v)
                        {
                            case decimal d: c.Scale = (byte)Math.Max(c.Scale, (decimal.GetBits(d)[3] >> 16) & 0xFF); break;
                            case string s when s.Length > 4000: c.Max = true; break;
                            case byte[] b when b.Length > 8000: c.Max = true; break;
                        }
                    }
                    rows.Add(row);
                }
            }
            r.Close();
            // smallint columns that are declared tinyint (a domain) answer as tinyint, so GetByte works
            foreach (var (col, table, attnum) in smallints)
                if (DeclaredType(table, attnum) == "tinyint") cols[col].Type = TdsType.TinyInt;
            return (cols, rows, r.RecordsAffected);
        }
        catch (PostgresException ex)
        {
            throw Map(ex);
        }
    }

    readonly Dictionary<(uint, short), string> _declaredTypes = new();

    /// <summary>The declared type of a table column (domains such as tinyint included).</summary>
    string DeclaredType(uint table, short attnum)
    {
        if (_declaredTypes.TryGetValue((table, attnum), out var t)) return t;
        using var cmd = new NpgsqlCommand("select format_type(atttypid, null) from pg_attribute where attrelid = @t and attnum = @a", _pg, _tx);
        cmd.Parameters.AddWithValue("t", NpgsqlTypes.NpgsqlDbType.Oid, table);
        cmd.Parameters.AddWithValue("a", attnum);
        return _declaredTypes[(table, attnum)] = cmd.ExecuteScalar() as string ?? "";
    }

    static TdsType MapType(string pg) => pg switch
    {
        "boolean" => TdsType.Bit,
        "tinyint" => TdsType.TinyInt,
        "smallint" => TdsType.SmallInt,
        "integer" or "oid" => TdsType.Int,
        "bigint" => TdsType.BigInt,
        "real" => TdsType.Real,
        "double precision" => TdsType.Float,
        "bytea" => TdsType.VarBinary,
        "timestamp without time zone" => TdsType.DateTime2,
        "timestamp with time zone" => TdsType.DateTimeOffset,
        "date" => TdsType.Date,
        "time without time zone" => TdsType.Time,
        "uuid" => TdsType.Guid,
        _ when pg.StartsWith("numeric") => TdsType.Decimal,
        _ => TdsType.NVarChar,
    };

    SqlError Map(PostgresException ex)
    {
        var table = ex.TableName ?? "";
        var obj = string.IsNullOrEmpty(table) ? "" : $"{ex.SchemaName}.{table}";
        switch (ex.SqlState)
        {
            case "23505":
            {
                var key = ex.Detail is { } d && Regex.Match(d, @"=\((.*)\) already exists") is { Success: true } m ? "(" + m.Groups[1].Value + ")" : "";
                // A primary key violation also takes the constraint branch and is reported as a
                // UNIQUE KEY violation. SQL Server's 2627 message names a PRIMARY KEY constraint
                // instead.
                bool isConstraint = ex.ConstraintName != null && ConstraintExists(ex.ConstraintName);
                return isConstraint
                    ? new SqlError(2627, $"Violation of UNIQUE KEY constraint '{ex.ConstraintName}'. Cannot insert duplicate key in object '{obj}'. The duplicate key value is {key}.", 1, 14)
                    : new SqlError(2601, $"Cannot insert duplicate key row in object '{obj}' with unique index '{ex.ConstraintName}'. The duplicate key value is {key}.", 1, 14);
            }
            case "23503": return new SqlError(547, $"The statement conflicted with the FOREIGN KEY constraint \"{ex.ConstraintName}\". The conflict occurred in table \"{obj}\". ({ex.MessageText})", 0);
            case "23514": return new SqlError(547, $"The statement conflicted with the CHECK constraint \"{ex.ConstraintName}\". The conflict occurred in table \"{obj}\".", 0);
            case "23502": return new SqlError(515, $"Cannot insert the value NULL into column '{ex.ColumnName}', table '{obj}'; column does not allow nulls. INSERT fails.", 2);
            case "42P01": return new SqlError(208, $"Invalid object name. ({ex.MessageText})", 1);
            case "42703": return new SqlError(207, $"Invalid column name. ({ex.MessageText})", 1);
            case "42P07": case "42710": return new SqlError(2714, $"There is already an object with this name in the database. ({ex.MessageText})", 6);
            case "42701": return new SqlError(2705, $"Column names in each table must be unique. ({ex.MessageText})", 4);
            case "22012": return new SqlError(8134, "Divide by zero error encountered.", 1);
            case "22P02": case "22007": case "22008": return new SqlError(245, $"Conversion failed. ({ex.MessageText})", 1);
            case "22003": return new SqlError(8115, $"Arithmetic overflow error. ({ex.MessageText})", 2);
            // Inside a transaction, only this statement's savepoint is rolled back and the
            // transaction stays open. SQL Server rolls back the whole transaction of the deadlock
            // victim.
            case "40P01": return new SqlError(1205, "Transaction was deadlocked and has been chosen as the deadlock victim. Rerun the transaction.", 51, 13);
            case "42601": return new SqlError(102, $"Incorrect syntax. ({ex.MessageText})", 1, 15);
            default: return new SqlError(50000, $"{ex.MessageText} [{ex.SqlState}]", 1);
        }
    }

    bool ConstraintExists(string name)
    {
        // the failed statement must be undone before the catalog can be read
        try
        {
            if (_tx != null) { RunRaw("rollback to savepoint tsql_statement"); RunRaw("savepoint tsql_statement"); }
            using var cmd = new NpgsqlCommand("select exists (select 1 from pg_constraint where conname = @n)", _pg, _tx);
            cmd.Parameters.AddWithValue("n", name);
            return (bool)cmd.ExecuteScalar()!;
        }
        catch { return true; }
    }
}
