// Stand-in for SQL Server: the rows of one PostgreSQL query, read whole so that cursors can be
// fetched afterwards on the same connection.
using Npgsql;

namespace SqlServerStandIn
{
    public class ResultSet
    {
        public List<string> Names = new List<string>();
        public List<string> Types = new List<string>();
        public List<Type> FieldTypes = new List<Type>();
        public List<object[]> Rows = new List<object[]>();

        public static ResultSet Read(NpgsqlCommand command)
        {
            ResultSet result = new ResultSet();
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    result.Names.Add(reader.GetName(i));
                    // Type names are PostgreSQL's, such as refcursor, not SQL Server's.
                    result.Types.Add(reader.GetDataTypeName(i));
                    result.FieldTypes.Add(reader.GetFieldType(i));
                }
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    for (int i = 0; i < row.Length; i++)
                        if (row[i] == DBNull.Value) row[i] = null;
                    result.Rows.Add(row);
                }
            }
            return result;
        }
    }
}
