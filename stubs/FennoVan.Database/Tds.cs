// Stands in for the maker's database server (SQL Server): the part of its wire protocol (MS-TDS 7.4)
// that Microsoft.Data.SqlClient uses to run the app's stored procedures. Pre-login answers that
// encryption is not supported (so the connection string says Encrypt=false), any login is taken,
// and each RPC request names a procedure with its parameters; the answer is the procedure's result
// sets, its return status and DONE tokens. Nothing else of the protocol is spoken.
using System.Buffers.Binary;
using System.Text;

namespace FennoVanDatabase;

/// <summary>A column type of a result set: the SQL Server types the app reads back.</summary>
enum ColumnType { TinyInt, Int, Bit, Guid, Text, Binary }

sealed record Column(string Name, ColumnType Type);

sealed class ResultSet
{
    public Column[] Columns;
    public List<object[]> Rows = new();
    public ResultSet(params Column[] columns) { Columns = columns; }
}

/// <summary>What a procedure answers: its result sets and its return status.</summary>
sealed class Reply
{
    public List<ResultSet> Sets = new();
    public int Status;
}

/// <summary>One client connection: reads its messages and writes the answers.</summary>
sealed class TdsConnection
{
    const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Login7 = 0x10, PreLogin = 0x12;
    const int PacketSize = 4096;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
    // SQL_Latin1_General_CP1_CI_AS: LCID 1033 with its comparison flags, sort id 52.
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    readonly Stream stream;
    readonly Func<string, Dictionary<string, object>, Reply> run;

    public TdsConnection(Stream stream, Func<string, Dictionary<string, object>, Reply> run)
    {
        this.stream = stream;
        this.run = run;
    }

    public void Serve()
    {
        while (ReadMessage() is (byte type, byte[] data))
        {
            var answer = new MemoryStream();
            switch (type)
            {
                case PreLogin: WritePreLogin(answer); break;
                case Login7: WriteLoginAck(answer); break;
                case Rpc: RunRpc(data, answer); break;
                // SQL batches and attention (cancel) messages both get this error here. SQL Server
                // runs a batch, and answers an attention with a DONE token that acknowledges it.
                default: WriteError(answer, 0, "This server takes stored procedure calls (RPC) only."); break;
            }
            Send(answer.ToArray());
        }
    }

