// Stand-in for SQL Server: reads an RPC request (procedure name and parameters) of the types the
// project sends: bigint, int, smallint, tinyint, bit, nvarchar, decimal, datetime, varbinary, nulls.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public class Parameter
    {
        public string Name;
        public bool IsOutput;
        public object Value;

        /// <summary>Returns the procedure name; a batch of several RPCs is not supported.</summary>
        public static string ReadRequest(byte[] data, out List<Parameter> parameters)
        {
            int pos = BitConverter.ToInt32(data, 0);
            int nameLength = BitConverter.ToUInt16(data, pos);
            if (nameLength == 0xFFFF) throw new NotSupportedException("Procedures are called by name only.");
            string procedure = Encoding.Unicode.GetString(data, pos + 2, nameLength * 2);
            // The two option-flag bytes after the name are skipped, so flags such as recompile or
            // no-metadata have no effect here, unlike SQL Server, which honours them.
            pos += 2 + nameLength * 2 + 2;
            parameters = new List<Parameter>();
            while (pos < data.Length)
            {
                if (data[pos] == 0x80 || data[pos] == 0xFF) throw new NotSupportedException("One RPC per request.");
                Parameter parameter = new Parameter();
                parameter.Name = Encoding.Unicode.GetString(data, pos + 1, data[pos] * 2).TrimStart('@');
                pos += 1 + data[pos] * 2;
                // Only the by-reference bit of the status byte is read; the default-value flag
                // that SQL Server also honours is ignored.
                parameter.IsOutput = (data[pos++] & 0x01) != 0;
                parameter.Value = ReadValue(data, ref pos);
                parameters.Add(parameter);
            }
            return procedure;
        }

        private static object ReadValue(byte[] data, ref int pos)
        {
            byte type = data[pos++];
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6F: // DATETIMN
                    {
                        int length = data[pos + 1];
                        pos += 2 + length;
                        if (length == 0) return null;
                        int at = pos - length;
                        if (type == 0x68) return data[at] != 0;
                        if (type == 0x6F)
                            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, at))
                                .AddTicks((long)Math.Round(BitConverter.ToUInt32(data, at + 4) * (10000000 / 300.0)));
                        if (length == 1) return (short)data[at];
                        if (length == 2) return BitConverter.ToInt16(data, at);
                        if (length == 4) return BitConverter.ToInt32(data, at);
                        return BitConverter.ToInt64(data, at);
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        byte scale = data[pos + 2];
                        int length = data[pos + 3];
                        pos += 4 + length;
                        if (length == 0) return null;
                        int at = pos - length;
                        byte[] magnitude = new byte[length];
                        Array.Copy(data, at + 1, magnitude, 0, length - 1);
                        decimal value = (decimal)new BigInteger(magnitude) / (decimal)BigInteger.Pow(10, scale);
                        return data[at] == 1 ? value : -value;
                    }
                case 0xE7: // NVARCHAR
                case 0xA5: // BIGVARBINARY
                    {
                        int maxLength = BitConverter.ToUInt16(data, pos);
                        pos += 2 + (type == 0xE7 ? 5 : 0);
                        byte[] bytes = maxLength == 0xFFFF ? ReadPlp(data, ref pos) : ReadShortLength(data, ref pos);
                        if (bytes == null) return null;
                        return type == 0xE7 ? (object)Encoding.Unicode.GetString(bytes) : bytes;
                    }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static byte[] ReadShortLength(byte[] data, ref int pos)
        {
            int length = BitConverter.ToUInt16(data, pos);
            pos += 2;
            if (length == 0xFFFF) return null;
            pos += length;
            return data.AsSpan(pos - length, length).ToArray();
        }

        /// <summary>PLP value: total length (all ones = null), then chunks until a zero-length one.</summary>
        private static byte[] ReadPlp(byte[] data, ref int pos)
        {
            ulong total = BitConverter.ToUInt64(data, pos);
            pos += 8;
            if (total == ulong.MaxValue) return null;
            MemoryStream value = new MemoryStream();
            int chunk;
            while ((chunk = BitConverter.ToInt32(data, pos)) != 0)
            {
                value.Write(data, pos + 4, chunk);
                pos += 4 + chunk;
            }
            pos += 4;
            return value.ToArray();
        }
    }
}
