// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Database (Enterprise Library Data Access
// Application Block), which no registry here serves; it hands on to MySqlConnector (MariaDB).
// A stored procedure with values runs as "CALL name(@p0, @p1, ...)", the values bound in order.
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string connectionString;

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
            string[] names = new string[parameterValues.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "@p" + i;
                command.Parameters.AddWithValue(names[i], parameterValues[i]);
            }
            command.CommandText = "CALL " + storedProcedureName + "(" + string.Join(", ", names) + ")";
            return command;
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
            Run(command, transaction, () => new MySqlDataAdapter((MySqlCommand)command).Fill(dataSet));
            return dataSet;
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
