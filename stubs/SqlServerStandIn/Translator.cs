// Stands in for SQL Server's T-SQL compiler: rewrites one parsed T-SQL statement (or expression) into
// PostgreSQL text, for the constructs the project's SQL uses (OUTPUT, TOP, MERGE, ISNULL, GETDATE, DATEADD,
// DATEPART, DATENAME, IIF, CAST/CONVERT, [brackets], N'', table hints, SQL Server types and DDL). It edits
// the statement's own token stream, so everything it does not know passes through unchanged.
using System.Globalization;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

public sealed class TranslationException(string message) : Exception(message);

public sealed class Translator : TSqlFragmentVisitor
{
    readonly IList<TSqlParserToken> _t;
    readonly Func<string, string> _variable;     // @name -> PostgreSQL literal
    readonly Func<string, string> _global;       // @@NAME -> PostgreSQL literal
    readonly Func<SchemaObjectName, string?> _insertColumns; // positional INSERT: column list without identity
    readonly Dictionary<int, string> _repl = new(), _pre = new(), _post = new();
    readonly HashSet<int> _protected = new();
    readonly List<Action> _late = new();
    readonly HashSet<OutputClause> _outputs = new();
    OutputClause? _currentOutput;

    /// <summary>Column aliases by their lower-cased name, so result columns keep the case the query gave them.</summary>
    public Dictionary<string, string> Aliases { get; } = new();

    static readonly HashSet<string> PgReserved = new(StringComparer.OrdinalIgnoreCase)
    {
        "analyse", "analyze", "array", "asymmetric", "both", "do", "initially", "lateral", "leading", "limit", "localtime",
        "localtimestamp", "only", "placing", "returning", "symmetric", "trailing", "variadic", "window", "offset",
        "user", "order", "default", "desc", "asc", "end", "check", "column", "table", "to", "from", "when", "group",
        "authorization", "binary", "collation", "concurrently", "freeze", "ilike", "isnull", "notnull", "overlaps",
        "similar", "verbose", "primary", "references", "unique", "foreign", "constraint", "current_date", "current_time", "current_user", "session_user", "tablesample", "current_role", "current_catalog", "deferrable", "fetch", "cast",
    };

    public Translator(IList<TSqlParserToken> tokens, Func<string, string> variable, Func<string, string> global,
        Func<SchemaObjectName, string?> insertColumns)
    {
        _t = tokens; _variable = variable; _global = global; _insertColumns = insertColumns;
    }

    // ---------------- entry points ----------------

    public string Statement(TSqlStatement s)
    {
        s.Accept(this);
        for (int i = _late.Count - 1; i >= 0; i--) _late[i](); // inner rewrites first
        var text = Render(s.FirstTokenIndex, s.LastTokenIndex).Trim();
        while (text.EndsWith(';')) text = text[..^1].TrimEnd();
        return text;
    }

    public string Expression(TSqlFragment e)
    {
        e.Accept(this);
        for (int i = _late.Count - 1; i >= 0; i--) _late[i](); // inner rewrites first
        return Render(e.FirstTokenIndex, e.LastTokenIndex).Trim();
    }

    // ---------------- token editing ----------------

    string Render(int first, int last)
    {
        var sb = new System.Text.StringBuilder();
        for (int i = first; i <= last; i++)
        {
            if (_pre.TryGetValue(i, out var p)) sb.Append(p);
            sb.Append(_repl.TryGetValue(i, out var r) ? r : TokenText(i));
            if (_post.TryGetValue(i, out var q)) sb.Append(q);
        }
        return sb.ToString();
    }

    string TokenText(int i)
    {
        var tok = _t[i];
        return tok.TokenType switch
        {
            TSqlTokenType.Variable => tok.Text.StartsWith("@@") ? _global(tok.Text.ToUpperInvariant()) : _variable(tok.Text),
            TSqlTokenType.SingleLineComment => tok.Text.EndsWith('\n') ? tok.Text : tok.Text + "\n",
            _ => tok.Text,
        };
    }

