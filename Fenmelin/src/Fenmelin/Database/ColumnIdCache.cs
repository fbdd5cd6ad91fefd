/*
 * Keeps one shared, in-memory copy of the SETUP_COLUMN_ID table, keyed by COLUMN_ID. The first
 * call to GetColumnIdCache builds the instance with the given BaseDb and loads the rows. Later
 * calls return that same instance. Reload runs the query again and replaces the whole dictionary.
 */
using System.Collections.Generic;
using System.Text;

namespace Fenmelin.Database {
    class ColumnIdCache {
        private BaseDb _dl;
        static private ColumnIdCache instance = null;
        public Dictionary<string, ColumnIdEntry> entries;

        /// <summary>
        /// The dl argument is used only on the first call. Later calls return the existing instance
        /// and ignore the BaseDb they pass.
        /// </summary>
        static public ColumnIdCache GetColumnIdCache(BaseDb dl) {
            if (instance == null)
                instance = new ColumnIdCache(dl);
            return instance;
        }

        public void Reload() {
            LoadValues();
        }

        private ColumnIdCache(BaseDb dl) {
            _dl = dl;
            LoadValues();
        }

        private void LoadValues() {
            DataStore ds = new DataStore(_dl, "Select * from SETUP_COLUMN_ID");
            int num = ds.Retrieve();
            // The dictionary is built fresh after each query, so Reload drops entries whose rows
            // are gone. Callers that kept the old reference keep the old data.
            entries = new Dictionary<string,ColumnIdEntry>();
            ColumnIdEntry entry;
            for (int i = 0; i < num; i++) {
                entry = new ColumnIdEntry();
                entry.ColumnId = ds.GetString("COLUMN_ID", i);
                entry.ColumnName = ds.GetString("COLUMN_NAME", i);
                entry.LookupTable = ds.GetString("LOOKUP_TABLE_NAME", i);
                entry.LookupTableIdColumn = ds.GetString("LOOKUP_TABLE_ID_COLUMN", i);
                entry.LookupTableDisplayColumn = ds.GetString("LOOKUP_TABLE_DISPLAY_COLUMN", i);
                entry.WhereClause = ds.GetString("WHERE_CLAUSE", i);
                // The indexer overwrites, so if two rows share a COLUMN_ID the later row wins.
                entries[entry.ColumnId] = entry;
            }
        }
    }

    public class ColumnIdEntry {
        public string ColumnId;
        public string ColumnName;
        public string LookupTable;
        public string LookupTableIdColumn;
        public string LookupTableDisplayColumn;
        public string WhereClause;
    }
}
