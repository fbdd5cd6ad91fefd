/*
 * Wraps an ADO.NET SqlDataReader so that columns, addressed by ordinal, can be read without a
 * separate null test. Each getter asks IsDBNull first and then returns either the typed value or a
 * fallback. Overloads that take a default return that default for a database NULL, and those
 * without one return null. Callers advance with Read, read columns only after Read returned true,
 * and finish with Close.
 */
using System;
using System.Data.SqlClient;

namespace Fenmelin
{
    class DataReader
    {
        /// <summary>
        /// The wrapped reader. This class never opens or replaces it, and Close passes straight
        /// through to it.
        /// </summary>
        private SqlDataReader reader;

        public DataReader( SqlDataReader reader )
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        /// <summary>
        /// The typed getters do no conversion, so the column must already hold the matching SQL
        /// type (float for GetDouble, int for GetInt). A NULL never reaches the typed call.
        /// </summary>
        public double GetDouble( Int32 column, double defaultValue )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetDouble(column);
            }
            return defaultValue;
        }

        public Double? GetDouble( Int32 column )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetDouble(column);
            }
            else
            {
                return null;
            }
        }

        public Int32 GetInt( Int32 column, Int32 defaultValue )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetInt32(column);
            }
            return defaultValue;
        }

        public Int32? GetInt( Int32 column )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetInt32(column);
            }
            else
            {
                return null;
            }
        }

        public String GetString( Int32 column, String defaultValue )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetString(column);
            }
            return defaultValue;
        }

        public String GetString( Int32 column )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetString(column);
            }
            else
            {
                return null;
            }
        }

        public bool GetBoolean( Int32 column, bool defaultValue )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetBoolean(column);
            }
            return defaultValue;
        }

        public DateTime? GetDateTime( Int32 column )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetDateTime(column);
            }
            else
            {
                return null;
            }
        }

        public DateTime GetDateTime( Int32 column, DateTime defaultValue )
        {
            if ( !reader.IsDBNull(column) )
            {
                return reader.GetDateTime(column);
            }
            return defaultValue;
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