    void Set(int i, string text) { if (_protected.Add(i)) _repl[i] = text; }
    void Pre(int i, string text) => _pre[i] = text + (_pre.TryGetValue(i, out var p) ? p : "");
    void Post(int i, string text) => _post[i] = (_post.TryGetValue(i, out var p) ? p : "") + text;

    void Blank(int first, int last)
    {
        for (int i = first; i <= last; i++) { _repl[i] = ""; _protected.Add(i); _pre.Remove(i); _post.Remove(i); }
    }

    void Blank(TSqlFragment? f) { if (f != null && f.FirstTokenIndex >= 0) Blank(f.FirstTokenIndex, f.LastTokenIndex); }

    void Replace(TSqlFragment f, string text)
    {
        Blank(f);
        _repl[f.FirstTokenIndex] = text;
    }

    bool Significant(int i) => _t[i].TokenType is not (TSqlTokenType.WhiteSpace or TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment);
    int Next(int i) { i++; while (i < _t.Count && !Significant(i)) i++; return i; }
    int Prev(int i) { i--; while (i >= 0 && !Significant(i)) i--; return i; }
    bool Is(int i, string text) => i >= 0 && i < _t.Count && string.Equals(_t[i].Text, text, StringComparison.OrdinalIgnoreCase);

    /// <summary>Last token of a fragment that is not a trailing semicolon.</summary>
    int LastOf(TSqlFragment f)
    {
        int i = f.LastTokenIndex;
        while (i > f.FirstTokenIndex && (!Significant(i) || _t[i].TokenType == TSqlTokenType.Semicolon)) i--;
        return i;
    }

    // ---------------- identifiers and literals ----------------

    public override void Visit(Identifier node)
    {
        int i = node.FirstTokenIndex;
        if (i < 0 || _protected.Contains(i)) return;
        if (node.QuoteType != QuoteType.NotQuoted || PgReserved.Contains(node.Value) || node.Value.StartsWith('#'))
            Set(i, Quote(node.Value.ToLowerInvariant()));
        else
            Set(i, node.Value.ToLowerInvariant());
    }

    static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    public override void Visit(StringLiteral node)
    {
        if (node.FirstTokenIndex < 0) return;
        Set(node.FirstTokenIndex, "'" + node.Value.Replace("'", "''") + "'");
    }

    public override void Visit(BinaryLiteral node)
    {
        var hex = node.Value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? node.Value[2..] : node.Value;
        Set(node.FirstTokenIndex, $"'\\x{hex}'::bytea");
    }

    public override void Visit(GlobalVariableExpression node) { }

    // ---------------- select lists ----------------

    public override void Visit(SelectScalarExpression node)
    {
        // a plain column is named as the query writes it
        if (node.ColumnName == null && node.Expression is ColumnReferenceExpression { MultiPartIdentifier.Identifiers: { Count: > 0 } ids })
            Aliases.TryAdd(ids[^1].Value.ToLowerInvariant(), ids[^1].Value);
        if (node.ColumnName == null) return;
        var alias = node.ColumnName.Identifier?.Value ?? node.ColumnName.ValueExpression switch
        {
            StringLiteral s => s.Value,
            _ => null,
        };
        if (alias == null) return;
        Aliases.TryAdd(alias.ToLowerInvariant(), alias);
        alias = alias.ToLowerInvariant();
        var aliasFrag = (TSqlFragment?)node.ColumnName.Identifier ?? node.ColumnName.ValueExpression!;
        if (aliasFrag.FirstTokenIndex < node.Expression.FirstTokenIndex)
        {
            // alias = expression
            Blank(aliasFrag.FirstTokenIndex, node.Expression.FirstTokenIndex - 1);
            Post(LastOf(node.Expression), " AS " + Quote(alias));
        }
        else
        {
            Blank(aliasFrag);
            _repl[aliasFrag.FirstTokenIndex] = (Is(Prev(aliasFrag.FirstTokenIndex), "as") ? "" : "AS ") + Quote(alias);
        }
    }

