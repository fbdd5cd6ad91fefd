/*
 * Shows a DataStore in an editable grid and keeps the two in step by row index: grid row n is
 * store row n. Initialize creates the store. Retrieve loads it, builds the grid columns and copies
 * the values in, showing id columns that have a lookup table as combo boxes of names. The grid's
 * edit, add-row and delete-row events pass changes into the store, turning lookup names back into
 * ids, and Save writes the store to the database. The control raises its own events for row focus,
 * insert, delete and cell changes.
 */
using Fenmelin.Database;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.Database
{
    public class DataWindow : DataGridView
    {
        public DataStore Ds;
        private BaseDb _dl;
        public delegate void RowFocusChangedHandler(int newRow);
        public event RowFocusChangedHandler OnRowFocusChanged;
        public delegate void RowInsertedHandler(int row);
        public event RowInsertedHandler OnRowInserted;
        public delegate void RowDeletedHandler(int row);
        public event RowDeletedHandler OnRowDeleted;
        public delegate void CellValueChangedHandler(string columnName, int row);
        public event CellValueChangedHandler OnCellValueChanged;

        /// <summary>
        /// For each lookup column, maps display name to id, while _reverseLookups maps id to name.
        /// A name listed twice keeps the id read last.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> _lookups =
            new Dictionary<string, Dictionary<string, int>>();

        private Dictionary<string, Dictionary<int, string>> _reverseLookups =
            new Dictionary<string, Dictionary<int, string>>();

        private int _currentRow = -1;
        /// <summary>
        /// True while Retrieve fills the grid, so CellChangedHandler does not copy the loaded
        /// values back into the store.
        /// </summary>
        private bool _retrieving = false;
        private HashSet<string> _hiddenColumns = new HashSet<string>();
        private HashSet<string> _readonlyColumns = new HashSet<string>();
        private ContextMenuStrip _contextMenu = new ContextMenuStrip();
        /// <summary>
        /// After the first Retrieve, columns are kept and only combo box items are refreshed. A
        /// column whose kind would change is not rebuilt.
        /// </summary>
        private bool _hasRetrievedColumns = false;
        /// <summary>
        /// Holds the row index of the last entered cell; it stops the focus event
        /// firing again while moving within one row.
        /// </summary>
        private int _lastEnteredRow = -1;
        /// <summary>
        /// Holds argument values per column for the ? placeholders of that column's lookup query.
        /// </summary>
        private Dictionary<string, object[]> _dropDownParameters = new Dictionary<string, object[]>();

        public DataWindow() : base()
        {
            CellEnter += new DataGridViewCellEventHandler(HandleCellEnter);
            CellValueChanged += new DataGridViewCellEventHandler(this.CellChangedHandler);
            UserAddedRow += new DataGridViewRowEventHandler(this.InsertHandler);
            UserDeletingRow += new DataGridViewRowCancelEventHandler(DeleteHandler);
            ContextMenuStrip = _contextMenu;
            _contextMenu.Items.Add("Paste").Click += new EventHandler(PasteClicked);
            OnRowFocusChanged += new RowFocusChangedHandler(HandleRowFocusChanged);
        }

        private void PasteClicked(object sender, EventArgs e)
        {
            var senderObj = sender.ToString();
        }

        public void Save()
        {
            // Mono commits a value typed into the grid's new row without raising
            // CellValueChanged, so a value the grid shows and the buffer lacks is copied first.
            EndEdit();
            // Checks only rows present in both the store and the grid. The grid itself is passed
            // as sender because CellChangedHandler reads the cell through its sender.
            for (int row = 0; row < Math.Min(Ds.Count(), RowCount); row++)
            {
                foreach (DataGridViewColumn column in Columns)
                {
                    if (Ds.GetObject(column.Name, row) == null && !String.IsNullOrEmpty(Convert.ToString(this[column.Index, row].Value)))
                    {
                        CellChangedHandler(this, new DataGridViewCellEventArgs(column.Index, row));
                    }
                }
            }
            Ds.Save();
        }

        public void SetPrimaryKey(params string[] columns)
        {
            Ds.SetPrimaryKey(columns);
        }

        public Index GetPrimaryKeyColumns()
        {
            return Ds.GetPrimaryKeyColumns();
        }

        public void SetUpdateTable(string tableName)
        {
            Ds.SetUpdateTable(tableName);
        }

        /// <summary>
        /// Adding a row in code raises no UserAddedRow, so the store row is added here. The null
        /// event argument skips InsertHandler's guard.
        /// </summary>
        public int Insert()
        {
            int row = Rows.Add();
            InsertHandler(null, null);
            return row;
        }

        private void InsertHandler(Object sender, DataGridViewRowEventArgs e)
        {
            // Mono raises UserAddedRow for the grid's blank new row before anything is typed in it:
            // a buffer row is added only when the grid holds more rows than the buffer.
            if (e != null && Ds.Count() >= Rows.Count - 1)
            {
                // With the store at 3 rows and the grid at 4 (3 plus its new row), 3 >= 3 and
                // nothing is added. Once typing creates a fifth grid row, 3 < 4 and a store row is
                // appended.
                return;
            }
            var row = Ds.Insert();
            if (OnRowInserted != null)
            {
                OnRowInserted(row);
            }
        }

        /// <summary>
        /// The grid's current row index doubles as the store row; returns null when no cell is
        /// current.
        /// </summary>
        public int? GetCurrentDataRow()
        {
            if (this.CurrentRow != null && CurrentRow.Index > -1)
            {
                return CurrentRow.Index;
            }
            return null;
        }

        /// <summary>
        /// UserDeletingRow fires before the grid removes the row, so the store row at the same
        /// index goes first and later rows stay aligned. Negative indexes are ignored.
        /// </summary>
        private void DeleteHandler(Object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row.Index < 0)
            {
                return;
            }
            Ds.Delete(e.Row.Index);
            if (OnRowDeleted != null)
            {
                OnRowDeleted(e.Row.Index);
            }
        }

        /// <summary>
        /// A header cell gives row -1, which updates _currentRow without raising the event.
        /// </summary>
        private void HandleCellEnter(Object sender, DataGridViewCellEventArgs e)
        {
            _currentRow = e.RowIndex;
            if (_currentRow > -1 && _lastEnteredRow != _currentRow && OnRowFocusChanged != null)
            {
                OnRowFocusChanged(_currentRow);
            }
            _lastEnteredRow = _currentRow;       
        }

        private void HandleRowFocusChanged(int newRow)
        {
        }

        private void CellChangedHandler(Object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && _retrieving == false)
            {
                // A value typed into the grid's new row adds its buffer row if Mono raised no
                // UserAddedRow for it.
                if (e.RowIndex >= Ds.Count())
                {
                    InsertHandler(null, null);
                }
                String columnName = this.Columns[e.ColumnIndex].Name;
                // A lookup column stores the id of the chosen name. A name missing from the lookup
                // throws KeyNotFoundException.
                if (_lookups.ContainsKey(columnName))
                {
                    int? lookupId = null;
                    if (this[e.ColumnIndex, e.RowIndex].Value != null
                        && this[e.ColumnIndex, e.RowIndex].Value.ToString() != string.Empty)
                    {
                        // The empty entry added to each combo box has no id, so selecting it
                        // stores null.
                        lookupId = _lookups[columnName][
                            this[e.ColumnIndex, e.RowIndex].Value.ToString()];
                    }
                    Ds.SetValue(columnName, e.RowIndex, lookupId);
                }
                else
                {
                    // Other columns store the cell value exactly as the grid holds it.
                    var cellValue = ((DataGridView) sender)[e.ColumnIndex, e.RowIndex].Value;
                    Ds.SetValue(columnName, e.RowIndex, (cellValue));
                }
                if (OnCellValueChanged != null)
                {
                    OnCellValueChanged(columnName, e.RowIndex);
                }
            }
        }

        /// <summary>
        /// Must run before any member that uses Ds. Calling it again replaces the store and drops
        /// its key and update table.
        /// </summary>
        public void Initialize(BaseDb dl, string query)
        {
            _dl = dl;
            Ds = new DataStore(dl, query);
        }

        /// <summary>
        /// Hidden columns are only recorded here and take effect at the next Retrieve.
        /// </summary>
        public void HideColumns(params string[] columnNames)
        {
            foreach (var columnName in columnNames)
            {
                if (!_hiddenColumns.Contains(columnName))
                {
                    _hiddenColumns.Add(columnName);
                }
            }
        }

        public void SetColumnReadonly(params string[] columnNames)
        {
            foreach (var columnName in columnNames)
            {
                SetColumnReadOnly(columnName, true);
            }
        }

        /// <summary>
        /// Adding and deleting rows switch at once. The column flags cover the columns of the last
        /// retrieve and reach the grid only at the next Retrieve.
        /// </summary>
        public void SetReadOnly(bool value)
        {
            AllowUserToAddRows = AllowUserToDeleteRows = !value;
            foreach (var column in Ds.GetColumns())
            {
                SetColumnReadOnly(column, value);
            }
        }

        /// <summary>
        /// The set is read by Retrieve, which applies it to the grid columns.
        /// </summary>
        public void SetColumnReadOnly(string columnName, bool setToReadonly)
        {
            if (setToReadonly)
            {
                if (!_readonlyColumns.Contains(columnName))
                {
                    _readonlyColumns.Add(columnName);
                }
            }
            else
            {
                if (_readonlyColumns.Contains(columnName))
                {
                    _readonlyColumns.Remove(columnName);
                }
            }
        }

        public void DefineDropDownParameters(string columnName, params Object[] parameters)
        {
            _dropDownParameters[columnName] = parameters;
        }

        private String ReplaceFirst(String text, String search, String replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        /// <summary>
        /// Returns the store's row count, or -1 when its query failed, in which case no rows are
        /// copied into the grid.
        /// </summary>
        public int Retrieve(params object[] parameters)
        {
            _retrieving = true;
            Rows.Clear();
            int retrieved = Ds.Retrieve(parameters);
            ColumnIdCache idCache = ColumnIdCache.GetColumnIdCache(_dl);
            _lookups.Clear();
            _reverseLookups.Clear();
            foreach (var column in Ds.GetColumns())
            {
                DataGridViewColumn dgvColumn;
                if (idCache.entries.ContainsKey(column))
                {
                    var idEntry = idCache.entries[column];
                    var primaryKeyColumns = Ds.GetPrimaryKeyColumns();
                    // Key columns stay text columns even when their entry names a lookup table.
                    if (idEntry.LookupTable != null
                        && (primaryKeyColumns == null || !primaryKeyColumns.Columns.Contains(column))
                    )
                    {
                        DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn();
                        comboBoxColumn.Items.Add(string.Empty);
                        dgvColumn = comboBoxColumn;
                        // With id column A, display column B, table T and where clause W, this
                        // gives: select A as ID,B as NAME from T  where W.
                        String query = String.Format("select {0} as ID,{1} as NAME from {2} {3}",
                            idEntry.LookupTableIdColumn, idEntry.LookupTableDisplayColumn, idEntry.LookupTable,
                            idEntry.WhereClause == null ? "" : " where " + idEntry.WhereClause);
                        object[] dropDownValues = new object[0];
                        if (_dropDownParameters.ContainsKey(column))
                        {
                            dropDownValues = _dropDownParameters[column];
                            // Each ? becomes @0, @1 and so on from left to right, one per supplied
                            // argument; any further ? stays as it is.
                            for (int p = 0; p < dropDownValues.Length; p++)
                            {
                                query = ReplaceFirst(query, "?", "@" + p);
                            }
                        }
                        DataStore ds = new DataStore(_dl, query);
                        int retd = ds.Retrieve(dropDownValues);
                        _lookups[column] = new Dictionary<string, int>();
                        _reverseLookups[column] = new Dictionary<int, string>();
                        for (int i = 0; i < retd; i++)
                        {
                            // A null id reads as -1.
                            int id = ds.GetInt("ID", i, -1);
                            String name = ds.GetString("NAME", i);
                            _lookups[column][name] = id;
                            _reverseLookups[column][id] = name;
                            comboBoxColumn.Items.Add(name);
                        }
                    }
                    else
                    {
                        dgvColumn = new DataGridViewTextBoxColumn();
                    }
                    dgvColumn.HeaderText = idEntry.ColumnName;
                }
                else
                {
                    dgvColumn = new DataGridViewTextBoxColumn();
                }
                dgvColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgvColumn.Name = column;
                // Columns are added only on the first retrieve; later calls replace just the combo
                // box items.
                if (!_hasRetrievedColumns)
                {
                    this.Columns.Add(dgvColumn);
                }
                else if (Columns[column] is DataGridViewComboBoxColumn && dgvColumn is DataGridViewComboBoxColumn)
                {
                    var existingCombo = (DataGridViewComboBoxColumn) Columns[column];
                    existingCombo.Items.Clear();
                    existingCombo.Items.AddRange(((DataGridViewComboBoxColumn) dgvColumn).Items.Cast<object>().ToArray());
                }
                if (_hiddenColumns.Contains(column))
                {
                    Columns[column].Visible = false;
                }
                // Read-only flags are applied on every retrieve, so changes recorded since the
                // last one take effect here.
                if (_readonlyColumns.Contains(column))
                {
                    Columns[column].ReadOnly = true;
                }
                else
                {
                    Columns[column].ReadOnly = false;
                }
            }
            for (int i = 0; i < retrieved; i++)
            {
                // Cells are filled while _retrieving is true, so these assignments do not reach
                // the store.
                this.Rows.Add();
                foreach (String column in Ds.GetColumns())
                {
                    var value = Ds.GetObject(column, i);
                    if (_lookups.ContainsKey(column) && value != null)
                    {
                        // A stored id that is missing from the lookup is shown as an empty cell.
                        string lookupName;
                        // The unboxing cast needs the stored id to be an int.
                        value = _reverseLookups[column].TryGetValue((int) value, out lookupName) ? lookupName : null;
                    }
                    this[column, i].Value = value;
                }
            }
            if (retrieved > 0)
            {
                int column = 0;
                // Skips hidden columns, because a cell in a hidden column cannot become current.
                for (; !Columns[column].Visible; column++) { }
                CurrentCell = this[column, 0];
            }
            _retrieving = false;
            _hasRetrievedColumns = true;
            // Raised explicitly for row 0 once loading is finished.
            if (retrieved > 0 && OnRowFocusChanged != null)
            {
                OnRowFocusChanged(0);
            }
            return retrieved;
        }

        private void PasteClipboard()
        {
            try
            {
                var readClipboard = Clipboard.GetText();
                string[] rowsClip = readClipboard.Split('\n');
                // Starting Point to Paste
                int rowIndex0 = CurrentCell.RowIndex;
                int colIndex0 = CurrentCell.ColumnIndex;
                // Pasting
                DataGridViewCell cell;
                foreach (string rowClip in rowsClip)
                {
                    // Check for last empty row
                    if ((rowIndex0 >= RowCount) || (rowClip.Length <= 0))
                    {
                        break;
                    }
                    // Splitting columns
                    string[] colsClip = rowClip.Split('\t');
                    for (int colIndex = 0; colIndex < colsClip.GetLength(0); colIndex++)
                    {
                        // Check for selection within gridview
                        if (((colIndex0 + colIndex) >= ColumnCount))
                            break;
                        // Copy/Paste
                        cell = this[colIndex0 + colIndex, rowIndex0];
                        // Check for cells constraints
                        if (!cell.ReadOnly)
                        {
                            if (cell.Value.ToString() != colsClip[colIndex])
                            {
                                cell.Value = Convert.ChangeType(colsClip[colIndex],cell.ValueType);
                                cell.Style.BackColor = Color.Tomato;
                            }
                        }
                    }
                    rowIndex0++;
                }
            }
            catch
            {
                MessageBox.Show("Error Pasting.");
            }
        }

    }
}
