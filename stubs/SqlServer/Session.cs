// Stand-in for SQL Server: one client connection. Answers PRELOGIN (no encryption), accepts any
// LOGIN7 and runs each RPC request as "SELECT * FROM "<procedure>"(...)" in one PostgreSQL
// transaction. Refcursor columns become result sets, columns named like an output parameter
// become its returned value, the other columns one result set; the number of rows the function
// returned is the rows affected. A PostgreSQL error becomes an ERROR token.
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    public class Session
    {
        private const byte SelectCommand = 0xC1, ExecuteCommand = 0xE0;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _pg;
        private NpgsqlConnection _db;

        public Session(TcpClient client, string pg)
        {
            _client = client;
            _stream = client.GetStream();
            _pg = pg;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    Tokens response = new Tokens();
                    if (type == 0x12) PreLogin(response);
                    else if (type == 0x10) Login(message, response);
                    else if (type == 0x03) Rpc(message, response);
                    else
                    {
                        // Only PRELOGIN, LOGIN7 and RPC messages are handled; any other, such as a
                        // SQL batch, gets this error, where SQL Server would run it.
                        response.Error("The SQL Server stand-in takes RPC requests only.");
                        response.Done(0xFD, 0x02, 0, 0);
                    }
                    Send(response.ToArray());
                }
            }
            catch (IOException) { }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                if (_db != null) _db.Dispose();
                _client.Dispose();
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(header)) return null;
                type = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(data)) return null;
                message.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0, n;
            while (read < buffer.Length)
            {
                if ((n = _stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>Sends a tabular result in packets of at most 4096 bytes.</summary>
        private void Send(byte[] payload)
        {
            // Packets hold at most 4096 bytes whatever size the client asked for, and the login
            // reply sends no packet-size ENVCHANGE, which SQL Server does send.
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(4088, payload.Length - offset);
                bool last = offset + size == payload.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId++;
                Array.Copy(payload, offset, packet, 8, size);
                _stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < payload.Length);
        }

        /// <summary>
        /// The reply is fixed and ignores what the client's PRELOGIN asks for, whereas SQL Server
        /// answers the client's encryption request.
        /// </summary>
        private static void PreLogin(Tokens response)
        {
            // VERSION, ENCRYPTION = not supported, INSTOPT = 0, MARS = off; offsets follow the 21-byte option list.
            response.Bytes(0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF);
            response.Bytes(12, 0, 0, 0, 0, 0, 0x02, 0x00, 0x00);
        }

        /// <summary>
        /// Any login name and password pass unchecked, unlike SQL Server; only the database name is
        /// read from the LOGIN7 record.
        /// </summary>
        private void Login(byte[] login, Tokens response)
        {
            string database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
            try
            {
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(_pg);
                if (database.Length > 0) builder.Database = database;
                _db = new NpgsqlConnection(builder.ConnectionString);
                _db.Open();
            }
            catch (Exception ex)
            {
                response.Error(ex.Message, 4060);
                response.Done(0xFD, 0x02, 0, 0);
                return;
            }
            response.EnvChange(1, w => w.BVarChar(database));
            // The client needs a collation for nvarchar parameters.
            response.EnvChange(7, w => { w.Bytes(5); w.Bytes(Tokens.Collation); });
            Tokens loginAck = new Tokens();
            loginAck.Bytes(1, 0x74, 0x00, 0x00, 0x04);
            loginAck.BVarChar("SQL Server stand-in");
            loginAck.Bytes(12, 0, 0, 0);
            response.Token(0xAD, loginAck);
            response.Done(0xFD, 0, 0, 0);
        }

        private void Rpc(byte[] request, Tokens response)
        {
            List<Parameter> parameters;
            string procedure;
            try
            {
                procedure = Parameter.ReadRequest(request, out parameters);
            }
            catch (Exception ex)
            {
                response.Error(ex.Message);
                response.Done(0xFE, 0x02, 0, 0);
                return;
            }
            List<string> arguments = new List<string>();
            NpgsqlCommand command = new NpgsqlCommand();
            foreach (Parameter parameter in parameters)
            {
                // A named parameter left null is not sent: the function's default stands.
                if (parameter.Value == null && parameter.Name.Length > 0) continue;
                command.Parameters.Add(new NpgsqlParameter { Value = parameter.Value ?? DBNull.Value });
                string position = "$" + command.Parameters.Count;
                arguments.Add(parameter.Name.Length > 0 ? Quote(parameter.Name) + " => " + position : position);
            }
            command.CommandText = "SELECT * FROM " + Quote(procedure) + "(" + string.Join(", ", arguments) + ")";
            command.Connection = _db;
            // Each RPC runs in its own PostgreSQL transaction, committed before the reply is sent;
            // transactions the client opens, which SQL Server would honour, are not tracked.
            NpgsqlTransaction transaction = _db.BeginTransaction();
            try
            {
                command.Transaction = transaction;
                ResultSet result = ResultSet.Read(command);
                Tokens body = new Tokens();
                List<int> others = new List<int>();
                for (int i = 0; i < result.Names.Count; i++)
                {
                    if (result.Types[i] == "refcursor")
                    {
                        foreach (object[] row in result.Rows)
                        {
                            NpgsqlCommand fetch = new NpgsqlCommand("FETCH ALL FROM " + Quote((string)row[i]), _db, transaction);
                            body.ResultSet(ResultSet.Read(fetch), null, SelectCommand);
                        }
                    }
                    else if (parameters.Find(p => p.IsOutput && p.Name.Equals(result.Names[i], StringComparison.OrdinalIgnoreCase)) == null)
                        others.Add(i);
                }
                if (others.Count > 0) body.ResultSet(result, others, SelectCommand);
                transaction.Commit();
                response.Append(body);
                response.Bytes(0x79, 0, 0, 0, 0);
                for (int p = 0; p < parameters.Count; p++)
                {
                    if (!parameters[p].IsOutput) continue;
                    int column = result.Names.FindIndex(n => n.Equals(parameters[p].Name, StringComparison.OrdinalIgnoreCase));
                    // With no row the parameter comes back as it was sent, as SQL Server leaves an unassigned output.
                    bool fromRow = column >= 0 && result.Rows.Count > 0;
                    object value = fromRow ? result.Rows[0][column] : parameters[p].Value;
                    Type type = fromRow ? result.FieldTypes[column] : (value ?? 0).GetType();
                    response.ReturnValue(p, "@" + parameters[p].Name, type, value);
                }
                response.Done(0xFE, 0x10, ExecuteCommand, result.Rows.Count);
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                response.Error(ex is PostgresException ? ((PostgresException)ex).MessageText : ex.Message);
                response.Done(0xFE, 0x02, ExecuteCommand, 0);
            }
        }

        private static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }
    }
}