    (byte, byte[])? ReadMessage()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            if (!ReadFully(header))
                return null;
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadFully(body))
                return null;
            data.Write(body);
            // Status bit 0: end of message. Bit 3 (reset connection, on a pooled connection's
            // first request) needs nothing here: the server keeps no session state.
            if ((header[1] & 0x01) != 0)
                return (header[0], data.ToArray());
        }
    }

    bool ReadFully(byte[] buffer)
    {
        try { stream.ReadExactly(buffer); return true; }
        catch (EndOfStreamException) { return false; }
        catch (IOException) { return false; }
    }

    void Send(byte[] message)
    {
        byte id = 1;
        int offset = 0;
        do
        {
            int length = Math.Min(PacketSize - 8, message.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = TabularResult;
            packet[1] = (byte)(offset + length >= message.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = id++;
            message.AsSpan(offset, length).CopyTo(packet.AsSpan(8));
            stream.Write(packet);
            offset += length;
        } while (offset < message.Length);
        stream.Flush();
    }

    // Options VERSION, ENCRYPTION (not supported), INSTOPT, THREADID (empty) and MARS (off).
    static void WritePreLogin(MemoryStream answer)
    {
        byte[][] values = [[16, 0, 0x07, 0xD0, 0, 0], [0x02], [0x00], [], [0x00]];
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            answer.WriteByte((byte)i);
            answer.Write([(byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length]);
            offset += values[i].Length;
        }
        answer.WriteByte(0xFF);
        foreach (var value in values)
            answer.Write(value);
    }

    // The login itself is not checked: database, collation and packet size, then LOGINACK (TDS 7.4).
    static void WriteLoginAck(MemoryStream answer)
    {
        WriteEnvChange(answer, 1, BVarChar("FennoVan"), BVarChar("master"));
        WriteEnvChange(answer, 7, [(byte)Collation.Length, .. Collation], [0]);
        // The packet size the client asked for in its login is ignored: this always reports and
        // sends 4096-byte packets. SQL Server grants the requested size within its limits, and
        // SqlClient asks for 8000 unless told otherwise.
        WriteEnvChange(answer, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write([0x74, 0x00, 0x00, 0x04]);
        ack.Write(BVarChar("FennoVan Database"));
        ack.Write([16, 0, 0, 0]);
        answer.WriteByte(0xAD);
        WriteUInt16(answer, (ushort)ack.Length);
        ack.WriteTo(answer);
        WriteDone(answer, 0xFD, 0, 0);
    }

    static void WriteEnvChange(MemoryStream answer, byte type, byte[] newValue, byte[] oldValue)
    {
        answer.WriteByte(0xE3);
        WriteUInt16(answer, (ushort)(1 + newValue.Length + oldValue.Length));
        answer.WriteByte(type);
        answer.Write(newValue);
        answer.Write(oldValue);
    }

    void RunRpc(byte[] data, MemoryStream answer)
    {
        var reader = new RpcReader(data);
        string name;
        Dictionary<string, object> parameters;
        Reply reply;
        try
        {
            (name, parameters) = reader.Read();
            reply = run(name, parameters);
        }
        catch (Exception ex)
        {
            // Every failure becomes error 50000 at severity 16, carrying the exception's text, and
            // that includes a procedure name that is not known. SQL Server gives each error its
            // own number, such as 2812 for a stored procedure it cannot find.
            WriteError(answer, 50000, ex.Message);
            return;
        }
        foreach (var set in reply.Sets)
        {
            WriteColumns(answer, set.Columns);
            foreach (var row in set.Rows)
                WriteRow(answer, set.Columns, row);
            WriteDone(answer, 0xFF, DoneMore | DoneCount, set.Rows.Count);
        }
        answer.WriteByte(0x79);
        WriteInt32(answer, reply.Status);
        WriteDone(answer, 0xFE, 0, 0);
    }

    static void WriteColumns(MemoryStream answer, Column[] columns)
    {
        answer.WriteByte(0x81);
        WriteUInt16(answer, (ushort)columns.Length);
        foreach (var column in columns)
        {
            WriteInt32(answer, 0);        // user type
            WriteUInt16(answer, 0x0001);  // nullable
            switch (column.Type)
            {
                case ColumnType.TinyInt: answer.Write([0x26, 1]); break;
                case ColumnType.Int: answer.Write([0x26, 4]); break;
                case ColumnType.Bit: answer.Write([0x68, 1]); break;
                case ColumnType.Guid: answer.Write([0x24, 16]); break;
                case ColumnType.Text: answer.Write([0xE7, 0xFF, 0xFF, .. Collation]); break;   // nvarchar(max)
                case ColumnType.Binary: answer.Write([0xA5, 0xFF, 0xFF]); break;               // varbinary(max)
            }
            answer.Write(BVarChar(column.Name));
        }
    }

    static void WriteRow(MemoryStream answer, Column[] columns, object[] row)
    {
        answer.WriteByte(0xD1);
        for (int i = 0; i < columns.Length; i++)
        {
            object value = row[i];
            switch (columns[i].Type)
            {
                case ColumnType.TinyInt: answer.Write([1, Convert.ToByte(value)]); break;
                case ColumnType.Int: answer.WriteByte(4); WriteInt32(answer, Convert.ToInt32(value)); break;
                case ColumnType.Bit: answer.Write([1, (bool)value ? (byte)1 : (byte)0]); break;
                case ColumnType.Guid: answer.WriteByte(16); answer.Write(((Guid)value).ToByteArray()); break;
                case ColumnType.Text: WritePlp(answer, Encoding.Unicode.GetBytes((string)value)); break;
                case ColumnType.Binary: WritePlp(answer, (byte[])value); break;
            }
        }
    }

    // A large value: its total length, one chunk, and the zero-length terminator.
    static void WritePlp(MemoryStream answer, byte[] value)
    {
        var length = new byte[8];
        BinaryPrimitives.WriteUInt64LittleEndian(length, (ulong)value.Length);
        answer.Write(length);
        if (value.Length > 0)
        {
            WriteInt32(answer, value.Length);
            answer.Write(value);
        }
        WriteInt32(answer, 0);
    }

    static void WriteError(MemoryStream answer, int number, string message)
    {
        var error = new MemoryStream();
        WriteInt32(error, number);
        error.Write([1, 16]);   // state, severity
        WriteUInt16(error, (ushort)message.Length);
        error.Write(Encoding.Unicode.GetBytes(message));
        error.Write(BVarChar("FennoVan Database"));
        error.Write(BVarChar(""));
        WriteInt32(error, 0);   // line
        answer.WriteByte(0xAA);
        WriteUInt16(answer, (ushort)error.Length);
        error.WriteTo(answer);
        WriteDone(answer, 0xFE, DoneError, 0);
    }

    static void WriteDone(MemoryStream answer, byte token, ushort status, long rows)
    {
        answer.WriteByte(token);
        WriteUInt16(answer, status);
        WriteUInt16(answer, 0);
        var count = new byte[8];
        BinaryPrimitives.WriteInt64LittleEndian(count, rows);
        answer.Write(count);
    }

    static byte[] BVarChar(string text) => [(byte)text.Length, .. Encoding.Unicode.GetBytes(text)];

    static void WriteUInt16(MemoryStream answer, ushort value) => answer.Write([(byte)value, (byte)(value >> 8)]);

    static void WriteInt32(MemoryStream answer, int value)
    {
        var bytes = new byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
        answer.Write(bytes);
    }
}

/// <summary>Reads an RPC request: the procedure's name and its parameters by name (without the @),
/// as long, bool, Guid, string or byte[]; a null value is left out.</summary>
sealed class RpcReader
{
    readonly byte[] data;
    int pos;

    public RpcReader(byte[] data) { this.data = data; }

    public (string, Dictionary<string, object>) Read()
    {
        pos = (int)UInt32();   // ALL_HEADERS: its total length first
        int nameLength = UInt16();
        // A call by procedure id is refused here. SqlClient uses such ids for sp_executesql and
        // the other special procedures, and SQL Server runs them.
        if (nameLength == 0xFFFF)
            throw new InvalidOperationException("Procedures are called by name here.");
        string name = Text(nameLength * 2);
        pos += 2;   // option flags
        var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        while (pos < data.Length)
        {
            string parameter = Text(data[pos++] * 2).TrimStart('@');
            pos++;   // status flags
            object value = Value(data[pos++]);
            // A parameter passed as NULL is therefore missing when the procedure looks for it, and
            // the procedure throws as if it had not been supplied. SQL Server would run the
            // procedure with that parameter set to NULL.
            if (value != null)
                parameters[parameter] = value;
        }
        return (name, parameters);
    }

    object Value(byte type)
    {
        switch (type)
        {
            case 0x26:   // INTN
            {
                pos++;
                int length = data[pos++];
                var bytes = data.AsSpan(pos, length);
                pos += length;
                return length switch
                {
                    0 => null,
                    1 => (long)bytes[0],
                    2 => (long)BinaryPrimitives.ReadInt16LittleEndian(bytes),
                    4 => (long)BinaryPrimitives.ReadInt32LittleEndian(bytes),
                    _ => BinaryPrimitives.ReadInt64LittleEndian(bytes),
                };
            }
            case 0x68:   // BITN
                pos++;
                if (data[pos++] == 0)
                    return null;
                return data[pos++] != 0;
            case 0x24:   // GUID
                pos++;
                if (data[pos++] == 0)
                    return null;
                pos += 16;
                return new Guid(data.AsSpan(pos - 16, 16));
            case 0xE7:   // NVARCHAR
            {
                int maxLength = UInt16();
                pos += 5;   // collation
                byte[] bytes = Bytes(maxLength);
                return bytes == null ? null : Encoding.Unicode.GetString(bytes);
            }
            case 0xA5:   // BIGVARBINARY
                return Bytes(UInt16());
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not taken here.");
        }
    }

    // A (max) value comes as PLP chunks, any other as a length and its bytes.
    byte[] Bytes(int maxLength)
    {
        if (maxLength != 0xFFFF)
        {
            int length = UInt16();
            if (length == 0xFFFF)
                return null;
            pos += length;
            return data.AsSpan(pos - length, length).ToArray();
        }
        ulong total = BinaryPrimitives.ReadUInt64LittleEndian(data.AsSpan(pos));
        pos += 8;
        if (total == ulong.MaxValue)
            return null;
        var value = new MemoryStream();
        for (int chunk; (chunk = (int)UInt32()) > 0; pos += chunk)
            value.Write(data, pos, chunk);
        return value.ToArray();
    }

    int UInt16() { pos += 2; return BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(pos - 2)); }

    uint UInt32() { pos += 4; return BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(pos - 4)); }

    string Text(int length) { pos += length; return Encoding.Unicode.GetString(data, pos - length, length); }
}
