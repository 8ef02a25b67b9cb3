// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Database (Enterprise Library Data Access
// Application Block), which no registry here serves; it hands on to MySqlConnector (MariaDB).
// A stored procedure with values runs as "CALL name(@p0, @p1, ...)", the values bound in order;
// where a call passes fewer values (none included) than the procedure has parameters, NULL is bound for
// the rest (the procedure treats NULL as not given). A command that the caller built itself (a
// SqlCommand "exec stp_X @a, '', ...") runs as "CALL stp_X(@a, '', ...)", its parameters copied.
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string connectionString;

        // Parameter counts of the procedures, read once per connection string and procedure.
        private static readonly ConcurrentDictionary<string, int> parameterCounts = new ConcurrentDictionary<string, int>();

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbConnection CreateConnection()
        {
            return new MySqlConnection(connectionString);
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName, params object[] parameterValues)
        {
            MySqlCommand command = new MySqlCommand();
            int count = System.Math.Max(parameterValues.Length,
                parameterCounts.GetOrAdd(connectionString + "|" + storedProcedureName, key => CountParameters(storedProcedureName)));
            string[] names = new string[count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "@p" + i;
                command.Parameters.AddWithValue(names[i], i < parameterValues.Length ? parameterValues[i] : System.DBNull.Value);
            }
            command.CommandText = "CALL " + storedProcedureName + "(" + string.Join(", ", names) + ")";
            return command;
        }

        private int CountParameters(string storedProcedureName)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = new MySqlCommand("SELECT COUNT(*) FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE()"
                + " AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE'", connection))
            {
                command.Parameters.AddWithValue("@name", storedProcedureName);
                connection.Open();
                return System.Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteDataSet(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            return ExecuteDataSet(command, null);
        }

        public DataSet ExecuteDataSet(DbCommand command, DbTransaction transaction)
        {
            DataSet dataSet = new DataSet();
            MySqlCommand mySqlCommand = command as MySqlCommand ?? FromTSql(command);
            Run(mySqlCommand, transaction, () => new MySqlDataAdapter(mySqlCommand).Fill(dataSet));
            return dataSet;
        }

        private static MySqlCommand FromTSql(DbCommand command)
        {
            Match m = Regex.Match(command.CommandText, @"^\s*exec\s+(\w+)\s*(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            MySqlCommand mySqlCommand = new MySqlCommand(m.Success ? "CALL " + m.Groups[1].Value + "(" + m.Groups[2].Value + ")" : command.CommandText);
            foreach (DbParameter parameter in command.Parameters)
            {
                mySqlCommand.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
            }
            return mySqlCommand;
        }

        public int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteNonQuery(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            return ExecuteNonQuery(command, null);
        }

        public int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            return (int)Run(command, transaction, () => command.ExecuteNonQuery());
        }

        public object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteScalar(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public object ExecuteScalar(DbCommand command)
        {
            return Run(command, null, () => command.ExecuteScalar());
        }

        // Runs on the transaction's connection when one is given, else on a new connection
        // that is closed afterwards.
        private object Run(DbCommand command, DbTransaction transaction, System.Func<object> execute)
        {
            if (transaction != null)
            {
                command.Connection = transaction.Connection;
                command.Transaction = transaction;
                return execute();
            }
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return execute();
            }
        }
    }
}