    public override void Visit(QuerySpecification node)
    {
        if (node.TopRowFilter is { } top)
        {
            var spec = node;
            _late.Add(() =>
            {
                var limit = Render(top.Expression.FirstTokenIndex, top.Expression.LastTokenIndex);
                // Only the row count survives: PERCENT and WITH TIES are blanked with the rest of
                // TOP. So TOP 10 PERCENT becomes LIMIT 10 here, whereas SQL Server returns ten
                // percent of the rows.
                Blank(top);
                Post(LastOf(spec), " LIMIT " + limit);
            });
        }
    }

    // ---------------- DML ----------------

    public override void Visit(SchemaObjectName node)
    {
        // INFORMATION_SCHEMA views in SQL Server's terms (Catalog)
        if (node.SchemaIdentifier is { } schema && schema.Value.Equals("information_schema", StringComparison.OrdinalIgnoreCase))
            Set(schema.FirstTokenIndex, "tsql_information_schema");
    }

    public override void Visit(NamedTableReference node)
    {
        if (node.TableHints.Count == 0) return;
        // WITH ( hint, ... ) after the name/alias
        int i = node.TableHints[0].FirstTokenIndex;
        int open = Prev(i), with = Prev(open);
        int close = Next(node.TableHints[^1].LastTokenIndex);
        // Every table hint is dropped, including locking hints such as NOLOCK, UPDLOCK or
        // HOLDLOCK, so none of the locking SQL Server would apply for them happens here.
        Blank(Is(with, "with") ? with : open, close);
    }

    public override void ExplicitVisit(OutputClause node)
    {
        _outputs.Add(node);
        var saved = _currentOutput; _currentOutput = node;
        base.ExplicitVisit(node);
        _currentOutput = saved;
    }

    public override void Visit(ColumnReferenceExpression node)
    {
        var ids = node.MultiPartIdentifier?.Identifiers;
        // With the qualifier gone, inserted.col and deleted.col name the same column. In an
        // UPDATE, RETURNING then gives the new value for both, whereas SQL Server's deleted.col
        // gives the value from before the update.
        if (_currentOutput != null && ids is { Count: >= 2 } &&
            (ids[0].Value.Equals("inserted", StringComparison.OrdinalIgnoreCase) || ids[0].Value.Equals("deleted", StringComparison.OrdinalIgnoreCase)))
            Blank(ids[0].FirstTokenIndex, ids[1].FirstTokenIndex - 1);
    }

    void MoveOutput(OutputClause? output, TSqlStatement statement)
    {
        if (output == null) return;
        _late.Add(() =>
        {
            var cols = string.Join(", ", output.SelectColumns.Select(c => Render(c.FirstTokenIndex, c.LastTokenIndex).Trim()));
            Blank(output);
            Post(LastOf(statement), " RETURNING " + cols);
        });
    }

    void StripQualifiers(IEnumerable<SetClause> clauses)
    {
        foreach (var c in clauses)
            if (c is AssignmentSetClause { Column.MultiPartIdentifier.Identifiers: { Count: >= 2 } ids })
                Blank(ids[0].FirstTokenIndex, ids[^1].FirstTokenIndex - 1);
    }

    public override void Visit(InsertStatement node)
    {
        var spec = node.InsertSpecification;
        if (!Is(Next(node.FirstTokenIndex), "into")) Post(node.FirstTokenIndex, " INTO");
        MoveOutput(spec.OutputClause, node);
        if (spec.Columns.Count == 0 && spec.Target is NamedTableReference nt && spec.InsertSource is ValuesInsertSource { IsDefaultValues: false }
            && _insertColumns(nt.SchemaObject) is { } cols)
            Post(nt.SchemaObject.LastTokenIndex, " (" + cols + ")");
    }

