// Stand-in for SQL Server (not the real product): one client connection speaking TDS 7.4 -
// prelogin without encryption, login, SQL batches, sp_executesql requests with their parameters,
// transaction manager requests, result sets, row counts and errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    internal class TdsSession
    {
        private const byte PacketSqlBatch = 1, PacketReply = 4, PacketRpc = 3, PacketAttention = 6, PacketTransaction = 14, PacketLogin = 16, PacketPrelogin = 18;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly Stream _stream;
        private readonly string _postgres;
        private readonly bool _verbose;
        private NpgsqlConnection _connection;
        private NpgsqlTransaction _transaction;
        private long _transactionId;
        private int _packetSize = 4096;

        public TdsSession(Stream stream, string postgres, bool verbose)
        {
            _stream = stream;
            _postgres = postgres;
            _verbose = verbose;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte[] message = ReadMessage(out type);
                    if (message == null)
                    {
                        return;
                    }
                    switch (type)
                    {
                        case PacketPrelogin: Prelogin(); break;
                        case PacketLogin: Login(message); break;
                        case PacketSqlBatch: Batch(message); break;
                        case PacketRpc: Rpc(message); break;
                        case PacketTransaction: Transaction(message); break;
                        case PacketAttention: Attention(); break;
                        default: throw new InvalidDataException("Unsupported TDS packet type " + type);
                    }
                }
            }
            finally
            {
                if (_connection != null) _connection.Dispose();
            }
        }

        // ---- packets

        private byte[] ReadMessage(out byte type)
        {
            type = 0;
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] payload = new byte[length - 8];
                if (!ReadExactly(payload, payload.Length)) return null;
                message.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] data)
        {
            int max = _packetSize - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(max, data.Length - offset);
                bool last = offset + chunk >= data.Length;
                byte[] packet = new byte[chunk + 8];
                packet[0] = PacketReply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((chunk + 8) >> 8);
                packet[3] = (byte)(chunk + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, chunk);
                _stream.Write(packet, 0, packet.Length);
                offset += chunk;
            }
            while (offset < data.Length);
            _stream.Flush();
        }

        private void Send(params Tokens[] tokens)
        {
            MemoryStream all = new MemoryStream();
            foreach (Tokens t in tokens) t.WriteTo(all);
            Send(all.ToArray());
        }

        private void Attention()
        {
            Tokens t = new Tokens();
            t.Done(0x0020, 0, 0);
            Send(t);
        }

        // ---- prelogin and login

        private void Prelogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then the terminator.
            byte[][] values = { new byte[] { 10, 0, 0x06, 0x40, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream data = new MemoryStream();
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                data.WriteByte((byte)i);
                data.WriteByte((byte)(offset >> 8)); data.WriteByte((byte)offset);
                data.WriteByte((byte)(values[i].Length >> 8)); data.WriteByte((byte)values[i].Length);
                offset += values[i].Length;
            }
            data.WriteByte(0xFF);
            foreach (byte[] value in values) data.Write(value, 0, value.Length);
            Send(data.ToArray());
        }

        private void Login(byte[] message)
        {
            int requested = BitConverter.ToInt32(message, 8);
            _packetSize = Math.Max(512, Math.Min(32767, requested));
            _connection = new NpgsqlConnection(_postgres);
            _connection.Open();

            Tokens t = new Tokens();
            t.EnvChange(1, Tokens.BVarChar("UK"), Tokens.BVarChar("master"));
            t.EnvChange(7, Tokens.BVarByte(Collation), Tokens.BVarByte(new byte[0]));
            t.EnvChange(4, Tokens.BVarChar(_packetSize.ToString()), Tokens.BVarChar("4096"));
            MemoryStream ack = new MemoryStream();
            ack.WriteByte(1);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }, 0, 4);
            byte[] name = Tokens.BVarChar("Microsoft SQL Server");
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 10, 0, 0x06, 0x40 }, 0, 4);
            t.Token(0xAD, ack.ToArray());
            t.Done(0x0000, 0, 0);
            Send(t);
        }

        // ---- requests

        private static int SkipAllHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private void Batch(byte[] message)
        {
            int offset = SkipAllHeaders(message);
            string sql = Encoding.Unicode.GetString(message, offset, message.Length - offset);
            Tokens t = new Tokens();
            Execute(t, sql, new List<NpgsqlParameter>(), false);
            Send(t);
        }

        private void Rpc(byte[] message)
        {
            TdsReader r = new TdsReader(message, SkipAllHeaders(message));
            int nameLength = r.UShort();
            string procedure = nameLength == 0xFFFF ? "#" + r.UShort() : r.Unicode(nameLength);
            r.UShort();
            List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();
            while (!r.End)
            {
                string name = r.Unicode(r.Byte());
                r.Byte();
                parameters.Add(r.Parameter(name.TrimStart('@')));
            }

            Tokens t = new Tokens();
            if (procedure != "#10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                t.Error(2812, "Could not find stored procedure '" + procedure + "'.");
                t.Done(0x0002, 0xE0, 0, 0xFE);
                Send(t);
                return;
            }
            Execute(t, (string)parameters[0].Value, parameters.Skip(2).ToList(), true);
            Send(t);
        }

        private void Transaction(byte[] message)
        {
            TdsReader r = new TdsReader(message, SkipAllHeaders(message));
            int request = r.UShort();
            Tokens t = new Tokens();
            byte[] descriptor = BitConverter.GetBytes(_transactionId);
            switch (request)
            {
                case 5:
                    _transaction = _connection.BeginTransaction();
                    descriptor = BitConverter.GetBytes(++_transactionId);
                    t.EnvChange(8, Tokens.BVarByte(descriptor), Tokens.BVarByte(new byte[0]));
                    break;
                case 7:
                    if (_transaction != null) _transaction.Commit();
                    _transaction = null;
                    t.EnvChange(9, Tokens.BVarByte(new byte[0]), Tokens.BVarByte(descriptor));
                    break;
                case 8:
                    if (_transaction != null) _transaction.Rollback();
                    _transaction = null;
                    t.EnvChange(10, Tokens.BVarByte(new byte[0]), Tokens.BVarByte(descriptor));
                    break;
                default:
                    t.Error(3910, "Unsupported transaction request " + request + ".");
                    t.Done(0x0002, 0, 0);
                    Send(t);
                    return;
            }
            t.Done(0x0000, 0, 0);
            Send(t);
        }

        // ---- execution

        private void Execute(Tokens t, string sql, List<NpgsqlParameter> parameters, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                foreach (string statement in TSql.Rewrite(sql))
                {
                    if (_verbose) Console.Error.WriteLine("SQL> " + statement);
                    using (NpgsqlCommand command = new NpgsqlCommand(statement, _connection, _transaction))
                    {
                        foreach (NpgsqlParameter p in parameters.Where(p => System.Text.RegularExpressions.Regex.IsMatch(statement, "@" + p.ParameterName + "\\b")))
                        {
                            command.Parameters.Add(p.Clone());
                        }
                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.FieldCount > 0)
                            {
                                long rows = t.ResultSet(reader);
                                t.Done(0x0011, 0xC1, rows, done);
                            }
                            else
                            {
                                string verb = statement.TrimStart().Split(' ', '\r', '\n')[0].ToUpperInvariant();
                                int token = verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : verb == "UPDATE" ? 0xC5 : 0xC1;
                                t.Done(0x0011, token, Math.Max(0, reader.RecordsAffected), done);
                            }
                        }
                    }
                }
                if (rpc)
                {
                    t.Token(0x79, BitConverter.GetBytes(0));
                    t.Done(0x0000, 0xE0, 0, 0xFE);
                }
                else
                {
                    t.Done(0x0000, 0, 0);
                }
            }
            catch (Exception ex) when (ex is PostgresException || ex is NpgsqlException || ex is NotSupportedException || ex is InvalidOperationException)
            {
                if (_verbose) Console.Error.WriteLine("ERROR> " + ex.Message);
                t.Error(50000, ex.Message);
                t.Done(0x0002, 0, 0, rpc ? (byte)0xFE : (byte)0xFD);
            }
        }

    }

    /// <summary>Reads the values of an RPC request.</summary>
    internal class TdsReader
    {
        private readonly byte[] _data;
        private int _offset;

        public TdsReader(byte[] data, int offset)
        {
            _data = data;
            _offset = offset;
        }

        public bool End { get { return _offset >= _data.Length; } }

        public byte Byte() { return _data[_offset++]; }

        public int UShort() { int v = BitConverter.ToUInt16(_data, _offset); _offset += 2; return v; }

        public int Int() { int v = BitConverter.ToInt32(_data, _offset); _offset += 4; return v; }

        public byte[] Bytes(int count)
        {
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(_data, _offset, bytes, 0, count);
            _offset += count;
            return bytes;
        }

        public string Unicode(int chars) { return Encoding.Unicode.GetString(Bytes(chars * 2)); }

        /// <summary>A parameter's TYPE_INFO and value, with the PostgreSQL type that a null takes.</summary>
        public NpgsqlParameter Parameter(string name)
        {
            byte type = _data[_offset];
            object value = TypedValue();
            NpgsqlDbType dbType = type == 0x26 ? (value is long ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer)
                : type == 0x6F ? NpgsqlDbType.Timestamp : NpgsqlDbType.Text;
            return new NpgsqlParameter(name, dbType) { Value = value ?? DBNull.Value };
        }

        private object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                {
                    Byte();
                    int length = Byte();
                    byte[] b = Bytes(length);
                    switch (length)
                    {
                        case 0: return null;
                        case 1: return (int)b[0];
                        case 2: return (int)BitConverter.ToInt16(b, 0);
                        case 4: return BitConverter.ToInt32(b, 0);
                        default: return BitConverter.ToInt64(b, 0);
                    }
                }
                case 0x6F: // DATETIMN
                {
                    Byte();
                    int length = Byte();
                    if (length == 0) return null;
                    byte[] b = Bytes(length);
                    return Tokens.FromDateTime(BitConverter.ToInt32(b, 0), BitConverter.ToUInt32(b, 4));
                }
                case 0xE7: // NVARCHAR
                {
                    int max = UShort();
                    Bytes(5);
                    if (max == 0xFFFF)
                    {
                        return Plp();
                    }
                    int length = UShort();
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(Bytes(length));
                }
                case 0x63: // NTEXT
                {
                    Int();
                    Bytes(5);
                    int length = Int();
                    return length == -1 ? null : Encoding.Unicode.GetString(Bytes(length));
                }
                default:
                    throw new NotSupportedException("Unsupported parameter type 0x" + type.ToString("X2"));
            }
        }

        private string Plp()
        {
            ulong total = BitConverter.ToUInt64(Bytes(8), 0);
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0) break;
                data.Write(Bytes(chunk), 0, chunk);
            }
            return Encoding.Unicode.GetString(data.ToArray());
        }
    }

    /// <summary>Writes the tokens of a reply.</summary>
    internal class Tokens
    {
        private readonly MemoryStream _data = new MemoryStream();

        public void WriteTo(Stream stream)
        {
            _data.WriteTo(stream);
        }

        private void Write(byte[] bytes) { _data.Write(bytes, 0, bytes.Length); }
        private void WriteByte(int b) { _data.WriteByte((byte)b); }
        private void WriteUShort(int v) { Write(BitConverter.GetBytes((ushort)v)); }

        public static byte[] BVarChar(string text)
        {
            byte[] chars = Encoding.Unicode.GetBytes(text);
            return new[] { (byte)text.Length }.Concat(chars).ToArray();
        }

        public static byte[] BVarByte(byte[] bytes)
        {
            return new[] { (byte)bytes.Length }.Concat(bytes).ToArray();
        }

        public void Token(byte token, byte[] body)
        {
            WriteByte(token);
            if (token == 0x79)
            {
                Write(body);
                return;
            }
            WriteUShort(body.Length);
            Write(body);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());
        }

        public void Done(int status, int command, long rows, byte token = 0xFD)
        {
            WriteByte(token);
            WriteUShort(status);
            WriteUShort(command);
            Write(BitConverter.GetBytes(rows));
        }

        public void Error(int number, string message)
        {
            MemoryStream body = new MemoryStream();
            body.Write(BitConverter.GetBytes(number), 0, 4);
            body.WriteByte(1);
            body.WriteByte(16);
            byte[] text = Encoding.Unicode.GetBytes(message);
            body.Write(BitConverter.GetBytes((ushort)message.Length), 0, 2);
            body.Write(text, 0, text.Length);
            byte[] server = BVarChar("standin");
            body.Write(server, 0, server.Length);
            body.WriteByte(0);
            body.Write(BitConverter.GetBytes(1), 0, 4);
            Token(0xAA, body.ToArray());
        }

        public static DateTime FromDateTime(int days, uint ticks)
        {
            return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * 10000000.0 / 300));
        }

        private enum Kind { Int, DateTime, Text }

        /// <summary>Writes the reader's rows as COLMETADATA and ROW tokens; returns the row count.</summary>
        public long ResultSet(NpgsqlDataReader reader)
        {
            Kind[] kinds = new Kind[reader.FieldCount];
            WriteByte(0x81);
            WriteUShort(reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type type = reader.GetFieldType(i);
                kinds[i] = type == typeof(int) || type == typeof(short) ? Kind.Int
                    : type == typeof(DateTime) ? Kind.DateTime
                    : Kind.Text;
                Write(new byte[4]);
                WriteUShort(0x0001 | 0x0008);
                switch (kinds[i])
                {
                    case Kind.Int: WriteByte(0x26); WriteByte(4); break;
                    case Kind.DateTime: WriteByte(0x6F); WriteByte(8); break;
                    default: WriteByte(0xE7); WriteUShort(0xFFFF); Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                Write(BVarChar(reader.GetName(i)));
            }
            long rows = 0;
            while (reader.Read())
            {
                rows++;
                WriteByte(0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    bool isNull = reader.IsDBNull(i);
                    switch (kinds[i])
                    {
                        case Kind.Int:
                            if (isNull) WriteByte(0); else { WriteByte(4); Write(BitConverter.GetBytes(Convert.ToInt32(reader.GetValue(i)))); }
                            break;
                        case Kind.DateTime:
                            if (isNull) { WriteByte(0); break; }
                            DateTime value = reader.GetDateTime(i);
                            TimeSpan sinceEpoch = value - new DateTime(1900, 1, 1);
                            int days = (int)Math.Floor(sinceEpoch.TotalDays);
                            long ticks = (long)Math.Round((sinceEpoch - TimeSpan.FromDays(days)).Ticks * 300.0 / 10000000);
                            if (ticks >= 300L * 86400) { days++; ticks -= 300L * 86400; }
                            WriteByte(8); Write(BitConverter.GetBytes(days)); Write(BitConverter.GetBytes((uint)ticks));
                            break;
                        default:
                            if (isNull) { Write(BitConverter.GetBytes(ulong.MaxValue)); break; }
                            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture));
                            Write(BitConverter.GetBytes((ulong)text.Length));
                            if (text.Length > 0) { Write(BitConverter.GetBytes(text.Length)); Write(text); }
                            Write(BitConverter.GetBytes(0));
                            break;
                    }
                }
            }
            return rows;
        }
    }
}
