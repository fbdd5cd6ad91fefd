/*
 * Wraps one SQL Server connection and turns SQL text plus positional arguments into commands whose
 * parameters are named @0, @1 and so on. IntializeDatabaseConnection stores the connection string
 * and opens the connection, and each later command gets its connection from GetConnection, which
 * reopens it when it is not open. Every execute helper builds its command through GetSqlCommand,
 * which turns nulls and NaN, infinite or huge floating values into DBNull before binding. The
 * helpers run commands as non-queries, scalars, readers or identity-returning inserts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

namespace Fenmelin.Database
{
    public abstract class BaseDb
    {
        private string _connectionString;

        /// <summary>
        /// Keeps the string even when opening fails, so later GetConnection calls retry with it. On
        /// failure it shows the exception text in a message box and returns false instead of
        /// throwing.
        /// </summary>
        public bool IntializeDatabaseConnection(String connectionString)
        {
            _connectionString = connectionString;
            try
            {
                Connect();
            }
            catch (Exception exc)
            {
                new FenmelinException(exc);
                MessageBox.Show("Error connection to database: " + exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens a new connection when the current one is in any state but Open. Any exception is
        /// swallowed and reported as false.
        /// </summary>
        private bool TestConnection()
        {
            try
            {
                if (Connection.State != ConnectionState.Open)
                {
                    Connect();
                    return (Connection.State == ConnectionState.Open);
                }
                return true;
            }
            catch (Exception exc)
            {
                new FenmelinException(exc);
            }
            return false;
        }

        /// <summary>
        /// Closes the old connection and replaces it with a new object rather than reopening it.
        /// Open throws on failure.
        /// </summary>
        public void Connect()
        {
            Disconnect();
            Connection = new SqlConnection();
            Connection.ConnectionString = _connectionString;
            Connection.Open();
         }

        public void Disconnect()
        {
            try
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            catch (Exception exc)
            {
                new FenmelinException(exc);
            }
        }

        /// <summary>
        /// The test's result is not checked, so the returned connection can still be closed when
        /// reopening failed.
        /// </summary>
        public SqlConnection GetConnection()
        {
            TestConnection();
            return Connection;
        }

        public SqlCommand GetSqlCommand(String sql, params Object[] parameters)
        {
            var connection = GetConnection();
            SqlCommand comm = new SqlCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = SanitizeFloatingPoints(parameters[i]);
                if (parameters[i] == null)
                {
                    parameters[i] = DBNull.Value;
                }
                comm.Parameters.AddWithValue("@" + i, parameters[i]);
            }
            return comm;
        }

        /// <summary>
        /// The scalar result is the identity created in this scope. A DBNull result, as for a table
        /// without identity, gives -1.
        /// </summary>
        public int InsertRecord(String sql, params object[] parameters)
        {
            sql += " SELECT SCOPE_IDENTITY()";
            SqlCommand comm = GetSqlCommand(sql, parameters);
            SqlParameter retVal = new SqlParameter();
            retVal.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(retVal);
            var newid = comm.ExecuteScalar();
            if (newid is DBNull)
            {
                return -1;
            }
            return (Convert.ToInt32(newid));
        }

        public SqlDataReader GetDataReader(StringBuilder sql, params object[] parameters)
        {
            return GetDataReader(sql.ToString(), parameters);
        }

        public SqlDataReader GetDataReader(String sql, params object[] parameters)
        {
            return GetSqlCommand(sql, parameters).ExecuteReader();
        }

        public void Execute(String sql, params object[] parameters)
        {
            GetSqlCommand(sql, parameters).ExecuteNonQuery();
        }
        public void ExecuteScalar(string sql, params object[] parameters)
        {
            GetSqlCommand(sql, parameters).ExecuteScalar();
        }

        protected SqlConnection Connection = new SqlConnection();
        public Dictionary<string, int> TestTable = new Dictionary<string, int>();

        protected readonly string[] _requredTests = new[]
                                                    {"DARK IV", "LIGHT IV", "NO FIT"};

        protected BaseDb()
        {
        }

        /// <summary>
        /// Joins each item's ToString() with commas, without spaces or quoting: {1,2,3} gives
        /// "1,2,3" and an empty list an empty builder. A null item throws.
        /// </summary>
        public static StringBuilder CommaSeperatedList(IEnumerable list)
        {
            StringBuilder sb = new StringBuilder();
            string separator = "";
            foreach (object o in list)
            {
                sb.Append(separator);
                sb.Append(o.ToString());
                separator = ",";
            }
            return sb;
        }

        /// <summary>
        /// {1,2,3} gives "(1,2,3)" and an empty list gives "()". The values go into the SQL text,
        /// not into parameters.
        /// </summary>
        public static StringBuilder ListToIn(IEnumerable list)
        {
            StringBuilder sb = new StringBuilder("(");
            sb.Append(CommaSeperatedList(list));
            sb.Append(")");
            return sb;
        }

        public void ArchiveRecipe(int recipeId, bool archived)
         {
             // The argument order matches the placeholders: archived binds to @0 and recipeId to
             // @1.
             string sql = "update RECIPE set RECIPE_ARCHIVED = @0 where RECIPE_ID = @1";
             Execute(sql, archived, recipeId);
         }

        public static double? NoNaNorInfinity(double input)
        {
            if (Double.IsInfinity(input))
            {
                return null;
            }
            if (Double.IsNaN(input))
            {
                return null;
            }
            return input;
        }

        /// <summary>
        /// NaN, infinities and values beyond ±1e300 become null. All other values, and non-floating
        /// types, come back unchanged: 2.5 stays 2.5.
        /// </summary>
        public static Object SanitizeFloatingPoints(Object input)
        {
            if (input is float && input != null)
            {
                float temp = (float) input;
                if (float.IsNaN(temp) || Single.IsInfinity(temp))
                {
                    return null;
                }
                if (temp < -1e300 || temp > 1e300)
                {
                    return null;
                }
            }
            if (input is double && input != null)
            {
                double temp = (double) input;
                if (Double.IsNaN(temp) || Double.IsInfinity(temp))
                {
                    return null;
                }
                if (temp < -1e300 || temp > 1e300)
                {
                    return null;
                }
            }
            return input;
        }

    }        
}