    public override void Visit(UpdateStatement node)
    {
        var spec = node.UpdateSpecification;
        MoveOutput(spec.OutputClause, node);
        StripQualifiers(spec.SetClauses);
        if (spec.FromClause != null) RewriteUpdateFrom(spec);
    }

    /// <summary>
    /// T-SQL "UPDATE a SET ... FROM t a JOIN b ON cond [WHERE w]" becomes "UPDATE t a SET ... FROM b WHERE cond AND w".
    /// </summary>
    void RewriteUpdateFrom(UpdateSpecification spec)
    {
        if (spec.Target is not NamedTableReference target || spec.FromClause.TableReferences.Count != 1) return;
        var targetName = target.SchemaObject.BaseIdentifier.Value;
        var from = spec.FromClause.TableReferences[0];
        // find the table reference in FROM that is the target (by alias or name)
        var refs = new List<NamedTableReference>();
        void Collect(TableReference r)
        {
            switch (r)
            {
                case NamedTableReference n: refs.Add(n); break;
                case QualifiedJoin q: Collect(q.FirstTableReference); Collect(q.SecondTableReference); break;
                case JoinParenthesisTableReference p: Collect(p.Join); break;
            }
        }
        Collect(from);
        var self = refs.FirstOrDefault(n => string.Equals(n.Alias?.Value, targetName, StringComparison.OrdinalIgnoreCase))
                   ?? refs.FirstOrDefault(n => n.Alias == null && string.Equals(n.SchemaObject.BaseIdentifier.Value, targetName, StringComparison.OrdinalIgnoreCase));
        if (self == null) return;
        if (from is QualifiedJoin { QualifiedJoinType: QualifiedJoinType.Inner } join && ReferenceEquals(join.FirstTableReference, self))
        {
            _late.Add(() =>
            {
                var selfText = Render(self.FirstTokenIndex, self.LastTokenIndex);
                var cond = Render(join.SearchCondition.FirstTokenIndex, join.SearchCondition.LastTokenIndex);
                var rest = Render(join.SecondTableReference.FirstTokenIndex, join.SecondTableReference.LastTokenIndex);
                Replace(target, selfText);
                Replace(from, rest);
                if (spec.WhereClause != null) Post(spec.WhereClause.LastTokenIndex, $" AND ({cond})");
                else Post(from.LastTokenIndex, $" WHERE {cond}");
            });
        }
        else if (from is NamedTableReference && ReferenceEquals(from, self))
        {
            _late.Add(() =>
            {
                Replace(target, Render(self.FirstTokenIndex, self.LastTokenIndex));
                Blank(Prev(from.FirstTokenIndex), from.LastTokenIndex); // "FROM t a"
            });
        }
        else throw new TranslationException("UPDATE ... FROM of this shape is not supported by the stand-in.");
    }

    public override void Visit(DeleteStatement node)
    {
        var spec = node.DeleteSpecification;
        MoveOutput(spec.OutputClause, node);
        if (!Is(Next(node.FirstTokenIndex), "from")) Post(node.FirstTokenIndex, " FROM");
    }

    public override void Visit(MergeStatement node)
    {
        var spec = node.MergeSpecification;
        if (!Is(Next(node.FirstTokenIndex), "into")) Post(node.FirstTokenIndex, " INTO");
        MoveOutput(spec.OutputClause, node);
        foreach (var a in spec.ActionClauses)
        {
            if (a.Action is UpdateMergeAction u) StripQualifiers(u.SetClauses);
            if (a.Action is InsertMergeAction ins)
                foreach (var c in ins.Columns)
                    if (c.MultiPartIdentifier.Identifiers is { Count: >= 2 } ids) Blank(ids[0].FirstTokenIndex, ids[^1].FirstTokenIndex - 1);
            if (a.Condition == MergeCondition.NotMatchedByTarget)
            {
                // "WHEN NOT MATCHED BY TARGET" -> "WHEN NOT MATCHED"
                for (int i = a.FirstTokenIndex; i < a.LastTokenIndex; i++)
                    if (Is(i, "by")) { Blank(i, Next(i)); break; }
            }
        }
    }

