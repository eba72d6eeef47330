// Stand-in for SQL Server: writes the TDS tokens of a response (COLMETADATA, ROW, RETURNVALUE,
// DONE, ERROR, ENVCHANGE). Column types: bigint, int, smallint, bit, nvarchar(4000), decimal,
// datetime, varbinary(8000).
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public class Tokens
    {
        /// <summary>Types whose values carry a one-byte length; the others (text, bytes) two bytes.</summary>
        private static readonly Type[] FixedLengthTypes = { typeof(long), typeof(int), typeof(short), typeof(bool), typeof(decimal), typeof(DateTime) };
        /// <summary>Latin1_General, case-insensitive: the collation of the login and of every text column.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly MemoryStream _buffer = new MemoryStream();

        public byte[] ToArray() { return _buffer.ToArray(); }

        public void Append(Tokens other) { Bytes(other.ToArray()); }

        public void Bytes(params byte[] bytes) { _buffer.Write(bytes, 0, bytes.Length); }

        public void UShort(int value) { Bytes((byte)value, (byte)(value >> 8)); }

        public void BVarChar(string value)
        {
            Bytes((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>A token with a two-byte length before its body.</summary>
        public void Token(byte type, Tokens body)
        {
            Bytes(type);
            UShort((int)body._buffer.Length);
            Append(body);
        }

        public void EnvChange(byte type, Action<Tokens> newValue)
        {
            Tokens body = new Tokens();
            body.Bytes(type);
            newValue(body);
            body.Bytes(0);
            Token(0xE3, body);
        }

        public void Error(string message, int number = 50000)
        {
            Tokens body = new Tokens();
            body.Bytes(BitConverter.GetBytes(number));
            body.Bytes(1, 16);
            body.UShort(message.Length);
            body.Bytes(Encoding.Unicode.GetBytes(message));
            body.BVarChar("stand-in");
            body.BVarChar("");
            body.Bytes(BitConverter.GetBytes(1));
            Token(0xAA, body);
        }

        /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
        public void Done(byte token, int status, int command, long rowCount)
        {
            Bytes(token);
            UShort(status);
            UShort(command);
            Bytes(BitConverter.GetBytes(rowCount));
        }

        /// <summary>COLMETADATA, one ROW a row, DONEINPROC; columns null means all of them.</summary>
        public void ResultSet(ResultSet result, List<int> columns, int command)
        {
            if (columns == null) columns = Enumerable.Range(0, result.Names.Count).ToList();
            byte[] scales = new byte[result.Names.Count];
            Bytes(0x81);
            UShort(columns.Count);
            foreach (int i in columns)
            {
                scales[i] = result.Rows.Select(r => Scale(r[i])).DefaultIfEmpty((byte)0).Max();
                // Every column is flagged nullable, whatever PostgreSQL knows of it.
                Bytes(0, 0, 0, 0, 0x01, 0x00);
                TypeInfo(result.FieldTypes[i], scales[i]);
                BVarChar(result.Names[i]);
            }
            foreach (object[] row in result.Rows)
            {
                Bytes(0xD1);
                foreach (int i in columns)
                    Value(result.FieldTypes[i], row[i], scales[i]);
            }
            Done(0xFF, 0x11, command, result.Rows.Count);
        }

        public void ReturnValue(int ordinal, string name, Type type, object value)
        {
            byte scale = Scale(value);
            Bytes(0xAC);
            UShort(ordinal);
            BVarChar(name);
            Bytes(0x01, 0, 0, 0, 0, 0x01, 0x00);
            TypeInfo(type, scale);
            Value(type, value, scale);
        }

        /// <summary>
        /// Declared types follow the .NET field type, not the PostgreSQL column: text and bytes
        /// always claim a maximum of 8000 bytes and every decimal precision 38, where SQL Server
        /// reports each column's declared size.
        /// </summary>
        private void TypeInfo(Type type, byte scale)
        {
            if (type == typeof(long)) Bytes(0x26, 8);
            else if (type == typeof(int)) Bytes(0x26, 4);
            else if (type == typeof(short)) Bytes(0x26, 2);
            else if (type == typeof(bool)) Bytes(0x68, 1);
            else if (type == typeof(decimal)) Bytes(0x6A, 17, 38, scale);
            else if (type == typeof(DateTime)) Bytes(0x6F, 8);
            else if (type == typeof(byte[])) { Bytes(0xA5); UShort(8000); }
            else { Bytes(0xE7); UShort(8000); Bytes(Collation); }
        }

        /// <summary>The number of decimal places of a decimal; 0 for anything else.</summary>
        private static byte Scale(object value)
        {
            return (byte)(value is decimal ? (decimal.GetBits((decimal)value)[3] >> 16) & 0xFF : 0);
        }

        private void Value(Type type, object value, byte scale)
        {
            if (value == null)
            {
                if (Array.IndexOf(FixedLengthTypes, type) < 0) UShort(0xFFFF); else Bytes(0);
                return;
            }
            if (type == typeof(long)) { Bytes(8); Bytes(BitConverter.GetBytes((long)value)); }
            else if (type == typeof(int)) { Bytes(4); Bytes(BitConverter.GetBytes((int)value)); }
            else if (type == typeof(short)) { Bytes(2); Bytes(BitConverter.GetBytes((short)value)); }
            else if (type == typeof(bool)) Bytes(1, (byte)((bool)value ? 1 : 0));
            else if (type == typeof(decimal))
            {
                decimal number = (decimal)value;
                byte[] magnitude = new byte[16];
                new BigInteger(Math.Abs(number) * (decimal)BigInteger.Pow(10, scale)).ToByteArray().CopyTo(magnitude, 0);
                Bytes(17, (byte)(number < 0 ? 0 : 1));
                Bytes(magnitude);
            }
            else if (type == typeof(DateTime))
            {
                DateTime date = (DateTime)value;
                Bytes(8);
                Bytes(BitConverter.GetBytes((date.Date - new DateTime(1900, 1, 1)).Days));
                Bytes(BitConverter.GetBytes((uint)Math.Round(date.TimeOfDay.Ticks / (10000000 / 300.0))));
            }
            else
            {
                byte[] bytes = value as byte[] ?? Encoding.Unicode.GetBytes(value.ToString());
                UShort(bytes.Length);
                Bytes(bytes);
            }
        }
    }
}
