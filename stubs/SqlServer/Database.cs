// Part of the SQL Server stand-in (stubs/SqlServer): one database, kept in a SQLite file, that
// runs the statements of a batch and returns their results in SQL Server's column types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    class StatementResult
    {
        public List<Column> Columns;
        public List<object[]> Rows;
        public long RowsAffected = -1;
        public ushort Command = TdsWriter.CmdOther;
        public string ErrorMessage;
        public int ErrorNumber;
    }

    class Database
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly Regex DateText = new Regex(@"^\d{4}-\d{2}-\d{2}[ T]\d{2}:\d{2}(:\d{2}(\.\d+)?)?$");

        public readonly string Name;
        readonly SqliteConnection _connection;
        readonly object _lock = new object();

        /// <summary>Opens the database file, creating it from the T-SQL script when it is new.</summary>
        public Database(string name, string file, string script)
        {
            Name = name;
            bool isNew = !File.Exists(file);
            _connection = new SqliteConnection("Data Source=" + file);
            _connection.Open();
            Run("CREATE TABLE IF NOT EXISTS stand_in_procedures (NAME TEXT COLLATE NOCASE PRIMARY KEY, PARAMETERS TEXT, BODY TEXT)");
            Run(@"CREATE TEMP VIEW sys_tables AS
                    SELECT name AS name, 'U' AS type FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> 'stand_in_procedures'");
            Run(@"CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS
                    SELECT '" + name + @"' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM sys_tables");
            Run(@"CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS
                    SELECT '" + name + @"' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME,
                           p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT,
                           CASE WHEN p.""notnull"" OR p.pk THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
                           replace(lower(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)), 'integer', 'int') AS DATA_TYPE,
                           CASE WHEN instr(p.type, '(') > 0 THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) END AS CHARACTER_MAXIMUM_LENGTH
                    FROM sys_tables m, pragma_table_info(m.name) p");
            Run(@"CREATE TEMP VIEW INFORMATION_SCHEMA_TABLE_CONSTRAINTS AS
                    SELECT DISTINCT '" + name + @"' AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA, 'PK_' || m.name AS CONSTRAINT_NAME,
                           '" + name + @"' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, 'PRIMARY KEY' AS CONSTRAINT_TYPE
                    FROM sys_tables m, pragma_table_info(m.name) p WHERE p.pk > 0");
            Run(@"CREATE TEMP VIEW INFORMATION_SCHEMA_KEY_COLUMN_USAGE AS
                    SELECT '" + name + @"' AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA, 'PK_' || m.name AS CONSTRAINT_NAME,
                           '" + name + @"' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.pk AS ORDINAL_POSITION
                    FROM sys_tables m, pragma_table_info(m.name) p WHERE p.pk > 0");
            if (isNew && script != null)
            {
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length == 0) continue;
                    StatementResult failed = ExecuteBatch(batch, new Dictionary<string, object>()).FirstOrDefault(r => r.ErrorMessage != null);
                    if (failed != null) throw new InvalidDataException(name + ".sql: " + failed.ErrorMessage + "\n" + batch.Trim());
                }
            }
        }

        void Run(string sql)
        {
            using (var c = new SqliteCommand(sql, _connection)) c.ExecuteNonQuery();
        }

        public List<StatementResult> ExecuteBatch(string sql, IDictionary<string, object> parameters)
        {
            var results = new List<StatementResult>();
            lock (_lock)
            {
                try
                {
                    RunAll(TSql.Parse(sql), parameters, results);
                }
                catch (SqliteException e) { results.Add(Error(e.Message)); }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is KeyNotFoundException || e is IndexOutOfRangeException)
                {
                    results.Add(Error(e.Message));
                }
            }
            return results;
        }

        public List<StatementResult> ExecuteProcedure(string name, List<KeyValuePair<string, object>> arguments)
        {
            string procedure = name.Split('.').Last().Trim('[', ']');
            string parameters, body;
            lock (_lock)
            {
                if (!FindProcedure(procedure, out parameters, out body))
                    return new List<StatementResult> { new StatementResult { ErrorNumber = 2812, ErrorMessage = "Could not find stored procedure '" + procedure + "'." } };
            }
            return ExecuteBatch(body, Bind(parameters, arguments));
        }

        bool FindProcedure(string name, out string parameters, out string body)
        {
            parameters = body = null;
            using (var c = new SqliteCommand("SELECT PARAMETERS, BODY FROM stand_in_procedures WHERE NAME = @n", _connection))
            {
                c.Parameters.Add(new SqliteParameter("@n", name));
                using (var r = c.ExecuteReader())
                {
                    if (!r.Read()) return false;
                    parameters = r.GetString(0);
                    body = r.GetString(1);
                    return true;
                }
            }
        }

        /// <summary>Matches arguments to the declared parameters, by name or else by position.</summary>
        static Dictionary<string, object> Bind(string declaration, List<KeyValuePair<string, object>> arguments)
        {
            // Parameter defaults in the declaration are ignored here. A parameter the call leaves
            // out is bound to null, where SQL Server would use its default or fail with error 201.
            // An argument named after no declared parameter is simply added, where SQL Server
            // fails with error 8145.
            List<string> names = TSql.Tokenize(declaration).Where(t => t.Text.StartsWith("@")).Select(t => t.Text).ToList();
            var bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string n in names) bound[n] = null;
            for (int i = 0; i < arguments.Count; i++)
            {
                string key = string.IsNullOrEmpty(arguments[i].Key) ? (i < names.Count ? names[i] : "@" + i) : arguments[i].Key;
                if (!key.StartsWith("@")) key = "@" + key;
                bound[key] = arguments[i].Value;
            }
            return bound;
        }

        static StatementResult Error(string message)
        {
            // Only missing tables and missing columns get SQL Server's numbers, 208 and 207. Every
            // other error is reported here as 50000. That includes an undeclared variable, which
            // SQL Server reports as 137, and a failed conversion. So code that tests error numbers
            // sees just these three.
            int number = message.Contains("no such table") ? 208 : message.Contains("no such column") ? 207 : 50000;
            if (number == 208) message = "Invalid object name '" + message.Substring(message.IndexOf("no such table:") + 14).Trim() + "'.";
            else if (number == 207) message = "Invalid column name '" + message.Substring(message.IndexOf("no such column:") + 15).Trim() + "'.";
            return new StatementResult { ErrorNumber = number, ErrorMessage = message };
        }

        void RunAll(List<Statement> statements, IDictionary<string, object> parameters, List<StatementResult> results)
        {
            foreach (Statement s in statements)
            {
                var sql = s as SqlStatement;
                if (sql != null) { results.Add(RunStatement(sql, parameters)); continue; }

                var condition = s as IfStatement;
                if (condition != null)
                {
                    var test = new List<Token>(TSql.Tokenize("SELECT CASE WHEN"));
                    test.AddRange(condition.Condition);
                    test.AddRange(TSql.Tokenize("THEN 1 ELSE 0 END"));
                    object truth = Query(TSql.Rewrite(test), parameters).Rows[0][0];
                    RunAll(System.Convert.ToInt64(truth) == 1 ? condition.Then : condition.Else, parameters, results);
                    continue;
                }

                var exec = s as ExecStatement;
                if (exec != null)
                {
                    string declaration, body;
                    if (!FindProcedure(exec.Procedure, out declaration, out body))
                        throw new InvalidOperationException("Could not find stored procedure '" + exec.Procedure + "'.");
                    var arguments = new List<KeyValuePair<string, object>>();
                    foreach (var a in exec.Arguments)
                    {
                        var select = new List<Token> { new Token(TokenKind.Word, "SELECT") };
                        select.AddRange(a.Value);
                        arguments.Add(new KeyValuePair<string, object>(a.Key, Query(TSql.Rewrite(select), parameters).Rows[0][0]));
                    }
                    RunAll(TSql.Parse(body), Bind(declaration, arguments), results);
                    continue;
                }

                var create = s as CreateProcedureStatement;
                if (create != null)
                {
                    using (var c = new SqliteCommand("INSERT OR REPLACE INTO stand_in_procedures (NAME, PARAMETERS, BODY) VALUES (@n, @p, @b)", _connection))
                    {
                        c.Parameters.Add(new SqliteParameter("@n", create.Name));
                        c.Parameters.Add(new SqliteParameter("@p", create.Parameters));
                        c.Parameters.Add(new SqliteParameter("@b", create.Body));
                        c.ExecuteNonQuery();
                    }
                    results.Add(new StatementResult());
                    continue;
                }

                var use = s as UseStatement;
                if (use != null && !use.Database.Equals(Name, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("USE of another database is not supported on this connection.");
            }
        }

        StatementResult RunStatement(SqlStatement statement, IDictionary<string, object> parameters)
        {
            List<Token> tokens = TSql.Rewrite(statement.Tokens);
            tokens = TSql.RewritePivot(tokens, source => ColumnsOf(source, parameters));
            StatementResult result = Query(tokens, parameters);
            if (result.Columns.Count > 0) return result;
            switch (statement.Verb)
            {
                case "INSERT": return new StatementResult { RowsAffected = result.RowsAffected, Command = TdsWriter.CmdInsert };
                case "UPDATE": return new StatementResult { RowsAffected = result.RowsAffected, Command = TdsWriter.CmdUpdate };
                case "DELETE": return new StatementResult { RowsAffected = result.RowsAffected, Command = TdsWriter.CmdDelete };
                default: return new StatementResult();
            }
        }

        List<string> ColumnsOf(List<Token> query, IDictionary<string, object> parameters)
        {
            var probe = TSql.Tokenize("SELECT * FROM (");
            probe.AddRange(query);
            probe.AddRange(TSql.Tokenize(") LIMIT 0"));
            return Query(probe, parameters).Columns.Select(c => c.Name).ToList();
        }

        StatementResult Query(List<Token> tokens, IDictionary<string, object> parameters)
        {
            using (var command = new SqliteCommand(TSql.Join(tokens), _connection))
            {
                foreach (string name in tokens.Where(t => t.Kind == TokenKind.Word && t.Text.StartsWith("@") && !t.Text.StartsWith("@@")).Select(t => t.Text).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    object value;
                    if (!parameters.TryGetValue(name, out value))
                        throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
                    command.Parameters.Add(new SqliteParameter(name, ToSqlite(value)));
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    var result = new StatementResult { Columns = new List<Column>(), Rows = new List<object[]>() };
                    var declared = new string[reader.FieldCount];
                    // SQL Server names a column as the query writes it; SQLite as the table declares it.
                    var written = tokens.Count > 0 && tokens[0].Is("SELECT")
                        ? TSql.SelectList(tokens).Select(item => item.LastOrDefault()).Where(x => x != null && (x.Kind == TokenKind.Word || x.Kind == TokenKind.Quoted)).ToList()
                        : new List<Token>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        Token asWritten = written.FirstOrDefault(x => x.Text.Equals(name, StringComparison.OrdinalIgnoreCase));
                        result.Columns.Add(new Column { Name = asWritten != null ? asWritten.Text : name });
                        declared[i] = (reader.GetDataTypeName(i) ?? "").ToLowerInvariant();
                    }
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = RawValue(reader, i);
                        result.Rows.Add(row);
                    }
                    for (int i = 0; i < result.Columns.Count; i++)
                    {
                        result.Columns[i].Type = TypeOf(declared[i], result.Rows.Select(r => r[i]).ToList());
                        foreach (object[] row in result.Rows) row[i] = Convert(row[i], result.Columns[i].Type);
                    }
                    result.RowsAffected = reader.RecordsAffected;
                    return result;
                }
            }
        }

        /// <summary>The stored value as SQLite keeps it: long, double, string, byte[] or null.</summary>
        static object RawValue(SqliteDataReader reader, int i)
        {
            if (reader.IsDBNull(i)) return null;
            object value;
            try { value = reader.GetValue(i); }
            catch (FormatException) { value = reader.GetString(i); }
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is int || value is short || value is byte || value is uint) return System.Convert.ToInt64(value);
            if (value is float || value is decimal) return System.Convert.ToDouble(value);
            return value;
        }

        static object ToSqlite(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is decimal) return (double)(decimal)value;
            return value;
        }

        static ColumnType TypeOf(string declared, List<object> values)
        {
            if (declared.Contains("bigint")) return ColumnType.BigInt;
            // A column declared int is reported as bigint when a returned value lies outside the
            // int range. SQL Server keeps an int column's type, since such a column cannot hold
            // that value.
            if (declared.Contains("int")) return values.Any(v => v is long && ((long)v > int.MaxValue || (long)v < int.MinValue)) ? ColumnType.BigInt : ColumnType.Int;
            if (declared.StartsWith("bit") || declared.StartsWith("bool")) return ColumnType.Bit;
            if (declared.Contains("float") || declared.Contains("real") || declared.Contains("double") || declared.Contains("decimal") || declared.Contains("numeric") || declared.Contains("money")) return ColumnType.Float;
            if (declared.Contains("date") || declared.Contains("time")) return ColumnType.DateTime;
            if (declared.Contains("char") || declared.Contains("text") || declared.Contains("xml")) return ColumnType.NVarChar;
            if (declared.Contains("binary") || declared.Contains("blob") || declared.Contains("image")) return ColumnType.VarBinary;

            // With no declared type, the column's type is chosen from the rows returned. So one
            // query can be reported as int on one call and as bigint or float on another, while
            // SQL Server fixes a result column's type by the query alone. An empty or all-null
            // column is reported as int.
            var present = values.Where(v => v != null).ToList();
            if (present.Count == 0) return ColumnType.Int;
            if (present.Any(v => v is byte[])) return ColumnType.VarBinary;
            if (present.Any(v => v is string))
                return present.All(v => v is string && DateText.IsMatch((string)v)) ? ColumnType.DateTime : ColumnType.NVarChar;
            if (present.Any(v => v is double)) return ColumnType.Float;
            return present.Any(v => (long)v > int.MaxValue || (long)v < int.MinValue) ? ColumnType.BigInt : ColumnType.Int;
        }

        static object Convert(object value, ColumnType type)
        {
            if (value == null) return null;
            switch (type)
            {
                case ColumnType.Int: return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case ColumnType.BigInt: return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case ColumnType.Float: return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case ColumnType.Bit:
                    {
                        var s = value as string;
                        if (s != null) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
                        return System.Convert.ToDouble(value) != 0;
                    }
                case ColumnType.DateTime:
                    {
                        var s = value as string;
                        if (s == null) return DateTime.FromOADate(System.Convert.ToDouble(value) + 2);
                        return DateTime.Parse(s, CultureInfo.InvariantCulture);
                    }
                case ColumnType.NVarChar:
                    return value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    return value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