    // ---------------- functions ----------------

    public override void Visit(FunctionCall node)
    {
        if (node.CallTarget != null) return;
        var name = node.FunctionName.Value.ToLowerInvariant();
        int n = node.FunctionName.FirstTokenIndex;
        int open = Next(node.FunctionName.LastTokenIndex);
        int close = node.OverClause != null ? Prev(node.OverClause.FirstTokenIndex) : node.LastTokenIndex;
        var ps = node.Parameters;
        string Unit(int k) => ps.Count > k ? Render(ps[k].FirstTokenIndex, ps[k].LastTokenIndex).Trim().Trim('"', '[', ']').ToLowerInvariant() : "";
        switch (name)
        {
            // coalesce takes its result type from all its arguments, whereas SQL Server's ISNULL
            // keeps the type of the first argument and cuts a longer replacement to fit it.
            case "isnull": Set(n, "coalesce"); break;
            // evaluated once per statement, as SQL Server does; GETDATE/GETUTCDATE keep datetime's 1/300 s steps
            case "getdate": Replace(node, "public.tsql_datetime(statement_timestamp()::timestamp)"); break;
            case "getutcdate": Replace(node, "public.tsql_datetime(statement_timestamp() at time zone 'utc')"); break;
            case "sysdatetime": Replace(node, "statement_timestamp()::timestamp"); break;
            case "sysutcdatetime": Replace(node, "(statement_timestamp() at time zone 'utc')"); break;
            case "newid": Set(n, "gen_random_uuid"); break;
            case "len": Set(n, "length"); Set(open, "(rtrim("); Set(close, "))"); break; // trailing spaces do not count
            case "count_big": Set(n, "count"); break;
            case "count": Post(node.LastTokenIndex, "::int"); break;
            case "sum": Set(n, "tsql_sum"); break;
            case "object_id": Set(n, "tsql_object_id"); break;
            case "col_length": Set(n, "tsql_col_length"); break;
            // lastval() gives the last value of any sequence the session used, not only identity
            // values inserted in the current scope. It also raises an error if the session has
            // generated no value yet, where SCOPE_IDENTITY gives NULL.
            case "scope_identity": Replace(node, "lastval()"); break;
            case "concat": case "ltrim": case "rtrim": case "upper": case "lower": case "substring": case "replace":
                Set(n, name); _protected.Add(n); Post(node.LastTokenIndex, "::citext"); break;
            case "dateadd":
            {
                // The number multiplies the interval as it stands, so DATEADD(day, 1.5, d) adds 36
                // hours here, whereas SQL Server truncates 1.5 to 1 and adds one day.
                var unit = PgUnit(Unit(0));
                Set(n, ""); Set(open, "((");
                Blank(ps[0].FirstTokenIndex, Next(ps[0].LastTokenIndex));
                Set(Next(ps[1].LastTokenIndex), $") * interval '{unit}' + ");
                break;
            }
            case "datepart":
            {
                // extract's week is the ISO week, unlike SQL Server's week, which counts from
                // January 1. Also, dow + 1 always makes Sunday 1, whereas SQL Server's weekday
                // number follows SET DATEFIRST.
                var unit = Unit(0);
                Set(n, "trunc"); Set(open, "(extract(");
                Blank(ps[0]); Pre(ps[0].FirstTokenIndex, ExtractUnit(unit));
                Set(Next(ps[0].LastTokenIndex), " from ");
                Set(close, unit is "weekday" or "dw" ? ") + 1)::int" : "))::int");
                _protected.Add(ps[0].FirstTokenIndex);
                break;
            }
            case "year": case "month": case "day":
                Set(n, $"trunc(extract({name} from "); Set(open, ""); Set(close, "))::int"); break;
            case "datename":
            {
                var unit = Unit(0);
                var fmt = unit is "month" or "mm" or "m" ? "FMMonth" : unit is "weekday" or "dw" ? "FMDay" : null;
                if (fmt != null)
                {
                    Set(n, "to_char"); Blank(ps[0].FirstTokenIndex, Next(ps[0].LastTokenIndex));
                    Set(close, $", '{fmt}')::citext");
                }
                else
                {
                    Set(n, "(extract"); Blank(ps[0]); Pre(ps[0].FirstTokenIndex, ExtractUnit(unit));
                    Set(Next(ps[0].LastTokenIndex), " from "); Set(close, "))::int::text");
                    _protected.Add(ps[0].FirstTokenIndex);
                }
                break;
            }
            case "error_message": case "error_number": case "error_severity": case "error_state":
                Replace(node, _global("ERROR_" + name[6..].ToUpperInvariant())); break;
        }
    }

