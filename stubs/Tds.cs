// Stand-in for Microsoft SQL Server, used because SQL Server cannot run here: it speaks the TDS wire
// protocol (MS-TDS) to System.Data.SqlClient and hands each stored-procedure call on to PostgreSQL.
//
// This file: TDS packets, the reader for request payloads, the writer for response tokens, and the
// encoding of parameter values (client -> server) and result values (server -> client).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    // Packet layer (MS-TDS 2.2.3): 8-byte header, messages split into packets, EOM bit in the status.
    sealed class TdsPackets
    {
        public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransactionManager = 0x0E,
            Login7 = 0x10, PreLogin = 0x12;
        public const byte StatusEom = 0x01, StatusResetConnection = 0x08, StatusResetConnectionSkipTran = 0x10;

        readonly Stream stream;
        readonly ushort spid;
        public int PacketSize = 4096;

        public TdsPackets(Stream stream, ushort spid)
        {
            this.stream = stream;
            this.spid = spid;
        }

        // Reads one whole message. Returns false when the client closed the connection.
        public bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            type = 0;
            status = 0;
            payload = null;
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!ReadExact(header, 8))
                    return false;
                int length = (header[2] << 8) | header[3];
                if (length < 8)
                    throw new InvalidDataException("bad TDS packet length " + length);
                byte[] data = new byte[length - 8];
                if (!ReadExact(data, data.Length))
                    return false;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                body.Write(data, 0, data.Length);
                if ((header[1] & StatusEom) != 0)
                    break;
            }
            payload = body.ToArray();
            return true;
        }

        bool ReadExact(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                    return false;
                done += n;
            }
            return true;
        }

        public void SendMessage(byte type, byte[] data)
        {
            int chunk = PacketSize - 8;
            int offset = 0;
            byte packetId = 1;
            MemoryStream output = new MemoryStream(data.Length + (data.Length / chunk + 1) * 8);
            do
            {
                int n = Math.Min(chunk, data.Length - offset);
                bool last = offset + n >= data.Length;
                int length = n + 8;
                output.WriteByte(type);
                output.WriteByte(last ? StatusEom : (byte)0);
                output.WriteByte((byte)(length >> 8));
                output.WriteByte((byte)length);
                output.WriteByte((byte)(spid >> 8));
                output.WriteByte((byte)spid);
                output.WriteByte(packetId++);
                output.WriteByte(0);
                output.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
            stream.Write(output.GetBuffer(), 0, (int)output.Length);
            stream.Flush();
        }
    }

    // Little-endian reader over one request payload.
    sealed class PayloadReader
    {
        readonly byte[] data;
        public int Pos;

        public PayloadReader(byte[] data) { this.data = data; }

        public int Left { get { return data.Length - Pos; } }
        public byte Peek() { Need(1); return data[Pos]; }
        public byte U8() { Need(1); return data[Pos++]; }
        public ushort U16() { Need(2); ushort v = BitConverter.ToUInt16(data, Pos); Pos += 2; return v; }
        public uint U32() { Need(4); uint v = BitConverter.ToUInt32(data, Pos); Pos += 4; return v; }
        public int I32() { Need(4); int v = BitConverter.ToInt32(data, Pos); Pos += 4; return v; }
        public ulong U64() { Need(8); ulong v = BitConverter.ToUInt64(data, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { Need(n); byte[] v = new byte[n]; Buffer.BlockCopy(data, Pos, v, 0, n); Pos += n; return v; }
        public string Chars(int n) { Need(n * 2); string v = Encoding.Unicode.GetString(data, Pos, n * 2); Pos += n * 2; return v; }
        public string BVarChar() { return Chars(U8()); }

        void Need(int n)
        {
            if (n < 0 || Pos + n > data.Length)
                throw new InvalidDataException("TDS request ends too early");
        }

        // ALL_HEADERS (MS-TDS 2.2.5.3) in front of SQL batch, RPC and transaction manager requests.
        public void SkipAllHeaders()
        {
            uint total = U32();
            if (total < 4 || total - 4 > Left)
                throw new InvalidDataException("bad ALL_HEADERS length");
            Pos += (int)total - 4;
        }
    }

    // Kinds of result columns, and how each is announced in COLMETADATA.
    enum ColumnKind { Int4, Int8, Bit, Real, Float, DateTime, Decimal, Text, Binary }

    sealed class ResultColumn
    {
        public string Name;
        public ColumnKind Kind;
        public bool WithTimeZone;
        public byte Scale;
    }

    // Builds the token stream of one reply message.
    sealed class TokenWriter
    {
        public const byte TokenColMetadata = 0x81, TokenError = 0xAA, TokenInfo = 0xAB, TokenLoginAck = 0xAD,
            TokenRow = 0xD1, TokenEnvChange = 0xE3, TokenDone = 0xFD, TokenDoneProc = 0xFE, TokenDoneInProc = 0xFF,
            TokenReturnStatus = 0x79;
        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        public const ushort CmdSelect = 0xC1, CmdUpdate = 0xC5;

        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, sort id 52 (code page 1252).
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;

        public TokenWriter() { w = new BinaryWriter(ms); }

        public byte[] ToArray() { w.Flush(); return ms.ToArray(); }
        public void U8(byte v) { w.Write(v); }
        public void U16(ushort v) { w.Write(v); }
        public void U32(uint v) { w.Write(v); }
        public void I32(int v) { w.Write(v); }
        public void I64(long v) { w.Write(v); }
        public void Bytes(byte[] v) { w.Write(v); }
        public void BVarChar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
        public void USVarChar(string s)
        {
            if (s.Length > 32000) s = s.Substring(0, 32000);
            w.Write((ushort)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            U8(token);
            U16(status);
            U16(curCmd);
            I64(count);
        }

        public void ReturnStatus(int value) { U8(TokenReturnStatus); I32(value); }

        public void Error(int number, byte state, byte severity, string message, string procedure, int line)
        {
            TokenWriter body = new TokenWriter();
            body.I32(number);
            body.U8(state);
            body.U8(severity);
            body.USVarChar(message ?? "");
            body.BVarChar("");              // server name: the client then uses its own
            body.BVarChar(procedure ?? "");
            body.I32(line);
            byte[] b = body.ToArray();
            U8(severity > 10 ? TokenError : TokenInfo);
            U16((ushort)b.Length);
            Bytes(b);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            TokenWriter body = new TokenWriter();
            body.U8(type);
            body.BVarChar(newValue);
            body.BVarChar(oldValue);
            EnvChangeBody(body.ToArray());
        }

        public void EnvChangeBinary(byte type, byte[] newValue, byte[] oldValue)
        {
            TokenWriter body = new TokenWriter();
            body.U8(type);
            body.U8((byte)newValue.Length);
            body.Bytes(newValue);
            body.U8((byte)oldValue.Length);
            body.Bytes(oldValue);
            EnvChangeBody(body.ToArray());
        }

        void EnvChangeBody(byte[] b)
        {
            U8(TokenEnvChange);
            U16((ushort)b.Length);
            Bytes(b);
        }

        /// <summary>
        /// The server version in this acknowledgement is always the same fixed value, whatever
        /// PostgreSQL server answers behind it, whereas SQL Server reports its own actual version
        /// here.
        /// </summary>
        public void LoginAck(uint tdsVersion, string progName)
        {
            TokenWriter body = new TokenWriter();
            body.U8(1);                                  // interface: SQL
            body.U8((byte)(tdsVersion >> 24));           // TDS version, big-endian
            body.U8((byte)(tdsVersion >> 16));
            body.U8((byte)(tdsVersion >> 8));
            body.U8((byte)tdsVersion);
            body.BVarChar(progName);
            body.U8(11);                                 // server version 11.0.2100
            body.U8(0);
            body.U8(0x08);
            body.U8(0x34);
            byte[] b = body.ToArray();
            U8(TokenLoginAck);
            U16((ushort)b.Length);
            Bytes(b);
        }

        /// <summary>
        /// Every column is announced as nullable with user type 0, text always as NVARCHAR(max)
        /// with this one collation, binary always as VARBINARY(max) and decimals always with
        /// precision 38. SQL Server instead announces each column's declared type, length,
        /// precision and nullability.
        /// </summary>
        public void ColMetadata(List<ResultColumn> columns)
        {
            U8(TokenColMetadata);
            U16((ushort)columns.Count);
            foreach (ResultColumn c in columns)
            {
                U32(0);          // user type
                U16(0x0001);     // flags: nullable
                switch (c.Kind)
                {
                    case ColumnKind.Int4: U8(0x26); U8(4); break;                       // INTN(4)
                    case ColumnKind.Int8: U8(0x26); U8(8); break;                       // INTN(8)
                    case ColumnKind.Bit: U8(0x68); U8(1); break;                        // BITN
                    case ColumnKind.Real: U8(0x6D); U8(4); break;                       // FLTN(4)
                    case ColumnKind.Float: U8(0x6D); U8(8); break;                      // FLTN(8)
                    case ColumnKind.DateTime: U8(0x6F); U8(8); break;                   // DATETIMN(8)
                    case ColumnKind.Decimal: U8(0x6A); U8(17); U8(38); U8(c.Scale); break; // DECIMALN(38,s)
                    case ColumnKind.Text: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;  // NVARCHAR(max)
                    case ColumnKind.Binary: U8(0xA5); U16(0xFFFF); break;               // VARBINARY(max)
                }
                BVarChar(c.Name);
            }
        }

        public void Row(List<ResultColumn> columns, object[] values)
        {
            U8(TokenRow);
            for (int i = 0; i < columns.Count; i++)
                Value(columns[i], values[i]);
        }

        void Value(ResultColumn c, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (c.Kind)
            {
                case ColumnKind.Int4:
                    if (isNull) U8(0); else { U8(4); I32(Convert.ToInt32(v)); }
                    break;
                case ColumnKind.Int8:
                    if (isNull) U8(0); else { U8(8); I64(Convert.ToInt64(v)); }
                    break;
                case ColumnKind.Bit:
                    if (isNull) U8(0); else { U8(1); U8((bool)v ? (byte)1 : (byte)0); }
                    break;
                case ColumnKind.Real:
                    if (isNull) U8(0); else { U8(4); w.Write(Convert.ToSingle(v)); }
                    break;
                case ColumnKind.Float:
                    if (isNull) U8(0); else { U8(8); w.Write(Convert.ToDouble(v)); }
                    break;
                case ColumnKind.DateTime:
                    if (isNull) U8(0); else { U8(8); DateTimeValue((DateTime)v); }
                    break;
                case ColumnKind.Decimal:
                    if (isNull) U8(0); else DecimalValue((decimal)v, c.Scale);
                    break;
                case ColumnKind.Text:
                    Plp(isNull ? null : Encoding.Unicode.GetBytes((string)v));
                    break;
                case ColumnKind.Binary:
                    Plp(isNull ? null : (byte[])v);
                    break;
            }
        }

        // datetime: days since 1900-01-01, then 1/300 seconds since midnight.
        void DateTimeValue(DateTime d)
        {
            DateTime min = new DateTime(1753, 1, 1), max = new DateTime(9999, 12, 31, 23, 59, 59, 997);
            if (d < min) d = min;
            if (d > max) d = max;
            int days = (d.Date - SqlEpoch).Days;
            long ticks = (long)Math.Round((d - d.Date).Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (ticks >= 300L * 86400)
            {
                days++;
                ticks = 0;
            }
            I32(days);
            U32((uint)ticks);
        }

        void DecimalValue(decimal d, byte scale)
        {
            int[] bits = decimal.GetBits(d);
            int valueScale = (bits[3] >> 16) & 0xFF;
            BigInteger m = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
            m *= BigInteger.Pow(10, scale - valueScale);
            byte[] magnitude = m.ToByteArray(true, false);
            byte[] fixed16 = new byte[16];
            Buffer.BlockCopy(magnitude, 0, fixed16, 0, Math.Min(16, magnitude.Length));
            U8(17);
            U8(bits[3] < 0 ? (byte)0 : (byte)1);
            Bytes(fixed16);
        }

        // Partially length-prefixed value (the max types): total length, chunks, zero terminator.
        void Plp(byte[] data)
        {
            if (data == null)
            {
                I64(-1);
                return;
            }
            I64(data.Length);
            if (data.Length > 0)
            {
                I32(data.Length);
                Bytes(data);
            }
            I32(0);
        }

        public static byte DecimalScale(decimal d) { return (byte)((decimal.GetBits(d)[3] >> 16) & 0xFF); }
    }

    // Decoding of RPC parameter values (TYPE_INFO + value, MS-TDS 2.2.5.4 and 2.2.6.6).
    static class ParamDecoder
    {
        /// <summary>
        /// The collation sent with each char, varchar and text parameter is skipped, and
        /// non-Unicode bytes are always decoded as code page 1252 here. SQL Server instead decodes
        /// them with the code page of the collation that comes with the value.
        /// </summary>
        static readonly Encoding Ansi = Encoding.GetEncoding(1252);

        public static object Read(PayloadReader r, out NpgsqlDbType pgType)
        {
            byte type = r.U8();
            int len;
            switch (type)
            {
                case 0x26: // INTN
                    {
                        byte max = r.U8();
                        pgType = max == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer;
                        len = r.U8();
                        if (len == 0) return null;
                        byte[] b = r.Bytes(len);
                        switch (len)
                        {
                            case 1: return (int)b[0];
                            case 2: return (int)BitConverter.ToInt16(b, 0);
                            case 4: return BitConverter.ToInt32(b, 0);
                            default: return BitConverter.ToInt64(b, 0);
                        }
                    }
                case 0x68: // BITN
                    r.U8();
                    pgType = NpgsqlDbType.Boolean;
                    len = r.U8();
                    return len == 0 ? null : (object)(r.Bytes(len)[0] != 0);
                case 0x6D: // FLTN
                    r.U8();
                    pgType = NpgsqlDbType.Double;
                    len = r.U8();
                    if (len == 0) return null;
                    // A 4-byte real parameter is widened to double and always bound as a
                    // PostgreSQL double, so its SQL Server type is not kept.
                    return len == 4 ? (double)BitConverter.ToSingle(r.Bytes(4), 0) : BitConverter.ToDouble(r.Bytes(8), 0);
                case 0x6F: // DATETIMN
                    {
                        r.U8();
                        pgType = NpgsqlDbType.Timestamp;
                        len = r.U8();
                        if (len == 0) return null;
                        DateTime epoch = new DateTime(1900, 1, 1);
                        if (len == 4)
                        {
                            int days4 = r.U16();
                            return epoch.AddDays(days4).AddMinutes(r.U16());
                        }
                        int days = r.I32();
                        uint ticks = r.U32();
                        return epoch.AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0)));
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        r.U8();
                        r.U8();
                        byte scale = r.U8();
                        pgType = NpgsqlDbType.Numeric;
                        len = r.U8();
                        if (len == 0) return null;
                        bool positive = r.U8() == 1;
                        BigInteger m = new BigInteger(r.Bytes(len - 1), true, false);
                        decimal d = (decimal)m / (decimal)BigInteger.Pow(10, scale);
                        return positive ? d : -d;
                    }
                case 0xA7: // BIGVARCHAR
                case 0xAF: // BIGCHAR
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA5: // BIGVARBINARY
                case 0xAD: // BIGBINARY
                    {
                        bool chars = type != 0xA5 && type != 0xAD;
                        bool wide = type == 0xE7 || type == 0xEF;
                        ushort max = r.U16();
                        if (chars) r.Bytes(5); // collation
                        pgType = chars ? NpgsqlDbType.Text : NpgsqlDbType.Bytea;
                        byte[] data;
                        if (max == 0xFFFF)
                        {
                            data = ReadPlp(r);
                        }
                        else
                        {
                            len = r.U16();
                            data = len == 0xFFFF ? null : r.Bytes(len);
                        }
                        if (data == null) return null;
                        if (!chars) return data;
                        return wide ? Encoding.Unicode.GetString(data) : Ansi.GetString(data);
                    }
                case 0x23: // TEXT
                case 0x63: // NTEXT
                case 0x22: // IMAGE
                    {
                        r.I32();
                        if (type != 0x22) r.Bytes(5);
                        pgType = type == 0x22 ? NpgsqlDbType.Bytea : NpgsqlDbType.Text;
                        int n = r.I32();
                        if (n < 0) return null;
                        byte[] data = r.Bytes(n);
                        if (type == 0x22) return data;
                        return type == 0x63 ? Encoding.Unicode.GetString(data) : Ansi.GetString(data);
                    }
                // Only the types listed above are decoded here. Other parameter types, such as
                // uniqueidentifier, money, date, time, datetime2 and datetimeoffset, are accepted
                // by SQL Server but throw NotSupportedException in this stub.
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                        "parameter type 0x{0:X2} is not supported by the stand-in", type));
            }
        }

        static byte[] ReadPlp(PayloadReader r)
        {
            ulong total = r.U64();
            if (total == ulong.MaxValue)
                return null;
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                uint chunk = r.U32();
                if (chunk == 0)
                    break;
                byte[] b = r.Bytes((int)chunk);
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }
    }
}
