/*
 * Extends the in-memory buffer so changes are written back to one table. Deleted rows leave their
 * key values in a separate buffer. Save first deletes those keys, then walks the rows, issues an
 * insert or update where a row's state calls for one, and marks each row saved. SetUpdateTable
 * must be called before Save, and updates and deletes need a primary key, given directly or read
 * from INFORMATION_SCHEMA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenmelin.Database;

namespace Fenmelin.Database
{
    public class DataStore : DataBuffer
    {
        private DataBuffer _deleteBuffer;
        private DataBuffer _insertBuffer;
        private String _updateTable;
        const string loadPkQuery = @"SELECT column_name 
                                                    FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS TC
                                                    INNER JOIN
                                                    INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KU
                                                    ON TC.CONSTRAINT_TYPE = 'PRIMARY KEY' AND
                                                    TC.CONSTRAINT_NAME = KU.CONSTRAINT_NAME
                                                    and ku.table_name= @0
                                                    ORDER BY KU.TABLE_NAME, KU.ORDINAL_POSITION";

        public DataStore(BaseDb dl, String query) : base (dl, query)
        {
            _deleteBuffer = new DataBuffer(dl);
            _insertBuffer = new DataBuffer(dl);
        }

        public Index GetPrimaryKeyColumns()
        {
            return _pkIndex;
        }

        /// <summary>
        /// Hides the DataBuffer method instead of overriding it, so a call through a DataBuffer
        /// reference skips the delete buffer. The delete buffer gets the key columns as its only
        /// columns.
        /// </summary>
        public void SetPrimaryKey(params string[] columns)
        {
            base.SetPrimaryKey(columns);
            foreach (var column in columns)
            {
                _deleteBuffer.AddColumn(column);
            }
            _deleteBuffer.SetPrimaryKey(columns);
        }

        public void SetUpdateTable(string tableName)
        {
            SetUpdateTable(tableName, false);
        }

        /// <summary>
        /// With loadPk, a nested store reads the key columns. If that query fails, it returns -1,
        /// no names are added and the key becomes an empty set.
        /// </summary>
        public void SetUpdateTable(String tableName, bool loadPk)
        {
            _updateTable = tableName;
            if (loadPk)
            {
                List<String> pk = new List<string>();
                DataStore ds = new DataStore(_dl,loadPkQuery);
                int retrieved = ds.Retrieve(tableName);
                for (int i = 0; i < retrieved; i++)
                {
                    pk.Add(ds.GetString("column_name", i));
                }
                SetPrimaryKey(pk.ToArray());
            }
        }

        /// <summary>
        /// Copies the removed row's key values, by column name, into a new delete-buffer row for
        /// Save to delete.
        /// </summary>
        public override Dictionary<string,object> Delete(int row)
        {
            var returnVal = base.Delete(row);
            int pos = _deleteBuffer.Insert();
            foreach (var key in returnVal.Keys)
            {
                _deleteBuffer.SetValue(key, pos, returnVal[key]);
            }
            return returnVal;
        }

        public override int Insert()
        {
            return base.Insert();
        }

        /// <summary>
        /// Deletes run before inserts and updates, so a new row that reuses a deleted key is
        /// inserted after the old record is gone.
        /// </summary>
        public void Save()
        {
            if (_updateTable == null)
            {
                throw new Exception("No update table defined");
            }
            ClearDeleteBuffer();
            Update();
        }

        /// <summary>
        /// InsertRow and UpdateRow read by index, hence the counter. If a statement throws, earlier
        /// rows are already marked saved and later rows keep their state.
        /// </summary>
        public void Update()
        {
            int currentRow = 0;
            foreach (DataRow row in _rows)
            {
                DataRowState state = row.GetDataRowState();
                switch (state)
                {
                    case DataRowState.Inserted:
                        InsertRow(currentRow);
                        break;
                    case DataRowState.Updated:
                        UpdateRow(currentRow);
                        break;
                }
                row.Save();
                currentRow++;
            }
        }

        public void ClearInsertBuffer()
        {
            for (int i = 0; i < _insertBuffer.Count(); i++)
            {
                if (_updateTable != null)
                {
                    var columns = _insertBuffer.GetColumns();
                    int newid = _dl.InsertRecord("insert into " + _updateTable + "()values()");
                    SetValue(_pkIndex.Columns.First(), i, newid);
                }
            }
        }

        private void InsertRow(int row)
        {
            StringBuilder column_names = new StringBuilder();
            StringBuilder column_values = new StringBuilder();
            string separator = "(";
            List<Object> values = new List<object>();
            int numValues = 0;
            foreach (var columnName in _columns.Keys)
            {
                object value = GetObject(columnName, row);
                if (value != null)
                {
                    column_names.Append(separator).Append(columnName);
                    column_values.Append(separator).Append("@" + numValues++);
                    values.Add(value);
                    separator = ",";
                }
            }
            if (numValues > 0)
            {
                column_names.Append(")");
                column_values.Append(")");
            }
            String sql = (new StringBuilder("insert into ").Append(_updateTable).Append(" ")
                .Append(column_names).Append(" values ")
                .Append(column_values)).ToString();
            _dl.Execute(sql, values.ToArray());
        }

        private void UpdateRow(int row)
        {
            StringBuilder newUpdate = new StringBuilder("update ").Append(_updateTable).Append(" set ");
            String separator = "";
            int counter = 0;
            List<Object> values = new List<object>();
            HashSet<String> updatableColumns = GetUpdatableColumnValues();
            foreach (var columnName in _columns.Keys)
            {
                if (updatableColumns.Contains(columnName))
                {
                    newUpdate.Append(separator).Append(columnName).Append(" = ").Append("@").Append(counter++);
                    separator = ", ";
                    values.Add(GetObject(columnName, row));
                }
            }
            newUpdate.Append(_pkIndex.BuildWhereClause(counter));
            foreach (var key in GetPrimaryKeyValue(row))
            {
                values.Add(key);
            }
            _dl.Execute(newUpdate.ToString(), values.ToArray());
        }

        /// <summary>
        /// Runs one delete statement per buffered key, then empties the buffer.
        /// </summary>
        private void ClearDeleteBuffer()
        {
            String sql = (new StringBuilder("delete from ").Append(_updateTable).Append(" ").Append(_pkIndex.BuildWhereClause())).ToString();
            for (int i = 0; i < _deleteBuffer.Count(); i++)
            {
                _dl.Execute(sql, _deleteBuffer.GetPrimaryKeyValue(i));
            }
            _deleteBuffer.Clear();
        }

    }

}