    /// <summary>
    /// Units that SQL Server also accepts, such as microsecond, nanosecond or iso_week, throw
    /// TranslationException here, and so does millisecond in ExtractUnit.
    /// </summary>
    static string PgUnit(string u) => u switch
    {
        "year" or "yy" or "yyyy" => "1 year",
        "quarter" or "qq" or "q" => "3 months",
        "month" or "mm" or "m" => "1 month",
        "day" or "dd" or "d" or "dayofyear" or "dy" or "y" or "weekday" or "dw" => "1 day",
        "week" or "wk" or "ww" => "1 week",
        "hour" or "hh" => "1 hour",
        "minute" or "mi" or "n" => "1 minute",
        "second" or "ss" or "s" => "1 second",
        "millisecond" or "ms" => "1 millisecond",
        _ => throw new TranslationException($"DATEADD unit '{u}' is not supported by the stand-in."),
    };

    static string ExtractUnit(string u) => u switch
    {
        "year" or "yy" or "yyyy" => "year",
        "quarter" or "qq" or "q" => "quarter",
        "month" or "mm" or "m" => "month",
        "day" or "dd" or "d" => "day",
        "dayofyear" or "dy" or "y" => "doy",
        "weekday" or "dw" => "dow",
        "week" or "wk" or "ww" => "week",
        "hour" or "hh" => "hour",
        "minute" or "mi" or "n" => "minute",
        "second" or "ss" or "s" => "second",
        _ => throw new TranslationException($"DATEPART unit '{u}' is not supported by the stand-in."),
    };

    public override void Visit(LeftFunctionCall node) => Post(node.LastTokenIndex, "::citext");
    public override void Visit(RightFunctionCall node) => Post(node.LastTokenIndex, "::citext");

    public override void Visit(ParameterlessCall node)
    {
        if (node.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp) Replace(node, "public.tsql_datetime(statement_timestamp()::timestamp)");
    }

    public override void Visit(IIfCall node)
    {
        int n = node.FirstTokenIndex, open = Next(n);
        Set(n, "case"); Set(open, " when ");
        Set(Next(node.Predicate.LastTokenIndex), " then ");
        Set(Next(node.ThenExpression.LastTokenIndex), " else ");
        Set(node.LastTokenIndex, " end");
    }

    public override void Visit(ConvertCall node)
    {
        // CONVERT(type, expr [, style]) -> CAST(expr AS type)
        int n = node.FirstTokenIndex;
        var type = PgType(node.DataType);
        Set(n, "cast");
        Blank(node.DataType.FirstTokenIndex, Next(node.DataType.LastTokenIndex));
        // The style argument is dropped, so the conversion uses PostgreSQL's default text formats
        // rather than the date or number format the style selects in SQL Server.
        if (node.Style != null) Blank(Next(node.Parameter.LastTokenIndex), node.Style.LastTokenIndex);
        Post(node.Parameter.LastTokenIndex, " as " + type);
    }

    // TRY_CONVERT(type, x) / TRY_CAST(x AS type): NULL where the value does not fit the type
    public override void Visit(TryConvertCall node) => TryCast(node, node.DataType, node.Parameter);
    public override void Visit(TryCastCall node) => TryCast(node, node.DataType, node.Parameter);

