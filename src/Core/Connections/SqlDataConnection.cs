using Microsoft.Win32.SafeHandles;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace ElroVan.Core.Connections
{
    /// <summary>
    /// Wraps one SqlConnection and disposes it with this object. Commands from CreateCommand share
    /// that connection.
    /// </summary>
    internal class SqlDataConnection : IDisposable, IAsyncDisposable
    {
        private bool _disposed = false;
        SqlConnection Connection;
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);


        public SqlDataConnection(string connectionString)
        {
            // The application name and pool limit are appended after the caller's settings. Where
            // a key repeats, the last occurrence is the one used.
            Connection = new SqlConnection(connectionString + ";Application Name=ElroVan;Max Pool Size=500");
        }

        public void OpenConnection()
        {
            try
            {
                Connection.Open();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Genera un DataTable a partir de una consulta SQL.
        /// </summary>
        /// <param name="query">Consulta SQL a ejecutar</param>
        /// <returns>DataTable con los resultados de la consulta</returns>
        public DataTable GenerateDataTable(string query)
        {
            DataTable dataTable = new DataTable();
            // When the connection is not open, an empty table is returned instead of an exception.
            if (Connection != null && Connection.State == ConnectionState.Open)
            {
                // Crear un adaptador de datos para llenar el DataTable
                using SqlDataAdapter adapter = new(query, Connection);
                adapter.Fill(dataTable);
            }
            return dataTable;
        }
        /// <summary>
        /// Devuelve la conexión.
        /// </summary>
        /// <returns>Un objeto de conexión.</returns>
        public SqlConnection GetConnection()
        {
            return Connection;
        }
        /// <summary>
        /// Devuelve el estado de la conexión.
        /// </summary>
        /// <returns>Estado de la conexión.</returns>
        public ConnectionState GetState()
        {
            return Connection.State;
        }
        public async Task OpenAsync()
        {
            try
            {
                await Connection.OpenAsync();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public SqlCommand CreateCommand()
        {
            return Connection.CreateCommand();
        }
        /// <summary>
        /// Cierra la conexión.
        /// </summary>
        private void CloseConnection()
        {
            if (Connection != null)
            {
                // The connection is closed before Dispose so that it returns to the pool. Dispose
                // alone would also do this.
                if (Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
                Connection?.Dispose();
            }
        }
        /// <summary>
        /// Libera los recursos utilizados por la conexión.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _safeHandle?.Dispose();
                CloseConnection();
            }

            _disposed = true;
        }

        /// <summary>
        /// Async counterpart of Dispose(true) with the same order. It shares the _disposed flag, so
        /// mixing Dispose and DisposeAsync releases only once.
        /// </summary>
        public async ValueTask DisposeAsync()
        {

            if (_disposed)
                return;

            // Liberar recursos alojados en Connection
            if (Connection != null)
            {
                if (Connection.State != ConnectionState.Closed)
                {
                    await Connection.CloseAsync();
                }
                await Connection.DisposeAsync();
            }

            // Liberar los recursos no administrados
            _safeHandle?.Dispose();

            _disposed = true;
        }
    }
}
