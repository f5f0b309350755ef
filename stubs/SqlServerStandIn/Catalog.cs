// Stands in for SQL Server's server-level catalog on PostgreSQL: database names (CREATE DATABASE, master),
// the sys.* views and metadata functions (OBJECT_ID, COL_LENGTH) the project reads, SQL Server's
// case-insensitive text (citext), tinyint, bit compared with 0/1, and SUM over int returning int.
using Npgsql;

namespace SqlServerStandIn;

public static class Catalog
{
    /// <summary>PostgreSQL database name for a SQL Server database name (names are case-insensitive).</summary>
    public static string PgDatabase(string sqlServerName) => sqlServerName.ToLowerInvariant();

    public static string ConnectionString(Settings s, string sqlServerDatabase) =>
        new NpgsqlConnectionStringBuilder(s.Postgres)
        {
            Database = PgDatabase(sqlServerDatabase), SearchPath = "dbo,public", IncludeErrorDetail = true,
            CommandTimeout = 0, Enlist = false, Pooling = false,
        }.ConnectionString;

    /// <summary>Run once at start: template1 (and so every database created later) and every existing database get the setup.</summary>
    public static async Task PrepareServerAsync(Settings s)
    {
        var dbs = new List<string>();
        await using (var admin = new NpgsqlConnection(AdminConnectionString(s, "template1")))
        {
            await admin.OpenAsync();
            await using (var cmd = new NpgsqlCommand("select datname from pg_database where datallowconn and datname <> 'template1'", admin))
            await using (var r = await cmd.ExecuteReaderAsync())
                while (await r.ReadAsync()) dbs.Add(r.GetString(0));
            await SetupAsync(admin);
        }
        if (!dbs.Contains("master")) await CreateDatabaseAsync(s, "master");
        foreach (var db in dbs.Where(d => d != "postgres"))
        {
            await using var c = new NpgsqlConnection(AdminConnectionString(s, db));
            await c.OpenAsync();
            await SetupAsync(c);
        }
    }

    public static string AdminConnectionString(Settings s, string pgDatabase) =>
        new NpgsqlConnectionStringBuilder(s.Postgres) { Database = pgDatabase, Pooling = false, Enlist = false }.ConnectionString;

    static readonly SemaphoreSlim CreateLock = new(1, 1);