    void TryCast(TSqlFragment node, DataTypeReference type, TSqlFragment value)
    {
        var pg = PgType(type);
        _protected.Add(type.FirstTokenIndex);
        _late.Add(() =>
        {
            var v = Render(value.FirstTokenIndex, value.LastTokenIndex).Trim();
            Replace(node, $"public.tsql_try_cast(({v})::text, pg_typeof({v})::text, NULL::{pg}, '{pg}')");
        });
    }

    public override void ExplicitVisit(SqlDataTypeReference node) { if (!_protected.Contains(node.FirstTokenIndex)) Replace(node, PgType(node)); }
    public override void ExplicitVisit(UserDataTypeReference node) { if (!_protected.Contains(node.FirstTokenIndex)) Replace(node, PgType(node)); }

    public static string PgType(DataTypeReference t)
    {
        if (t is SqlDataTypeReference s)
        {
            string P(int i, string d) => s.Parameters.Count > i ? s.Parameters[i].Value : d;
            // Character types lose their declared length, so no value is rejected or cut for being
            // too long. datetime and smalldatetime become timestamp, which keeps microseconds
            // instead of rounding to their SQL Server precision. datetimeoffset becomes
            // timestamptz, which does not keep the offset a value was given. rowversion and
            // timestamp become plain bytea that nothing fills in on insert or update.
            return s.SqlDataTypeOption switch
            {
                SqlDataTypeOption.Int => "integer",
                SqlDataTypeOption.BigInt => "bigint",
                SqlDataTypeOption.SmallInt => "smallint",
                SqlDataTypeOption.TinyInt => "tinyint",
                SqlDataTypeOption.Bit => "boolean",
                SqlDataTypeOption.Decimal or SqlDataTypeOption.Numeric => $"numeric({P(0, "18")},{P(1, "0")})",
                SqlDataTypeOption.Money => "numeric(19,4)",
                SqlDataTypeOption.SmallMoney => "numeric(10,4)",
                SqlDataTypeOption.Float => s.Parameters.Count > 0 && int.Parse(P(0, "53")) <= 24 ? "real" : "double precision",
                SqlDataTypeOption.Real => "real",
                SqlDataTypeOption.Char or SqlDataTypeOption.VarChar or SqlDataTypeOption.NChar or SqlDataTypeOption.NVarChar
                    or SqlDataTypeOption.Text or SqlDataTypeOption.NText => "citext",
                SqlDataTypeOption.DateTime or SqlDataTypeOption.DateTime2 or SqlDataTypeOption.SmallDateTime => "timestamp",
                SqlDataTypeOption.Date => "date",
                SqlDataTypeOption.Time => "time",
                SqlDataTypeOption.DateTimeOffset => "timestamptz",
                SqlDataTypeOption.UniqueIdentifier => "uuid",
                SqlDataTypeOption.Binary or SqlDataTypeOption.VarBinary or SqlDataTypeOption.Image
                    or SqlDataTypeOption.Rowversion or SqlDataTypeOption.Timestamp => "bytea",
                _ => throw new TranslationException($"Type {s.SqlDataTypeOption} is not supported by the stand-in."),
            };
        }
        var name = t.Name.BaseIdentifier.Value.ToLowerInvariant();
        return name switch
        {
            "sysname" => "citext",
            "xml" => "xml",
            _ => throw new TranslationException($"Type {name} is not supported by the stand-in."),
        };
    }

    // ---------------- DDL ----------------

