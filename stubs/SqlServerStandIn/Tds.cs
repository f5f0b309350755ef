// Stands in for SQL Server's network side: the TDS 7.4 protocol as Microsoft.Data.SqlClient 5.2 speaks it
// (pre-login without encryption, login, SQL batches, RPC sp_executesql, transaction-manager requests,
// connection reset, attention) and the result tokens it reads (COLMETADATA, ROW, DONE*, ERROR, ENVCHANGE).
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A column of a result set in SQL Server terms.</summary>
public sealed class TdsColumn
{
    public string Name = "";
    public TdsType Type;
    public byte Precision = 38, Scale;   // decimal
    public bool Max;                     // nvarchar(max)/varbinary(max)
}

public enum TdsType { Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Float, Real, NVarChar, VarBinary, DateTime2, Date, Time, DateTimeOffset, Guid }

/// <summary>Where the executor sends what a request produces.</summary>
public interface ITdsSink
{
    void Result(List<TdsColumn> columns, List<object?[]> rows);
    void Done(long? rowCount, bool select = false);
    void Error(int number, byte state, byte severity, string message);
    void EnvTransaction(bool begin, long descriptor);
}

/// <summary>A parameter value received in an RPC call.</summary>
public sealed class TdsValue
{
    public object? Value;          // null = SQL NULL
    public string SqlType = "";    // e.g. nvarchar, int, datetime
}

public sealed class TdsConnection : ITdsSink
{
    const byte TokColMetadata = 0x81, TokRow = 0xD1, TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF,
        TokError = 0xAA, TokEnvChange = 0xE3, TokLoginAck = 0xAD, TokReturnStatus = 0x79;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    readonly Socket _socket;
    readonly NetworkStream _stream;
    readonly Settings _settings;
    readonly int _spid;
    int _packetSize = 4096;
    readonly MemoryStream _out = new();
    bool _inRpc;
    Session? _session;

    public TdsConnection(Socket socket, Settings settings, int spid)
    {
        _socket = socket; _stream = new NetworkStream(socket, true); _settings = settings; _spid = spid;
    }

