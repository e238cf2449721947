using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Npgsql;

namespace CALVARA.DataHelper.SQLHelper
{
    /// <summary>
    /// Chạy câu lệnh SQL thuần (ADO.NET trên Npgsql) với chuỗi kết nối "CALVARAConnectionString".
    /// Tham số SqlParameter được chuyển sang NpgsqlParameter theo tên và giá trị.
    /// Tham số bool đầu tiên giữ theo chữ ký cũ, các nơi gọi luôn truyền false.
    /// </summary>
    public class SQLSupport
    {
        private readonly string _connectionString;

        public SQLSupport()
        {
            _connectionString = ConfigurationManager.ConnectionStrings["CALVARAConnectionString"].ConnectionString;
        }

        public DataSet ExecuteDataset(bool transaction, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteDataset(CommandType.Text, commandText, parameters);
        }

        public DataSet ExecuteDataset(bool transaction, CommandType commandType, string commandText)
        {
            return ExecuteDataset(commandType, commandText);
        }

        public int ExecuteNonQuery(bool transaction, string commandText, params SqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(_connectionString))
            using (var command = CreateCommand(connection, CommandType.Text, commandText, parameters))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(bool transaction, string commandText, params SqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(_connectionString))
            using (var command = CreateCommand(connection, CommandType.Text, commandText, parameters))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private DataSet ExecuteDataset(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(_connectionString))
            using (var command = CreateCommand(connection, commandType, commandText, parameters))
            using (var adapter = new NpgsqlDataAdapter(command))
            {
                var ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, CommandType commandType, string commandText, SqlParameter[] parameters)
        {
            // Stored procedure của PostgreSQL là hàm trả về bảng: gọi bằng SELECT
            if (commandType == CommandType.StoredProcedure) commandText = "select * from " + commandText + "()";
            var command = new NpgsqlCommand(commandText, connection);
            command.Parameters.AddRange(parameters.Select(p => new NpgsqlParameter(p.ParameterName, p.Value)).ToArray());
            return command;
        }
    }
}
