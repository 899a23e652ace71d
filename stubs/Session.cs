// Stand-in for Microsoft SQL Server, used because SQL Server cannot run here: it speaks the TDS wire
// protocol (MS-TDS) to System.Data.SqlClient and hands each stored-procedure call on to PostgreSQL.
//
// This file: one client connection. PRELOGIN (no encryption), LOGIN7 (opens the PostgreSQL connection
// with the client's user, password and database), then RPC requests (stored procedure -> PostgreSQL
// function), transaction manager requests (BEGIN / COMMIT / ROLLBACK), plain SET / transaction SQL
// batches, attention (cancel) and the reset-connection flag of a pooled connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using Npgsql.PostgresTypes;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    sealed class Session
    {
        const uint TdsVersion74 = 0x74000004;
        const string ChangedRowsSql =
            "SELECT coalesce(sum(n_tup_ins + n_tup_upd + n_tup_del), 0)::bigint FROM pg_stat_xact_user_tables";

        static readonly bool Trace = Environment.GetEnvironmentVariable("STANDIN_TRACE") == "1";

        readonly TcpClient client;
        readonly ushort spid;
        readonly string pgHost;
        readonly int pgPort;
        TdsPackets tds;
        NpgsqlConnection pg;
        NpgsqlTransaction clientTx;     // transaction begun by the client (TM request or batch)
        bool clientTxFailed;            // a call failed inside it: PostgreSQL has aborted it
        long txId;
        long nextTxId = 1;

        public Session(TcpClient client, ushort spid, string pgHost, int pgPort)
        {
            this.client = client;
            this.spid = spid;
            this.pgHost = pgHost;
            this.pgPort = pgPort;
        }

        public void Run()
        {
            try
            {
                client.NoDelay = true;
                tds = new TdsPackets(client.GetStream(), spid);
                byte type, status;
                byte[] payload;
                if (!tds.ReadMessage(out type, out status, out payload))
                    return;
                if (type == TdsPackets.PreLogin)
                {
                    SendPreLogin();
                    if (!tds.ReadMessage(out type, out status, out payload))
                        return;
                }
                if (type != TdsPackets.Login7)
                {
                    Log("expected LOGIN7, got message type 0x" + type.ToString("X2"));
                    return;
                }
                if (!Login(payload))
                    return;
                while (tds.ReadMessage(out type, out status, out payload))
                {
                    if (Trace)
                        Log(string.Format("request type 0x{0:X2} status 0x{1:X2}, {2} bytes", type, status, payload.Length));
                    if ((status & (TdsPackets.StatusResetConnection | TdsPackets.StatusResetConnectionSkipTran)) != 0)
                        ResetConnection((status & TdsPackets.StatusResetConnectionSkipTran) != 0);
                    if (!Dispatch(type, payload))
                        break;
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                    Log("connection ended: " + e);   // (the others: the client went away)
            }
            finally
            {
                try
                {
                    if (pg != null) pg.Dispose();
                }
                catch (Exception e)
                {
                    Log("closing PostgreSQL connection: " + e.Message);
                }
                client.Close();
            }
        }

        void Log(string message)
        {
            Console.Error.WriteLine("[spid " + spid + "] " + message);
        }

        void Send(TokenWriter w)
        {
            tds.SendMessage(TdsPackets.Reply, w.ToArray());
        }

        // PRELOGIN reply: VERSION, ENCRYPTION = not supported, INSTOPT = ok, MARS = off.
        void SendPreLogin()
        {
            byte[][] options =
            {
                new byte[] { 0x00, 11, 0, 0x08, 0x34, 0, 0 },   // VERSION 11.0.2100.0
                new byte[] { 0x01, 0x02 },                     // ENCRYPTION: ENCRYPT_NOT_SUP
                new byte[] { 0x02, 0x00 },                     // INSTOPT
                new byte[] { 0x04, 0x00 },                     // MARS off
            };
            MemoryStream ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            foreach (byte[] o in options)
            {
                int length = o.Length - 1;
                ms.WriteByte(o[0]);
                ms.WriteByte((byte)(offset >> 8));
                ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(length >> 8));
                ms.WriteByte((byte)length);
                offset += length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] o in options)
                ms.Write(o, 1, o.Length - 1);
            tds.SendMessage(TdsPackets.Reply, ms.ToArray());
        }

        // LOGIN7 (MS-TDS 2.2.6.4): fixed part, then offset/length pairs of UTF-16 fields.
        bool Login(byte[] p)
        {
            if (p.Length < 94)
                throw new InvalidDataException("LOGIN7 message too short (" + p.Length + " bytes)");
            if (Trace)
                Log(string.Format("LOGIN7 TDS version 0x{0:X8}, packet size {1}", BitConverter.ToUInt32(p, 4), BitConverter.ToInt32(p, 8)));
            int packetSize = BitConverter.ToInt32(p, 8);
            string user = LoginField(p, 40, false);
            string password = LoginField(p, 44, true);
            string database = LoginField(p, 68, false);
            // An empty database name falls back to the user name, as PostgreSQL does; SQL Server
            // would use the login's default database instead.
            if (database.Length == 0)
                database = user;

            TokenWriter w = new TokenWriter();
            try
            {
                NpgsqlConnectionStringBuilder csb = new NpgsqlConnectionStringBuilder();
                csb.Host = pgHost;
                csb.Port = pgPort;
                csb.Username = user;
                csb.Password = password;
                csb.Database = database;
                csb.Pooling = false;
                csb.ApplicationName = "SqlServerStandIn";
                pg = new NpgsqlConnection(csb.ConnectionString);
                pg.Open();
            }
            catch (Exception e)
            {
                string reason = e is PostgresException ? ((PostgresException)e).MessageText : e.Message;
                Log("login of '" + user + "' to database '" + database + "' refused: " + reason);
                // The refusal reason from PostgreSQL is added to the client's message, whereas SQL
                // Server sends the client only the generic "Login failed" text.
                w.Error(18456, 1, 14, "Login failed for user '" + user + "'. " + reason, "", 1);
                w.Done(TokenWriter.TokenDone, TokenWriter.DoneError, 0, 0);
                Send(w);
                return false;
            }

            if (packetSize <= 0) packetSize = 4096;
            packetSize = Math.Max(512, Math.Min(32767, packetSize));
            w.EnvChange(1, database, "master");                                  // database
            w.EnvChangeBinary(7, TokenWriter.Collation, new byte[0]);           // SQL collation
            w.EnvChange(2, "us_english", "");                                    // language
            // TDS 7.4 is acknowledged whatever version the client asked for, while SQL Server
            // answers with the version it agrees on with the client.
            w.LoginAck(TdsVersion74, "Microsoft SQL Server");
            w.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096"); // packet size
            w.Done(TokenWriter.TokenDone, TokenWriter.DoneFinal, 0, 0);
            Send(w);
            tds.PacketSize = packetSize;
            return true;
        }

        static string LoginField(byte[] p, int at, bool isPassword)
        {
            int offset = BitConverter.ToUInt16(p, at);
            int chars = BitConverter.ToUInt16(p, at + 2);
            if (chars == 0 || offset + chars * 2 > p.Length)
                return "";
            byte[] b = new byte[chars * 2];
            Buffer.BlockCopy(p, offset, b, 0, b.Length);
            if (isPassword)
            {
                // The client swapped the nibbles of each byte and XORed it with 0xA5: undo both.
                for (int i = 0; i < b.Length; i++)
                {
                    int x = b[i] ^ 0xA5;
                    b[i] = (byte)(((x << 4) & 0xF0) | (x >> 4));
                }
            }
            return Encoding.Unicode.GetString(b);
        }

        // The reset flag of a pooled connection's next request: drop what the last user left open.
        void ResetConnection(bool keepTransaction)
        {
            // Only an open client transaction is rolled back here; SQL Server's reset also clears
            // session state such as SET options and temporary tables.
            if (keepTransaction || clientTx == null)
                return;
            try
            {
                clientTx.Rollback();
            }
            catch (Exception e)
            {
                Log("rollback on reset: " + e.Message);
            }
            clientTx.Dispose();
            clientTx = null;
            clientTxFailed = false;
        }

        // Returns false when the session must end (PostgreSQL connection lost).
        bool Dispatch(byte type, byte[] payload)
        {
            string procedure = null;
            byte doneToken = TokenWriter.TokenDone;
            try
            {
                switch (type)
                {
                    case TdsPackets.Rpc:
                        doneToken = TokenWriter.TokenDoneProc;
                        HandleRpc(payload, out procedure);
                        break;
                    case TdsPackets.SqlBatch:
                        HandleSqlBatch(payload);
                        break;
                    case TdsPackets.TransactionManager:
                        HandleTransactionManager(payload);
                        break;
                    case TdsPackets.Attention:
                        // Requests are answered in full before the next one is read, so all that is
                        // left to do is to acknowledge the cancel.
                        TokenWriter w = new TokenWriter();
                        w.Done(TokenWriter.TokenDone, TokenWriter.DoneAttention, 0, 0);
                        Send(w);
                        break;
                    default:
                        throw new NotSupportedException("TDS message type 0x" + type.ToString("X2") +
                            " is not supported by the SQL Server stand-in");
                }
                return true;
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception e)
            {
                return ReplyError(e, procedure, doneToken);
            }
        }

        bool ReplyError(Exception e, string procedure, byte doneToken)
        {
            bool broken = pg == null || pg.State != ConnectionState.Open ||
                (pg.FullState & ConnectionState.Broken) != 0;
            PostgresException pe = e as PostgresException;
            string message = pe != null ? pe.MessageText : e.Message;
            if (pe == null)
                Log((procedure ?? "request") + " failed: " + e);
            TokenWriter w = new TokenWriter();
            // Every error is reported as number 50000, with severity 20 when the PostgreSQL
            // connection broke and 16 otherwise, rather than SQL Server's own error numbers.
            w.Error(50000, 1, broken ? (byte)20 : (byte)16, message, procedure, 1);
            w.Done(doneToken, TokenWriter.DoneError, 0, 0);
            Send(w);
            return !broken;
        }

        // ---- RPC: a stored procedure call becomes SELECT * FROM "name"("param" => $1, ...) ----

        void HandleRpc(byte[] payload, out string procedure)
        {
            procedure = null;
            PayloadReader r = new PayloadReader(payload);
            r.SkipAllHeaders();
            ushort nameLength = r.U16();
            // A call by system procedure id is refused, although SQL Server accepts such calls
            // (sp_executesql, for example).
            if (nameLength == 0xFFFF)
                throw new NotSupportedException("system procedure id " + r.U16() +
                    " is not supported by the SQL Server stand-in; only stored procedures called by name are");
            procedure = r.Chars(nameLength);
            r.U16(); // option flags
            if (Trace)
                Log("RPC " + procedure);

            List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
            List<string> names = new List<string>();
            while (r.Left > 0)
            {
                byte next = r.Peek();
                if (next == 0xFF || next == 0xFE || next == 0x80)
                    break; // further RPCs in the same request are not used by the callers
                string name = r.BVarChar();
                r.U8(); // status flags (output parameters are not returned)
                NpgsqlDbType pgType;
                object value = ParamDecoder.Read(r, out pgType);
                NpgsqlParameter p = new NpgsqlParameter();
                p.NpgsqlDbType = pgType;
                p.Value = value ?? DBNull.Value;
                names.Add(name.TrimStart('@').ToLowerInvariant());
                parameters.Add(p);
            }

            StringBuilder sql = new StringBuilder("SELECT * FROM ");
            sql.Append(QuoteIdentifier(FunctionName(procedure))).Append('(');
            for (int i = 0; i < names.Count; i++)
            {
                if (i > 0) sql.Append(", ");
                if (names[i].Length > 0) sql.Append(QuoteIdentifier(names[i])).Append(" => ");
                sql.Append('$').Append(i + 1);
            }
            sql.Append(')');

            bool ownTransaction = clientTx == null;
            NpgsqlTransaction tx = ownTransaction ? pg.BeginTransaction() : null;
            List<ResultColumn> columns = null;
            List<object[]> rows = new List<object[]>();
            long changed;
            try
            {
                long before = ChangedRows();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql.ToString(), pg))
                {
                    foreach (NpgsqlParameter p in parameters)
                        cmd.Parameters.Add(p);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        columns = DescribeColumns(reader);
                        while (reader.Read())
                        {
                            if (columns != null)
                                rows.Add(ReadRow(reader, columns));
                        }
                    }
                }
                changed = ChangedRows() - before;
                if (ownTransaction)
                    tx.Commit();
            }
            catch (Exception)
            {
                if (ownTransaction)
                    SafeRollback(tx);
                else
                    clientTxFailed = true;
                throw;
            }
            finally
            {
                if (tx != null)
                    tx.Dispose();
            }

            // Mono's SqlClient adds up the counts of DONE tokens whose command is not SELECT: the rows
            // changed go in one such token, the result set's row count in a SELECT one (not added).
            TokenWriter w = new TokenWriter();
            w.Done(TokenWriter.TokenDoneInProc, TokenWriter.DoneMore | TokenWriter.DoneCount, TokenWriter.CmdUpdate, changed);
            if (columns != null)
            {
                w.ColMetadata(columns);
                foreach (object[] row in rows)
                    w.Row(columns, row);
                w.Done(TokenWriter.TokenDoneInProc, TokenWriter.DoneMore | TokenWriter.DoneCount, TokenWriter.CmdSelect, rows.Count);
            }
            // The return status is always 0; SQL Server sends the value the procedure actually
            // returned.
            w.ReturnStatus(0);
            w.Done(TokenWriter.TokenDoneProc, TokenWriter.DoneFinal, 0, 0);
            Send(w);
        }

        long ChangedRows()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(ChangedRowsSql, pg))
                return (long)cmd.ExecuteScalar();
        }

        void SafeRollback(NpgsqlTransaction tx)
        {
            try
            {
                if (pg.State == ConnectionState.Open)
                    tx.Rollback();
            }
            catch (Exception e)
            {
                Log("rollback failed: " + e.Message);
            }
        }

        // "dbo.AT_X", "dbo.[AT_X]", "[dbo].[AT_X]", "AT_X" -> "at_x"
        static string FunctionName(string procedure)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            char close = '\0';
            foreach (char ch in procedure.Trim())
            {
                if (close != '\0')
                {
                    if (ch == close) close = '\0'; else current.Append(ch);
                }
                else if (ch == '[') close = ']';
                else if (ch == '"') close = '"';
                else if (ch == '.') { parts.Add(current.ToString()); current.Clear(); }
                else current.Append(ch);
            }
            parts.Add(current.ToString());
            // The schema part is dropped and the name lowercased, so a procedure name that appears
            // in two schemas maps to a single PostgreSQL function, unlike SQL Server, which
            // resolves each schema separately.
            return parts[parts.Count - 1].Trim().ToLowerInvariant();
        }

        static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        // Result columns; null when the function returns void (no result set is sent).
        static List<ResultColumn> DescribeColumns(NpgsqlDataReader reader)
        {
            List<ResultColumn> columns = new List<ResultColumn>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PostgresType type = reader.GetPostgresType(i);
                if (type is PostgresDomainType)
                    type = ((PostgresDomainType)type).BaseType;
                string name = type.InternalName;
                if (reader.FieldCount == 1 && name == "void")
                    return null;
                ResultColumn c = new ResultColumn();
                c.Name = reader.GetName(i);
                switch (name)
                {
                    case "int2": case "int4": c.Kind = ColumnKind.Int4; break;
                    case "int8": case "oid": c.Kind = ColumnKind.Int8; break;
                    case "bool": c.Kind = ColumnKind.Bit; break;
                    case "float4": c.Kind = ColumnKind.Real; break;
                    case "float8": c.Kind = ColumnKind.Float; break;
                    case "timestamp": case "timestamptz": case "date": c.Kind = ColumnKind.DateTime; break;
                    case "numeric": case "money": c.Kind = ColumnKind.Decimal; break;
                    case "bytea": c.Kind = ColumnKind.Binary; break;
                    default: c.Kind = ColumnKind.Text; break;
                }
                c.WithTimeZone = name == "timestamptz";
                columns.Add(c);
            }
            return columns;
        }

        static object[] ReadRow(NpgsqlDataReader reader, List<ResultColumn> columns)
        {
            object[] row = new object[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                if (reader.IsDBNull(i))
                    continue;
                ResultColumn c = columns[i];
                switch (c.Kind)
                {
                    case ColumnKind.Int4: row[i] = Convert.ToInt32(reader.GetValue(i)); break;
                    case ColumnKind.Int8: row[i] = Convert.ToInt64(reader.GetValue(i)); break;
                    case ColumnKind.Bit: row[i] = reader.GetBoolean(i); break;
                    case ColumnKind.Real: row[i] = reader.GetFloat(i); break;
                    case ColumnKind.Float: row[i] = reader.GetDouble(i); break;
                    case ColumnKind.DateTime:
                        DateTime d = reader.GetDateTime(i);
                        row[i] = c.WithTimeZone ? d.ToLocalTime() : d;
                        break;
                    case ColumnKind.Decimal:
                        decimal m = reader.GetDecimal(i);
                        c.Scale = Math.Max(c.Scale, TokenWriter.DecimalScale(m));
                        row[i] = m;
                        break;
                    case ColumnKind.Binary: row[i] = reader.GetFieldValue<byte[]>(i); break;
                    default:
                        object v = reader.GetValue(i);
                        row[i] = v as string ?? Convert.ToString(v, CultureInfo.InvariantCulture);
                        break;
                }
            }
            return row;
        }

        // ---- transactions ----

        void HandleTransactionManager(byte[] payload)
        {
            PayloadReader r = new PayloadReader(payload);
            r.SkipAllHeaders();
            ushort request = r.U16();
            if (Trace)
                Log("transaction manager request " + request);
            TokenWriter w = new TokenWriter();
            bool ok;
            switch (request)
            {
                case 5: ok = BeginTransaction(w); break;     // TM_BEGIN_XACT
                case 7: ok = CommitTransaction(w); break;    // TM_COMMIT_XACT
                case 8: ok = RollbackTransaction(w); break;  // TM_ROLLBACK_XACT
                default:
                    throw new NotSupportedException("transaction manager request " + request +
                        " is not supported by the SQL Server stand-in");
            }
            w.Done(TokenWriter.TokenDone, ok ? TokenWriter.DoneFinal : TokenWriter.DoneError, 0, 0);
            Send(w);
        }

        // SQL batches: only SET statements and transaction statements are understood.
        void HandleSqlBatch(byte[] payload)
        {
            PayloadReader r = new PayloadReader(payload);
            r.SkipAllHeaders();
            string text = r.Chars(r.Left / 2);
            if (Trace)
                Log("SQL batch: " + text);
            TokenWriter w = new TokenWriter();
            bool ok = true;
            foreach (string part in text.Split(new char[] { ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string s = Regex.Replace(part.Trim().ToUpperInvariant(), @"\s+", " ");
                // SET statements are acknowledged but have no effect, whereas SQL Server applies
                // them to the session.
                if (s.Length == 0 || s.StartsWith("SET ", StringComparison.Ordinal))
                    continue;
                if (s.Contains("ROLLBACK"))
                    ok = RollbackTransaction(w);
                else if (s.StartsWith("BEGIN TRAN", StringComparison.Ordinal))
                    ok = BeginTransaction(w);
                else if (s.StartsWith("COMMIT", StringComparison.Ordinal))
                    ok = CommitTransaction(w);
                else
                {
                    w.Error(50000, 1, 16, "The SQL Server stand-in runs only stored procedures (CommandType.StoredProcedure)," +
                        " SET and transaction statements; it got: " + part.Trim(), "", 1);
                    ok = false;
                }
                if (!ok)
                    break;
            }
            w.Done(TokenWriter.TokenDone, ok ? TokenWriter.DoneFinal : TokenWriter.DoneError, 0, 0);
            Send(w);
        }

        bool BeginTransaction(TokenWriter w)
        {
            if (clientTx != null)
            {
                // A second BEGIN is refused here; SQL Server accepts nested BEGIN TRANSACTION and
                // raises @@TRANCOUNT.
                w.Error(50000, 1, 16, "The SQL Server stand-in does not support nested transactions.", "", 1);
                return false;
            }
            clientTx = pg.BeginTransaction();
            clientTxFailed = false;
            txId = nextTxId++;
            w.EnvChangeBinary(8, BitConverter.GetBytes(txId), new byte[0]);
            return true;
        }

        bool CommitTransaction(TokenWriter w)
        {
            if (clientTx == null)
            {
                w.Error(3902, 1, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.", "", 1);
                return false;
            }
            string error = null;
            try
            {
                if (clientTxFailed)
                {
                    clientTx.Rollback();
                    error = "The transaction was aborted by an earlier error and has been rolled back.";
                }
                else
                {
                    clientTx.Commit();
                }
            }
            catch (PostgresException e)
            {
                error = e.MessageText;
            }
            finally
            {
                clientTx.Dispose();
                clientTx = null;
                clientTxFailed = false;
            }
            if (error == null)
            {
                w.EnvChangeBinary(9, new byte[0], BitConverter.GetBytes(txId));
                return true;
            }
            w.EnvChangeBinary(10, new byte[0], BitConverter.GetBytes(txId));
            w.Error(50000, 1, 16, error, "", 1);
            return false;
        }

        bool RollbackTransaction(TokenWriter w)
        {
            if (clientTx != null)
            {
                try
                {
                    clientTx.Rollback();
                }
                finally
                {
                    clientTx.Dispose();
                    clientTx = null;
                    clientTxFailed = false;
                }
            }
            // With no open transaction this still reports success, while SQL Server answers a
            // ROLLBACK TRANSACTION without a matching BEGIN with error 3903.
            w.EnvChangeBinary(10, new byte[0], BitConverter.GetBytes(txId));
            return true;
        }
    }
}