    /// <summary>Copies template1, so the connection that asks is on "postgres" and one copy runs at a time.</summary>
    public static async Task CreateDatabaseAsync(Settings s, string sqlServerName)
    {
        await CreateLock.WaitAsync();
        try
        {
            await using var admin = new NpgsqlConnection(AdminConnectionString(s, "postgres"));
            await admin.OpenAsync();
            // The database is created under its lowercased name, so sys.databases lists "MyDb" as
            // "mydb", where SQL Server keeps the case it was given.
            await using var cmd = new NpgsqlCommand($"create database \"{PgDatabase(sqlServerName).Replace("\"", "\"\"")}\" template template1", admin);
            await cmd.ExecuteNonQueryAsync();
        }
        finally { CreateLock.Release(); }
    }

    static readonly string SetupVersion = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(SetupSql)))[..16];

    /// <summary>Runs the setup unless this database already has this version of it.</summary>
    static async Task SetupAsync(NpgsqlConnection c)
    {
        await using (var check = new NpgsqlCommand("select coalesce(obj_description(to_regprocedure('public.tsql_name(text)'), 'pg_proc'), '')", c))
            if ((string?)await check.ExecuteScalarAsync() == SetupVersion) return;
        await using var cmd = new NpgsqlCommand(SetupSql + $"\ncomment on function public.tsql_name(text) is '{SetupVersion}';", c);
        await cmd.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Where this differs from SQL Server, it is as follows. sys.databases has no tempdb, model or
    /// msdb. sys.objects and OBJECT_ID cover only relations, and any type code other than U or V
    /// matches any relation, where SQL Server returns NULL on a type mismatch. sys.indexes uses the
    /// index's oid as index_id, not SQL Server's per-table number with 1 for the clustered index,
    /// and has no index_id 0 row for heaps. COL_LENGTH gives the character count of length-limited
    /// types, where SQL Server gives bytes. ntext reports 2147483647 as its maximum length, where
    /// SQL Server reports 1073741823.
    /// </summary>
    const string SetupSql = """
        select pg_advisory_xact_lock(14330);
        create extension if not exists citext schema public;
        create schema if not exists dbo;
        create schema if not exists sys;
        create schema if not exists tsql_information_schema;
        do $$ begin
          if not exists (select 1 from pg_type where typname = 'tinyint') then
            create domain public.tinyint as smallint check (value >= 0 and value <= 255);
          end if;
        end $$;
        -- bit columns are boolean; SQL Server code compares and assigns them with 0 and 1.
        update pg_cast set castcontext = 'i' where castsource = 'int4'::regtype and casttarget = 'bool'::regtype and castcontext <> 'i';

        -- citext compared with text (a parameter or a derived column) stays case-insensitive, as under SQL Server's CI collation.
        do $$
        declare op text; fn text; ops text[] := array['=', '<>', '<', '<=', '>', '>='];
                fns text[] := array['citext_eq', 'citext_ne', 'citext_lt', 'citext_le', 'citext_gt', 'citext_ge'];
        begin
          for i in 1..6 loop
            op := ops[i]; fn := fns[i];
            execute format('create or replace function public.tsql_%s_ct(citext, text) returns bool language sql immutable as $q$ select public.%s($1, $2::citext) $q$', fn, fn);
            execute format('create or replace function public.tsql_%s_tc(text, citext) returns bool language sql immutable as $q$ select public.%s($1::citext, $2) $q$', fn, fn);
            if not exists (select 1 from pg_operator where oprname = op and oprleft = 'citext'::regtype and oprright = 'text'::regtype) then
              execute format('create operator public.%s (leftarg = citext, rightarg = text, function = public.tsql_%s_ct)', op, fn);
            end if;
            if not exists (select 1 from pg_operator where oprname = op and oprleft = 'text'::regtype and oprright = 'citext'::regtype) then
              execute format('create operator public.%s (leftarg = text, rightarg = citext, function = public.tsql_%s_tc)', op, fn);
            end if;
          end loop;
        end $$;

        -- SQL Server's datetime: 1/300 second steps
        create or replace function public.tsql_datetime(t timestamp) returns timestamp language sql immutable as
          $f$ select date_trunc('second', t) + make_interval(secs => round(extract(microseconds from t - date_trunc('second', t)) * 0.0003) / 300.0) $f$;
        create or replace function public.tsql_try_cast(v text, source text, t anyelement, target text) returns anyelement language plpgsql stable as
          $f$ begin
            if v is null then return null; end if;
            execute format('select %L::%s::%s', v, source, target) into t;
            return t;
          exception when others then return null;
          end $f$;
        create or replace function public.tsql_name(n text) returns text language sql immutable as
          $f$ select lower(replace(replace(replace(n, '[', ''), ']', ''), '"', '')) $f$;
        create or replace function public.tsql_object_id(n text, t text default null) returns int language sql stable as
          $f$ select c.oid::int from pg_class c where c.oid = to_regclass(public.tsql_name(n))
              and (t is null or case upper(trim(t)) when 'U' then c.relkind in ('r','p') when 'V' then c.relkind = 'v' else true end) $f$;
        create or replace function public.tsql_col_length(tbl text, col text) returns int language sql stable as
          $f$ select case when a.attlen > 0 then a.attlen::int when a.atttypmod > 4 then a.atttypmod - 4 else -1 end
              from pg_attribute a where a.attrelid = to_regclass(public.tsql_name(tbl)) and a.attname = public.tsql_name(col)
              and a.attnum > 0 and not a.attisdropped $f$;
        create or replace function public.tsql_int2_sum(int4, int2) returns int4 language sql immutable as
          $f$ select case when $2 is null then $1 else coalesce($1, 0) + $2 end $f$;
        create or replace aggregate public.tsql_sum(int2) (sfunc = public.tsql_int2_sum, stype = int4);
        create or replace aggregate public.tsql_sum(int4) (sfunc = int4pl, stype = int4);
        create or replace aggregate public.tsql_sum(int8) (sfunc = int8pl, stype = int8);
        create or replace aggregate public.tsql_sum(numeric) (sfunc = numeric_add, stype = numeric);
        create or replace aggregate public.tsql_sum(float8) (sfunc = float8pl, stype = float8);
        create or replace aggregate public.tsql_sum(float4) (sfunc = float4pl, stype = float4);

        drop view if exists sys.databases, sys.schemas, sys.tables, sys.columns, sys.indexes, sys.index_columns,
          sys.foreign_keys, sys.foreign_key_columns, sys.objects cascade;
        create view sys.databases as
          select datname::citext as name, oid::int as database_id from pg_database where not datistemplate and datname <> 'postgres';
        create view sys.schemas as
          select nspname::citext as name, oid::int as schema_id from pg_namespace;
        create view sys.objects as
          select relname::citext as name, oid::int as object_id, relnamespace::int as schema_id,
                 (case relkind when 'v' then 'V' else 'U' end)::citext as type
          from pg_class where relkind in ('r', 'p', 'v');
        create view sys.tables as
          select relname::citext as name, oid::int as object_id, relnamespace::int as schema_id
          from pg_class where relkind in ('r', 'p') and relnamespace not in ('pg_catalog'::regnamespace, 'information_schema'::regnamespace);
        create view sys.columns as
          select a.attrelid::int as object_id, a.attname::citext as name, a.attnum::int as column_id,
                 not a.attnotnull as is_nullable, a.attidentity <> '' as is_identity
          from pg_attribute a join pg_class c on c.oid = a.attrelid
          where a.attnum > 0 and not a.attisdropped and c.relkind in ('r', 'p', 'v');
        create view sys.indexes as
          select i.indrelid::int as object_id, c.relname::citext as name, i.indexrelid::int as index_id,
                 i.indisprimary as is_primary_key, i.indisunique as is_unique,
                 exists (select 1 from pg_constraint k where k.conindid = i.indexrelid and k.contype = 'u') as is_unique_constraint,
                 i.indpred is not null as has_filter,
                 pg_get_expr(i.indpred, i.indrelid)::citext as filter_definition
          from pg_index i join pg_class c on c.oid = i.indexrelid;
        create view sys.index_columns as
          select i.indrelid::int as object_id, i.indexrelid::int as index_id, k.n::int as index_column_id,
                 i.indkey[k.n - 1]::int as column_id, (case when k.n <= i.indnkeyatts then k.n else 0 end)::int as key_ordinal,
                 k.n > i.indnkeyatts as is_included_column
          from pg_index i cross join lateral generate_series(1, i.indnatts) as k(n);
        create view sys.foreign_keys as
          select conname::citext as name, oid::int as object_id, conrelid::int as parent_object_id,
                 confrelid::int as referenced_object_id,
                 (case confdeltype when 'c' then 'CASCADE' when 'n' then 'SET_NULL' when 'd' then 'SET_DEFAULT' else 'NO_ACTION' end)::citext as delete_referential_action_desc,
                 (case confupdtype when 'c' then 'CASCADE' when 'n' then 'SET_NULL' when 'd' then 'SET_DEFAULT' else 'NO_ACTION' end)::citext as update_referential_action_desc
          from pg_constraint where contype = 'f';
        create view sys.foreign_key_columns as
          select k.oid::int as constraint_object_id, n.i::int as constraint_column_id,
                 k.conrelid::int as parent_object_id, k.conkey[n.i]::int as parent_column_id,
                 k.confrelid::int as referenced_object_id, k.confkey[n.i]::int as referenced_column_id
          from pg_constraint k cross join lateral generate_subscripts(k.conkey, 1) as n(i) where k.contype = 'f';

        -- INFORMATION_SCHEMA in SQL Server's terms: the declared SQL Server type is the column's comment.
        drop view if exists tsql_information_schema.columns, tsql_information_schema.tables cascade;
        create view tsql_information_schema.tables as
          select current_database()::citext as table_catalog, n.nspname::citext as table_schema, c.relname::citext as table_name,
                 (case c.relkind when 'v' then 'VIEW' else 'BASE TABLE' end)::citext as table_type
          from pg_class c join pg_namespace n on n.oid = c.relnamespace
          where c.relkind in ('r', 'p', 'v') and n.nspname not in ('pg_catalog', 'information_schema', 'sys', 'tsql_information_schema', 'public', 'pg_toast');
        create view tsql_information_schema.columns as
          select x.table_catalog, x.table_schema, x.table_name, x.column_name, x.ordinal_position, x.column_default, x.is_nullable,
                 x.data_type::citext as data_type,
                 (case when x.data_type in ('nvarchar', 'varchar', 'nchar', 'char', 'varbinary', 'binary')
                       then case when x.decl like '%(max)' then -1 else coalesce(substring(x.decl from '\((\d+)\)')::int, 1) end
                       when x.data_type in ('text', 'ntext') then 2147483647 end) as character_maximum_length,
                 (case x.data_type when 'tinyint' then 3 when 'smallint' then 5 when 'int' then 10 when 'bigint' then 19
                       when 'decimal' then coalesce(x.num_precision, 18) when 'numeric' then coalesce(x.num_precision, 18)
                       when 'money' then 19 when 'float' then 53 when 'real' then 24 end)::smallint as numeric_precision,
                 (case when x.data_type in ('tinyint', 'smallint', 'int', 'bigint') then 0
                       when x.data_type in ('decimal', 'numeric') then coalesce(x.num_scale, 0) when x.data_type = 'money' then 4 end)::int as numeric_scale,
                 (case when x.data_type in ('datetime2', 'time', 'datetimeoffset') then coalesce(substring(x.decl from '\((\d+)\)')::int, 7)
                       when x.data_type = 'datetime' then 3 when x.data_type = 'date' then 0 end)::smallint as datetime_precision
          from (
            select current_database()::citext as table_catalog, n.nspname::citext as table_schema, c.relname::citext as table_name,
                   a.attname::citext as column_name, a.attnum::int as ordinal_position,
                   -- a default as SQL Server gives it: ('text'), ((0)), (getdate()), for the defaults the schema uses
                   ('(' || (case when g.e ~ '^''.*''::(citext|text)$' then regexp_replace(g.e, '::(citext|text)$', '')
                                 when g.e ~ '^[0-9.]+$' then '(' || g.e || ')'
                                 when g.e ~ 'tsql_datetime\(\(statement_timestamp\(\)\)::timestamp without time zone\)$' then 'getdate()'
                                 when g.e ~ 'tsql_datetime\(\(statement_timestamp\(\) AT TIME ZONE ''utc''::text\)\)$' then 'getutcdate()'
                                 when g.e = '(statement_timestamp() AT TIME ZONE ''utc''::text)' then 'sysutcdatetime()'
                                 when g.e = 'gen_random_uuid()' then 'newid()' else g.e end) || ')')::citext as column_default,
                   (case when a.attnotnull then 'NO' else 'YES' end)::citext as is_nullable,
                   col_description(c.oid, a.attnum) as decl,
                   coalesce(substring(col_description(c.oid, a.attnum) from '^([a-z0-9_]+)'),
                     case format_type(a.atttypid, null) when 'integer' then 'int' when 'boolean' then 'bit' when 'numeric' then 'decimal'
                       when 'citext' then 'nvarchar' when 'text' then 'nvarchar' when 'timestamp without time zone' then 'datetime2'
                       when 'timestamp with time zone' then 'datetimeoffset' when 'time without time zone' then 'time'
                       when 'uuid' then 'uniqueidentifier' when 'bytea' then 'varbinary' when 'double precision' then 'float'
                       else format_type(a.atttypid, null) end) as data_type,
                   information_schema._pg_numeric_precision(a.atttypid, a.atttypmod) as num_precision,
                   information_schema._pg_numeric_scale(a.atttypid, a.atttypmod) as num_scale
            from pg_attribute a join pg_class c on c.oid = a.attrelid join pg_namespace n on n.oid = c.relnamespace
            left join pg_attrdef d on d.adrelid = a.attrelid and d.adnum = a.attnum
            cross join lateral (select pg_get_expr(d.adbin, d.adrelid) as e) g
            where a.attnum > 0 and not a.attisdropped and c.relkind in ('r', 'p', 'v')
              and n.nspname not in ('pg_catalog', 'information_schema', 'sys', 'tsql_information_schema', 'public', 'pg_toast')
          ) x;
        """;
}