    public async Task RunAsync()
    {
        try
        {
            while (true)
            {
                var msg = await ReadMessageAsync();
                if (msg == null) break;
                var (type, status, body) = msg.Value;
                try
                {
                    switch (type)
                    {
                        case 18: PreLogin(); break;
                        case 16: if (!await Login(body)) return; break;
                        case 1: Reset(status); SqlBatch(body); break;
                        case 3: Reset(status); Rpc(body); break;
                        case 14: Reset(status); TransactionRequest(body); break;
                        case 6: Token(TokDone); U16(0x20); U16(0); U64(0); break; // attention acknowledged
                        default: Error(50000, 1, 20, $"TDS packet type {type} is not supported by the stand-in."); Token(TokDone); U16(2); U16(0); U64(0); break;
                    }
                }
                catch (Exception ex) when (ex is not (IOException or SocketException))
                {
                    // whatever the request produced so far is dropped; the client gets the error
                    _out.SetLength(0);
                    _inRpc = false;
                    Error(50000, 1, 16, "SQL Server stand-in: " + ex.Message);
                    Token(TokDone); U16(2); U16(0); U64(0);
                }
                await FlushAsync();
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or EndOfStreamException) { }
        finally
        {
            _session?.Dispose();
            _stream.Dispose();
        }
    }

    // ---------------- packets ----------------

    async Task<(byte, byte, byte[])?> ReadMessageAsync()
    {
        var body = new MemoryStream();
        var header = new byte[8];
        byte type = 0, firstStatus = 0; bool first = true;
        while (true)
        {
            if (!await ReadExactAsync(header)) return null;
            int len = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var data = new byte[len - 8];
            if (!await ReadExactAsync(data)) return null;
            if (first) { type = header[0]; firstStatus = header[1]; first = false; }
            body.Write(data);
            if ((header[1] & 0x01) != 0) break;
        }
        return (type, firstStatus, body.ToArray());
    }

    async Task<bool> ReadExactAsync(byte[] buf)
    {
        int off = 0;
        while (off < buf.Length)
        {
            int n = await _stream.ReadAsync(buf.AsMemory(off));
            if (n == 0) return false;
            off += n;
        }
        return true;
    }

    async Task FlushAsync(byte type = 4)
    {
        var data = _out.ToArray();
        _out.SetLength(0);
        int max = _packetSize - 8, off = 0; byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type; pkt[1] = (byte)(off + n >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(2), (ushort)(n + 8));
            BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(4), (ushort)_spid);
            pkt[6] = id++;
            Buffer.BlockCopy(data, off, pkt, 8, n);
            await _stream.WriteAsync(pkt);
            off += n;
        } while (off < data.Length);
    }

    // ---------------- low-level writers ----------------
    void Token(byte b) => _out.WriteByte(b);
    void U8(int b) => _out.WriteByte((byte)b);
    void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); _out.Write(s); }
    void U32(uint v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(s, v); _out.Write(s); }
    void U64(ulong v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(s, v); _out.Write(s); }
    void Bytes(ReadOnlySpan<byte> b) => _out.Write(b);
    void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    void EnvChange(byte type, Action newValue, Action oldValue)
    {
        var saved = _out.Position; // length patched afterwards
        Token(TokEnvChange); U16(0); U8(type); newValue(); oldValue();
        var end = _out.Position;
        _out.Position = saved + 1; U16((int)(end - saved - 3)); _out.Position = end;
    }

    // ---------------- pre-login and login ----------------

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off)
        var opts = new (byte tok, byte[] data)[]
        {
            (0, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }),
            (3, Array.Empty<byte>()), (4, new byte[] { 0 }),
        };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts)
        {
            U8(tok); U8(off >> 8); U8(off & 0xFF); U8(data.Length >> 8); U8(data.Length & 0xFF); off += data.Length;
        }
        U8(0xFF);
        foreach (var (_, data) in opts) Bytes(data);
    }

    async Task<bool> Login(byte[] b)
    {
        // Only the packet size, user name, password and database are read from LOGIN7; the
        // language, application name and option flags the client sends are ignored here, whereas
        // SQL Server applies them to the session.
        int packetSize = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(8));
        string Field(int at)
        {
            int o = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(at)), n = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(at + 2));
            return Encoding.Unicode.GetString(b, o, n * 2);
        }
        string user = Field(40);
        int po = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(44)), pn = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(46));
        var pw = new byte[pn * 2];
        for (int i = 0; i < pw.Length; i++) { int x = b[po + i] ^ 0xA5; pw[i] = (byte)(((x & 0x0F) << 4) | (x >> 4)); }
        string password = Encoding.Unicode.GetString(pw);
        string database = Field(68);
        if (database.Length == 0) database = "master";

        if (!string.Equals(user, _settings.UserId, StringComparison.OrdinalIgnoreCase) || password != _settings.Password)
        {
            Error(18456, 1, 14, $"Login failed for user '{user}'.");
            Token(TokDone); U16(2); U16(0); U64(0);
            await FlushAsync();
            return false;
        }
        try
        {
            _session = await Session.OpenAsync(_settings, database, this);
        }
        catch (Exception ex)
        {
            Error(4060, 1, 11, $"Cannot open database \"{database}\" requested by the login. The login failed. ({ex.Message})");
            Error(18456, 1, 14, $"Login failed for user '{user}'.");
            Token(TokDone); U16(2); U16(0); U64(0);
            await FlushAsync();
            return false;
        }
        if (packetSize >= 512 && packetSize <= 32767) _packetSize = packetSize;
        EnvChange(1, () => BVarChar(database), () => BVarChar("master"));
        // The session and every nvarchar column below always report this one fixed collation,
        // whereas SQL Server reports the database's collation and each column's own.
        EnvChange(7, () => { U8(5); Bytes(Collation); }, () => U8(0));
        EnvChange(2, () => BVarChar("us_english"), () => U8(0));
        EnvChange(4, () => BVarChar(_packetSize.ToString()), () => BVarChar("4096"));
        // LOGINACK: interface 1, TDS 7.4, program name, version 16.0.1000
        var name = "Microsoft SQL Server";
        Token(TokLoginAck); U16(1 + 4 + 1 + name.Length * 2 + 4);
        U8(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); BVarChar(name); Bytes(new byte[] { 16, 0, 0x03, 0xE8 });
        Token(TokDone); U16(0); U16(0); U64(0);
        return true;
    }

    void Reset(byte status)
    {
        if ((status & 0x18) == 0 || _session == null) return;
        _session.Reset(keepTransaction: (status & 0x10) != 0);
        EnvChange(18, () => U8(0), () => U8(0));
    }

    // ---------------- requests ----------------

    static int SkipAllHeaders(byte[] b) => b.Length >= 4 ? BinaryPrimitives.ReadInt32LittleEndian(b) : 0;

    void SqlBatch(byte[] b)
    {
        int off = SkipAllHeaders(b);
        var sql = Encoding.Unicode.GetString(b, off, b.Length - off);
        _inRpc = false;
        _session!.Execute(sql, new Dictionary<string, TdsValue>(StringComparer.OrdinalIgnoreCase));
        Token(TokDone); U16(0); U16(0); U64(0);
    }

    void Rpc(byte[] b)
    {
        var r = new Reader(b, SkipAllHeaders(b));
        int nameLen = r.U16();
        string proc;
        if (nameLen == 0xFFFF) proc = r.U16() switch { 10 => "sp_executesql", var id => "proc#" + id };
        else proc = r.Unicode(nameLen);
        r.U16(); // option flags
        var args = new List<(string name, TdsValue value)>();
        // Only the first RPC of a request is read, and anything after a batch separator is not
        // run; SQL Server runs each RPC of a request in turn.
        while (r.Pos < b.Length && b[r.Pos] != 0xFF && b[r.Pos] != 0x80)
        {
            var pname = r.Unicode(r.U8());
            // Parameter status flags are dropped, so output parameters never come back as
            // RETURNVALUE tokens, unlike SQL Server.
            r.U8(); // status flags
            args.Add((pname, r.TypedValue()));
        }
        _inRpc = true;
        // Only sp_executesql is run here; every other procedure, named or by ProcID, gets error
        // 2812, whereas SQL Server would execute it.
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || args.Count == 0)
        {
            Error(2812, 62, 16, $"Could not find stored procedure '{proc}'.");
            Token(TokDoneProc); U16(2); U16(0); U64(0);
            return;
        }
        var sql = args[0].value.Value as string ?? "";
        var pars = new Dictionary<string, TdsValue>(StringComparer.OrdinalIgnoreCase);
        // The second argument, the parameter declaration list, is skipped, so each value keeps the
        // type it was sent with; SQL Server checks and converts values to the declared types.
        foreach (var (n, v) in args.Skip(2)) pars[n] = v;
        _session!.Execute(sql, pars);
        Token(TokReturnStatus); U32(0);
        Token(TokDoneProc); U16(0); U16(0xE0); U64(0);
    }

    void TransactionRequest(byte[] b)
    {
        int off = SkipAllHeaders(b);
        int req = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(off));
        _inRpc = false;
        // Only begin, commit and rollback are handled here; save points and
        // distributed-transaction requests get error 50000. The isolation level and transaction
        // name sent with a begin are ignored, and so is the flag asking for a new transaction
        // after commit or rollback, all of which SQL Server acts on.
        switch (req)
        {
            case 5: _session!.BeginTransaction(); break;
            case 7: _session!.CommitTransaction(); break;
            case 8: _session!.RollbackTransaction(); break;
            default: Error(50000, 1, 16, $"Transaction request {req} is not supported by the stand-in."); break;
        }
        Token(TokDone); U16(0); U16(0); U64(0);
    }

    // ---------------- ITdsSink ----------------

    public void Done(long? rowCount, bool select = false)
    {
        Token(_inRpc ? TokDoneInProc : TokDone);
        U16(0x01 | (rowCount.HasValue ? 0x10 : 0)); U16(select ? 0xC1 : 0xC3); U64((ulong)(rowCount ?? 0));
    }

    public void Error(int number, byte state, byte severity, string message)
    {
        var server = "standin";
        Token(TokError);
        // The server name in every ERROR token is fixed, whereas SQL Server sends its own instance
        // name.
        U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        U32((uint)number); U8(state); U8(severity); UsVarChar(message); BVarChar(server); BVarChar(""); U32(1);
        // Each ERROR is followed at once by its own DONE token with the error bit set. SQL Server
        // instead closes a failed statement with a single DONE after its errors, so login failures
        // and failed requests here carry extra DONE tokens.
        Token(_inRpc ? TokDoneInProc : TokDone); U16(0x01 | 0x02); U16(0); U64(0);
    }

    public void EnvTransaction(bool begin, long descriptor)
    {
        var d = BitConverter.GetBytes(descriptor);
        if (begin) EnvChange(8, () => { U8(8); Bytes(d); }, () => U8(0));
        else EnvChange(9, () => U8(0), () => { U8(8); Bytes(d); });
    }

    public void EnvRollback(long descriptor)
    {
        var d = BitConverter.GetBytes(descriptor);
        EnvChange(10, () => U8(0), () => { U8(8); Bytes(d); });
    }

    public void Result(List<TdsColumn> columns, List<object?[]> rows)
    {
        Token(TokColMetadata); U16(columns.Count);
        foreach (var c in columns)
        {
            // Every column is announced as nullable with user type 0, whereas SQL Server reports
            // each column's real nullability.
            U32(0); U16(0x0001 | 0x0008);
            switch (c.Type)
            {
                case TdsType.Bit: U8(0x68); U8(1); break;
                case TdsType.TinyInt: U8(0x26); U8(1); break;
                case TdsType.SmallInt: U8(0x26); U8(2); break;
                case TdsType.Int: U8(0x26); U8(4); break;
                case TdsType.BigInt: U8(0x26); U8(8); break;
                case TdsType.Real: U8(0x6D); U8(4); break;
                case TdsType.Float: U8(0x6D); U8(8); break;
                // Decimal columns always declare the 17-byte maximum length. SQL Server declares
                // 5, 9, 13 or 17 bytes according to the precision.
                case TdsType.Decimal: U8(0x6A); U8(17); U8(c.Precision); U8(c.Scale); break;
                // Non-max nvarchar and varbinary columns always declare 8000 bytes instead of the
                // column's declared length.
                case TdsType.NVarChar: U8(0xE7); U16(c.Max ? 0xFFFF : 8000); Bytes(Collation); break;
                case TdsType.VarBinary: U8(0xA5); U16(c.Max ? 0xFFFF : 8000); break;
                // DateTime2, Time and DateTimeOffset columns always declare scale 7, whereas SQL
                // Server sends each column's own scale. Time5 therefore always writes 5 time
                // bytes.
                case TdsType.DateTime2: U8(0x2A); U8(7); break;
                case TdsType.Date: U8(0x28); break;
                case TdsType.Time: U8(0x29); U8(7); break;
                case TdsType.DateTimeOffset: U8(0x2B); U8(7); break;
                case TdsType.Guid: U8(0x24); U8(16); break;
            }
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
        foreach (var row in rows)
        {
            Token(TokRow);
            for (int i = 0; i < columns.Count; i++) WriteValue(columns[i], row[i]);
        }
    }

    void WriteValue(TdsColumn c, object? v)
    {
        if (v == null)
        {
            if (c.Type is TdsType.NVarChar or TdsType.VarBinary)
            {
                if (c.Max) U64(ulong.MaxValue); else U16(0xFFFF);
            }
            else U8(0);
            return;
        }
        switch (c.Type)
        {
            case TdsType.Bit: U8(1); U8(Convert.ToBoolean(v) ? 1 : 0); break;
            case TdsType.TinyInt: U8(1); U8(Convert.ToByte(v)); break;
            case TdsType.SmallInt: U8(2); U16(Convert.ToInt16(v)); break;
            case TdsType.Int: U8(4); U32((uint)Convert.ToInt32(v)); break;
            case TdsType.BigInt: U8(8); U64((ulong)Convert.ToInt64(v)); break;
            case TdsType.Real: U8(4); U32(BitConverter.SingleToUInt32Bits(Convert.ToSingle(v))); break;
            case TdsType.Float: U8(8); U64(BitConverter.DoubleToUInt64Bits(Convert.ToDouble(v))); break;
            case TdsType.Decimal:
            {
                var d = Math.Round(Convert.ToDecimal(v), c.Scale, MidpointRounding.AwayFromZero);
                var big = new BigInteger(Math.Abs(d) * Pow10(c.Scale));
                var mag = new byte[16];
                big.TryWriteBytes(mag, out _, isUnsigned: true);
                U8(17); U8(d < 0 ? 0 : 1); Bytes(mag);
                break;
            }
            case TdsType.NVarChar:
            {
                var bytes = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)!);
                if (c.Max) Plp(bytes); else { U16(bytes.Length); Bytes(bytes); }
                break;
            }
            case TdsType.VarBinary:
            {
                var bytes = (byte[])v;
                if (c.Max) Plp(bytes); else { U16(bytes.Length); Bytes(bytes); }
                break;
            }
            case TdsType.DateTime2:
            {
                var dt = (DateTime)v;
                U8(8); Time5(dt.TimeOfDay.Ticks); Date3(dt);
                break;
            }
            case TdsType.Date:
                U8(3); Date3(v is DateOnly dOnly ? dOnly.ToDateTime(TimeOnly.MinValue) : (DateTime)v); break;
            case TdsType.Time:
                U8(5); Time5(v is TimeOnly t ? t.Ticks : ((TimeSpan)v).Ticks); break;
            case TdsType.DateTimeOffset:
            {
                var dto = v is DateTimeOffset o ? o : new DateTimeOffset(DateTime.SpecifyKind((DateTime)v, DateTimeKind.Utc));
                var utc = dto.UtcDateTime;
                U8(10); Time5(utc.TimeOfDay.Ticks); Date3(utc); U16((short)dto.Offset.TotalMinutes);
                break;
            }
            case TdsType.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
        }
    }

    static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }
    void Time5(long ticks) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, ticks); Bytes(s[..5]); }
    void Date3(DateTime d) { int days = (int)(d.Date - DateTime.MinValue).TotalDays; U8(days & 0xFF); U8((days >> 8) & 0xFF); U8((days >> 16) & 0xFF); }
    /// <summary>PLP value in chunks that each end at a packet boundary, as SQL Server sends them (SqlClient reads them that way).</summary>
    void Plp(byte[] bytes)
    {
        U64((ulong)bytes.Length);
        int max = _packetSize - 8, off = 0;
        while (off < bytes.Length)
        {
            int room = max - (int)((_out.Position + 4) % max);
            if (room < 2) room += max;
            int n = Math.Min(bytes.Length - off, room & ~1);
            U32((uint)n); Bytes(bytes.AsSpan(off, n)); off += n;
        }
        U32(0);
    }

    // ---------------- reading RPC parameter values ----------------

    sealed class Reader(byte[] b, int pos)
    {
        public int Pos = pos;
        public int U8() => b[Pos++];
        int Skip(int n, Func<int> then) { Pos += n; return then(); }
        public int U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
        public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
        public byte[] Take(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }

        byte[]? Plp()
        {
            ulong total = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(Pos)); Pos += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true) { int n = I32(); if (n == 0) break; ms.Write(b, Pos, n); Pos += n; }
            return ms.ToArray();
        }

        public TdsValue TypedValue()
        {
            int t = U8();
            switch (t)
            {
                case 0x30: return new TdsValue { SqlType = "tinyint", Value = (byte)U8() };
                case 0x32: return new TdsValue { SqlType = "bit", Value = U8() != 0 };
                case 0x34: return new TdsValue { SqlType = "smallint", Value = (short)U16() };
                case 0x38: return new TdsValue { SqlType = "int", Value = I32() };
                case 0x7F: { var v = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return new TdsValue { SqlType = "bigint", Value = v }; }
                case 0x3E: { var v = BitConverter.ToDouble(b, Pos); Pos += 8; return new TdsValue { SqlType = "float", Value = v }; }
                case 0x3B: { var v = BitConverter.ToSingle(b, Pos); Pos += 4; return new TdsValue { SqlType = "real", Value = v }; }
                case 0x3D: return new TdsValue { SqlType = "datetime", Value = DateTimeValue(Take(8)) };
                case 0x26: { U8(); int n = U8(); return new TdsValue { SqlType = "int", Value = n switch { 0 => null, 1 => (byte)U8(), 2 => (short)U16(), 4 => I32(), _ => BitConverter.ToInt64(Take(8)) } }; }
                case 0x68: { U8(); int n = U8(); return new TdsValue { SqlType = "bit", Value = n == 0 ? null : U8() != 0 }; }
                case 0x6D: { U8(); int n = U8(); return new TdsValue { SqlType = "float", Value = n switch { 0 => null, 4 => (double)BitConverter.ToSingle(Take(4)), _ => BitConverter.ToDouble(Take(8)) } }; }
                case 0x6E: case 0x3C: case 0x7A:
                {
                    int n = t == 0x3C ? 8 : t == 0x7A ? 4 : Skip(1, U8); // MONEYN: max length, then length
                    if (n == 0) return new TdsValue { SqlType = "money" };
                    long raw = n == 4 ? I32() : ((long)I32() << 32) | (uint)I32();
                    return new TdsValue { SqlType = "money", Value = raw / 10000m };
                }
                case 0x6A: case 0x6C:
                {
                    U8(); U8(); int scale = U8(); int n = U8();
                    if (n == 0) return new TdsValue { SqlType = "decimal" };
                    bool pos = U8() == 1;
                    var mag = new BigInteger(Take(n - 1), isUnsigned: true);
                    var d = (decimal)mag / Pow10(scale);
                    return new TdsValue { SqlType = "decimal", Value = pos ? d : -d };
                }
                case 0x6F:
                {
                    U8(); int n = U8();
                    if (n == 0) return new TdsValue { SqlType = "datetime" };
                    var raw = Take(n);
                    if (n == 4) return new TdsValue { SqlType = "datetime", Value = new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(raw, 0)).AddMinutes(BitConverter.ToUInt16(raw, 2)) };
                    return new TdsValue { SqlType = "datetime", Value = DateTimeValue(raw) };
                }
                case 0x24: { U8(); int n = U8(); return new TdsValue { SqlType = "uniqueidentifier", Value = n == 0 ? null : new Guid(Take(16)) }; }
                case 0x28: { int n = U8(); return new TdsValue { SqlType = "date", Value = n == 0 ? null : ReadDate(Take(3)) }; }
                case 0x29: { int scale = U8(); int n = U8(); return new TdsValue { SqlType = "time", Value = n == 0 ? null : new TimeSpan(ReadTime(Take(n), scale)) }; }
                case 0x2A:
                {
                    int scale = U8(); int n = U8();
                    if (n == 0) return new TdsValue { SqlType = "datetime2" };
                    var raw = Take(n);
                    return new TdsValue { SqlType = "datetime2", Value = ReadDate(raw.AsSpan(n - 3).ToArray()).AddTicks(ReadTime(raw[..(n - 3)], scale)) };
                }
                case 0x2B:
                {
                    int scale = U8(); int n = U8();
                    if (n == 0) return new TdsValue { SqlType = "datetimeoffset" };
                    var raw = Take(n);
                    var utc = ReadDate(raw.AsSpan(n - 5, 3).ToArray()).AddTicks(ReadTime(raw[..(n - 5)], scale));
                    var off = TimeSpan.FromMinutes(BitConverter.ToInt16(raw, n - 2));
                    return new TdsValue { SqlType = "datetimeoffset", Value = new DateTimeOffset(DateTime.SpecifyKind(utc + off, DateTimeKind.Unspecified), off) };
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = U16();
                    bool text = t != 0xA5 && t != 0xAD, unicode = t is 0xE7 or 0xEF;
                    // The collation bytes are skipped and non-Unicode text is decoded as Latin-1.
                    // SQL Server uses the code page of the collation that was sent.
                    if (text) Take(5);
                    byte[]? data;
                    if (max == 0xFFFF) data = Plp();
                    else { int n = U16(); data = n == 0xFFFF ? null : Take(n); }
                    object? val = data == null ? null : text ? (unicode ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data)) : data;
                    return new TdsValue { SqlType = text ? "nvarchar" : "varbinary", Value = val };
                }
                case 0x63: case 0x23: case 0x22:
                {
                    I32(); if (t != 0x22) Take(5);
                    int n = I32();
                    if (n == -1) return new TdsValue { SqlType = t == 0x22 ? "varbinary" : "nvarchar" };
                    var data = Take(n);
                    return new TdsValue { SqlType = t == 0x22 ? "varbinary" : "nvarchar", Value = t == 0x22 ? data : t == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data) };
                }
                // Parameter types not listed above, such as xml, sql_variant and table-valued
                // parameters, are rejected here, although SQL Server accepts them.
                default: throw new NotSupportedException($"TDS parameter type 0x{t:X2} is not supported by the stand-in.");
            }
        }

        static DateTime DateTimeValue(byte[] raw)
        {
            int days = BitConverter.ToInt32(raw, 0); uint ticks300 = BitConverter.ToUInt32(raw, 4);
            return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks300 * (10_000_000m / 300m)));
        }
        static DateTime ReadDate(byte[] r) => DateTime.MinValue.AddDays(r[0] | (r[1] << 8) | (r[2] << 16));
        static long ReadTime(byte[] r, int scale)
        {
            long v = 0; for (int i = r.Length - 1; i >= 0; i--) v = (v << 8) | r[i];
            for (int i = scale; i < 7; i++) v *= 10;
            return v;
        }
    }
}