    public override void Visit(ColumnDefinition node)
    {
        if (node.IdentityOptions is { } id)
        {
            var seed = id.IdentitySeed != null ? Render(id.IdentitySeed.FirstTokenIndex, id.IdentitySeed.LastTokenIndex).Trim() : "1";
            var inc = id.IdentityIncrement != null ? Render(id.IdentityIncrement.FirstTokenIndex, id.IdentityIncrement.LastTokenIndex).Trim() : "1";
            Replace(id, $"generated by default as identity (start with {seed} increment by {inc})");
        }
        // The COLLATE clause is removed, so the column compares by its PostgreSQL type (citext for
        // strings), not by the collation SQL Server would use.
        if (node.Collation != null) { Blank(Prev(node.Collation.FirstTokenIndex), node.Collation.LastTokenIndex); }
        if (node.ComputedColumnExpression != null)
            throw new TranslationException("Computed columns are not supported by the stand-in.");
    }

    public override void Visit(UniqueConstraintDefinition node)
    {
        for (int i = node.FirstTokenIndex; i <= node.LastTokenIndex; i++)
            if (Is(i, "clustered") || Is(i, "nonclustered") || Is(i, "asc") || Is(i, "desc")) Blank(i, i);
        BlankIndexOptions(node.IndexOptions);
        if (node.OnFileGroupOrPartitionScheme != null) Blank(Prev(node.OnFileGroupOrPartitionScheme.FirstTokenIndex), node.OnFileGroupOrPartitionScheme.LastTokenIndex);
    }

    void BlankIndexOptions(IList<IndexOption> options)
    {
        if (options.Count == 0) return;
        int open = Prev(options[0].FirstTokenIndex), with = Prev(open);
        Blank(Is(with, "with") ? with : open, Next(options[^1].LastTokenIndex));
    }

    public override void Visit(ForeignKeyConstraintDefinition node)
    {
        if (node.NotForReplication)
            for (int i = node.FirstTokenIndex; i <= node.LastTokenIndex; i++)
                if (Is(i, "not") && Is(Next(i), "for")) { Blank(i, Next(Next(i))); break; }
    }

    public override void Visit(CreateTableStatement node)
    {
        if (node.OnFileGroupOrPartitionScheme != null) Blank(Prev(node.OnFileGroupOrPartitionScheme.FirstTokenIndex), node.OnFileGroupOrPartitionScheme.LastTokenIndex);
        if (node.TextImageOn != null) Blank(Prev(node.TextImageOn.FirstTokenIndex), node.TextImageOn.LastTokenIndex);
        if (node.Options.Count > 0) throw new TranslationException("CREATE TABLE ... WITH options are not supported by the stand-in.");
    }

    public override void Visit(CreateIndexStatement node)
    {
        for (int i = node.FirstTokenIndex; i < node.Name.FirstTokenIndex; i++)
            if (Is(i, "clustered") || Is(i, "nonclustered")) Blank(i, i);
        BlankIndexOptions(node.IndexOptions);
        if (node.OnFileGroupOrPartitionScheme != null) Blank(Prev(node.OnFileGroupOrPartitionScheme.FirstTokenIndex), node.OnFileGroupOrPartitionScheme.LastTokenIndex);
        // PostgreSQL's WHERE comes after INCLUDE, as in T-SQL; nothing to move.
    }

    public override void Visit(AlterTableAddTableElementStatement node)
    {
        // WITH CHECK / WITH NOCHECK
        for (int i = node.SchemaObjectName.LastTokenIndex + 1; i <= node.LastTokenIndex; i++)
        {
            if (!Significant(i)) continue;
            // WITH NOCHECK is blanked just as WITH CHECK is, so an added foreign key or check
            // constraint is still validated against existing rows here, where SQL Server would
            // skip that check.
            if (Is(i, "with") && (Is(Next(i), "check") || Is(Next(i), "nocheck"))) Blank(i, Next(i));
            break;
        }
        // every element after the first needs its own ADD
        var elements = node.Definition.ColumnDefinitions.Cast<TSqlFragment>().Concat(node.Definition.TableConstraints)
            .Concat(node.Definition.Indexes).OrderBy(e => e.FirstTokenIndex).ToList();
        foreach (var e in elements.Skip(1)) Pre(e.FirstTokenIndex, "ADD ");
    }
}
