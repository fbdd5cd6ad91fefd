/*
 * Holds the result of one query in memory as rows of values, addressed by column name or ordinal
 * and by row index. Retrieve runs the query through BaseDb, records each column's ordinal and
 * type, and copies rows up to a limit into DataRow objects. Each DataRow tracks whether it was
 * inserted, retrieved or updated. The typed getters all go through GetObject, which maps database
 * nulls and unset values to the caller's fallback or null. A key set with SetPrimaryKey provides
 * key lookups and the key values DataStore uses to write changes back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Fenmelin.Database;

namespace Fenmelin.Database
{
    public class DataBuffer
    {
        protected Dictionary<string, int> _columns = new Dictionary<string, int>();
        private Dictionary<int, Type> _types = new Dictionary<int, Type>();
        protected List<DataRow> _rows = new List<DataRow>();
        protected BaseDb _dl;
        protected int _maximumRetrievalRows = 10000;
        protected TimeSpan _maximumRetrievalTime = new TimeSpan(0, 0, 30);
        protected Index _pkIndex;
        /// <summary>
        /// Keys are object[] arrays compared by reference; GetValueByPrimaryKey matches their
        /// values element by element.
        /// </summary>
        protected Dictionary<object[], DataRow> _pkDictionary;
        private String _query;

        public DataBuffer(BaseDb dl)
        {
            _dl = dl;
        }

        public DataBuffer(BaseDb dl, String query)
        {
            _query = query;
            _dl = dl;
        }

        public void SetMaxRows(int value)
        {
            // Any value below 1 removes the limit: SetMaxRows(0) stores int.MaxValue, while
            // SetMaxRows(500) keeps at most 500 rows.
            _maximumRetrievalRows = value < 1 ? int.MaxValue : value;
        }

        /// <summary>
        /// Returns every column name except the key columns, so SetPrimaryKey must run first. For
        /// columns ID, NAME and QTY with key ID, it returns NAME and QTY.
        /// </summary>
        public HashSet<String> GetUpdatableColumnValues()
        {
            var output = new HashSet<string>();
            foreach (var column in _columns)
            {
                output.Add(column.Key);
            }
            foreach (var key in _pkIndex.Columns)
            {
                output.Remove(key);
            }
            return output;
        }

        /// <summary>
        /// A new name gets the next ordinal: with A and B present, C gets 2. A name already present
        /// keeps its ordinal.
        /// </summary>
        public void AddColumn(string columnName)
        {
            if (!_columns.ContainsKey(columnName))
            {
                _columns[columnName] = _columns.Count();
            }
        }

        public void SetPrimaryKey(params string[] columns)
        {
            _pkIndex = new Index(columns);
            BuildPrimaryKeyIndex();
        }

        /// <summary>
        /// Indexes only the rows present at the moment of the call; Retrieve, Insert and Delete do
        /// not rebuild it. Each key array holds a row's values in the key set's enumeration order.
        /// </summary>
        private void BuildPrimaryKeyIndex()
        {
            _pkDictionary = new Dictionary<object[], DataRow>();
            foreach (var row in _rows)
            {
                var currentKey = new object[_pkIndex.Columns.Count];
                int pos = 0;
                foreach (var key in _pkIndex.Columns)
                {
                    currentKey[pos++] = row.GetRowValue(_columns[key]);
                }
                _pkDictionary[currentKey] = row;
            }
        }

        /// <summary>
        /// Scans the entries in order and returns the named column of the first row whose key
        /// values equal keyValue element by element. No match throws InvalidOperationException.
        /// </summary>
        public object GetValueByPrimaryKey(String column, params object[] keyValue)
        {
            return _pkDictionary.First(p => p.Key.SequenceEqual(keyValue)).Value.GetRowValue(_columns[column]);
        }

        /// <summary>
        /// Returns the count of rows kept, or -1 after any exception. Columns and rows are cleared
        /// only once the reader is open, so a failing query keeps the old contents. A failure
        /// during reading keeps the rows read so far. Values are stored exactly as read, with
        /// database nulls as DBNull.Value.
        /// </summary>
        public int Retrieve(params object[] retrieveArgs)
        {
            int retrieved = 0;
            SqlDataReader reader = null;
            try
            {
                reader = _dl.GetDataReader(_query, retrieveArgs);
                _columns.Clear();
                _rows.Clear();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    _columns[name] = i;
                    _types[i] = reader.GetFieldType(i);
                }
                while (reader.Read() && retrieved < _maximumRetrievalRows)
                {
                    retrieved++;
                    DataRow row = new DataRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        row.AddRowValue(value);
                    }
                    _rows.Add(row);
                }
            }
            catch (Exception exc)
            {
                retrieved = -1;
                new FenmelinException(exc);
            }
            finally
            {
                if (reader != null)
                {
                    try
                    {
                        reader.Close();
                    }
                    catch (Exception exc)
                    {
                        new FenmelinException(exc);
                    }
                }
            }
            return retrieved;
        }

        public List<String> GetColumns()
        {
            return _columns.Keys.ToList();
        }

        public object GetObject(String columnName, int row)
        {
            return GetObject(columnName, row, null);
        }

        /// <summary>
        /// An unknown column name throws KeyNotFoundException. A row index outside the buffer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetObject(String columnName, int row, object nullValue)
        {
            return GetObject(_columns[columnName], row, nullValue);
        }

        public object GetObject(int column, int row)
        {
            return GetObject(column, row, null);
        }

        public object GetObject(int column, int row, object nullValue)
        {
            return _rows[row].GetRowValue(column, nullValue);
        }

        /// <summary>
        /// These casts unbox, so the stored value must have exactly the requested type; a bigint
        /// column read with GetInt throws InvalidCastException. The fallback replaces null, DBNull
        /// and unset values.
        /// </summary>
        public int GetInt(String columnName, int row, int nullValue)
        {
            return (int) GetObject(columnName, row, nullValue);
        }

        public int? GetInt(String columnName, int row)
        {
            return (int?) GetObject(columnName, row);
        }

        public double GetDouble(String columnName, int row, double nullValue)
        {
            return (double) GetObject(columnName, row, nullValue);
        }

        public double? GetDouble(String columnName, int row)
        {
            return (double?) GetObject(columnName, row);
        }

        public String GetString(String columnName, int row, String nullValue)
        {
            return (String)GetObject(columnName, row, nullValue);
        }

        public String GetString(String columnName, int row)
        {
            return (String)GetObject(columnName, row);
        }

        public DateTime GetDateTime(string column, int row, DateTime nullValue)
        {
            return (DateTime) GetObject(column, row, nullValue);
        }

        public DateTime? GetDateTime(string column, int row)
        {
            return (DateTime?)GetObject(column, row);
        }

        public bool GetBoolean(string column, int row, bool nullValue)
        {
            return (bool) GetObject(column, row, nullValue);
        }

        public bool? GetBoolean(string column, int row)
        {
            return (bool?) GetObject(column, row);
        }

        public void SetValue(String columnName, int row, object value)
        {
            SetValue(_columns[columnName], row, value);
        }

        public void SetValue(int column, int row, object value)
        {
            _rows[row].SetRowValue(column, value);
        }

        public int Count()
        {
            return _rows.Count();
        }

        /// <summary>
        /// Returns an empty dictionary when no key is set, otherwise one entry per key column.
        /// </summary>
        public Dictionary<string, object> GetPrimaryKeySet(int row)
        {
            var output = new Dictionary<string, object>();
            if (_pkIndex != null)
            {
                foreach (var column in _pkIndex.Columns)
                {
                    output[column] = GetObject(column, row);
                }
            }
            return output;
        }

        /// <summary>
        /// Returns the key values in the key set's enumeration order, which is the order
        /// Index.BuildWhereClause numbers its parameters in.
        /// </summary>
        public object[] GetPrimaryKeyValue(int row)
        {
            var output = new object[_pkIndex.Columns.Count()];
            var primaryKeyValues = GetPrimaryKeySet(row);
            int pos = 0;
            foreach (var column in _pkIndex.Columns)
            {
                output[pos++] = primaryKeyValues[column];
            }
            return output;
        }

        /// <summary>
        /// Captures the key values before removing the row. Every later row index drops by one.
        /// </summary>
        public virtual Dictionary<string, object> Delete(int row)
        {
            var deletedKeys = GetPrimaryKeySet(row);
            _rows.RemoveAt(row);
            return deletedKeys;
        }

        /// <summary>
        /// Appends an empty row marked Inserted and returns its index. Its unset values read as
        /// null.
        /// </summary>
        public virtual int Insert()
        {
            _rows.Add(new DataRow(true));
            return _rows.Count() - 1;
        }

        /// <summary>
        /// Removes the rows only; the columns and the key definition stay.
        /// </summary>
        public void Clear()
        {
            _rows.Clear();
        }

        public static void Main()
        {
            DataLayer dl = new DataLayer();
            var cs = @"Server=.\SQLEXPRESS;Database=FenmelinCalibration;User ID=<user>;Password=<password>;MultipleActiveResultSets=true;";
            dl.IntializeDatabaseConnection(cs);
            DataStore ds = new DataStore(dl, "select * from DMM_COMMAND");
            ds.SetUpdateTable("DMM_COMMAND");
            ds.SetPrimaryKey("DMM_COMMAND_ID");
            ds.Retrieve();
            ds.SetValue("DMM_COMMAND_TEXT", 0, "Woo Hoo");
            ds.Save();
        }

    }

    public class DataRow
    {
        private List<object> _rowValues = new List<object>();
        private DataRowState _state;

        public DataRow() : this(false)
        {
        }

        /// <summary>
        /// A row created with true starts as Inserted. Any other row keeps the enum's default state
        /// until Save marks it Retrieved.
        /// </summary>
        public DataRow(bool inserted)
        {
            if (inserted)
            {
                _state = DataRowState.Inserted;
            }
        }

        public void AddRowValue(object value)
        {
            _rowValues.Add(value);
        }

        public DataRowState GetDataRowState()
        {
            return _state;
        }

        public void Save()
        {
            _state = DataRowState.Retrieved;
        }

        /// <summary>
        /// Pads with nulls first: for an empty row and column 3, the list grows to five entries.
        /// The comparison is by reference, so a newly boxed equal value still counts as a change.
        /// Only a Retrieved row moves to Updated.
        /// </summary>
        public void SetRowValue(int column, object value)
        {
            while (_rowValues.Count() - 2 < column)
            {
                _rowValues.Add(null);
            }
            if (_rowValues[column] != value)
            {
                _rowValues[column] = value;
                if (_state == DataRowState.Retrieved)
                {
                    _state = DataRowState.Updated;
                }
            }
        }

        public object GetRowValue(int column)
        {
            return GetRowValue(column, null);
        }

        /// <summary>
        /// An index past the end, null and DBNull all yield nullValue, or null when no fallback is
        /// given. For example, a DBNull cell read with fallback 0 returns 0.
        /// </summary>
        public object GetRowValue(int column, object nullValue)
        {
            object output = null;
            if (_rowValues.Count() > column)
            {
                output = _rowValues[column];
            }
            if (output != null && output != DBNull.Value)
            {
                return output;
            }
            if (nullValue != null)
            {
                return nullValue;
            }
            return null;
        }

    }

}
