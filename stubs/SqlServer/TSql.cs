// Part of the SQL Server stand-in (stubs/SqlServer): splits T-SQL text into statements and
// rewrites the T-SQL that the project uses into SQLite's dialect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    enum TokenKind { Word, Quoted, String, Number, Symbol }

    class Token
    {
        public TokenKind Kind;
        public string Text;
        public Token(TokenKind kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) { return Kind == TokenKind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase); }
        public bool IsSymbol(string s) { return Kind == TokenKind.Symbol && Text == s; }
        public override string ToString()
        {
            switch (Kind)
            {
                case TokenKind.Quoted: return "\"" + Text.Replace("\"", "\"\"") + "\"";
                case TokenKind.String: return "'" + Text.Replace("'", "''") + "'";
                default: return Text;
            }
        }
    }

    abstract class Statement { }

    /// <summary>One SQL statement, already in SQLite's dialect but for PIVOT.</summary>
    class SqlStatement : Statement
    {
        public List<Token> Tokens;
        public string Verb { get { return Tokens.Count == 0 ? "" : Tokens[0].Text.ToUpperInvariant(); } }
    }

    class IfStatement : Statement
    {
        public List<Token> Condition;
        public List<Statement> Then = new List<Statement>(), Else = new List<Statement>();
    }

    class ExecStatement : Statement
    {
        public string Procedure;
        public List<KeyValuePair<string, List<Token>>> Arguments = new List<KeyValuePair<string, List<Token>>>();
    }

    class CreateProcedureStatement : Statement
    {
        public string Name, Parameters, Body;
    }

    class UseStatement : Statement { public string Database; }

    static class TSql
    {
        static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "EXEC", "EXECUTE", "DECLARE", "CREATE", "DROP", "ALTER", "TRUNCATE", "SET", "PRINT", "RETURN", "USE", "BEGIN", "END", "SELECT", "COMMIT", "ROLLBACK" };

        // ---- tokens -------------------------------------------------------------------------

        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2;
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    var text = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == close)
                        {
                            if (i + 1 < n && sql[i + 1] == close) { text.Append(close); i += 2; continue; }
                            i++;
                            break;
                        }
                        text.Append(sql[i++]);
                    }
                    tokens.Add(new Token(c == '\'' ? TokenKind.String : TokenKind.Quoted, text.ToString()));
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    int start = i;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.' ||
                           ((sql[i] == '-' || sql[i] == '+') && (sql[i - 1] == 'e' || sql[i - 1] == 'E')))) i++;
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int start = i;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(TokenKind.Word, sql.Substring(start, i - start)));
                    continue;
                }
                string two = i + 1 < n ? sql.Substring(i, 2) : "";
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||")
                {
                    tokens.Add(new Token(TokenKind.Symbol, two));
                    i += 2;
                    continue;
                }
                tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
                i++;
            }
            return tokens;
        }

        public static string Join(IEnumerable<Token> tokens)
        {
            var sb = new StringBuilder();
            Token previous = null;
            foreach (Token t in tokens)
            {
                bool glue = previous != null && (t.IsSymbol(".") || previous.IsSymbol("."));
                if (previous != null && !glue) sb.Append(' ');
                sb.Append(t);
                previous = t;
            }
            return sb.ToString();
        }

        // ---- statements ---------------------------------------------------------------------

        public static List<Statement> Parse(string sql)
        {
            List<Token> tokens = Tokenize(sql);
            int i = 0;
            return ParseBlock(tokens, ref i, false);
        }

        static List<Statement> ParseBlock(List<Token> t, ref int i, bool untilEnd)
        {
            var statements = new List<Statement>();
            while (i < t.Count)
            {
                if (t[i].IsSymbol(";")) { i++; continue; }
                if (untilEnd && t[i].Is("END")) { i++; break; }
                Statement s = ParseStatement(t, ref i);
                if (s != null) statements.Add(s);
            }
            return statements;
        }

        static List<Statement> ParseBranch(List<Token> t, ref int i)
        {
            while (i < t.Count && t[i].IsSymbol(";")) i++;
            if (i < t.Count && t[i].Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"))))
            {
                i++;
                return ParseBlock(t, ref i, true);
            }
            var one = new List<Statement>();
            Statement s = ParseStatement(t, ref i);
            if (s != null) one.Add(s);
            return one;
        }

        static Statement ParseStatement(List<Token> t, ref int i)
        {
            Token first = t[i];
            if (first.Is("IF"))
            {
                i++;
                var statement = new IfStatement { Condition = new List<Token>() };
                int depth = 0;
                while (i < t.Count)
                {
                    if (t[i].IsSymbol("(")) depth++;
                    if (t[i].IsSymbol(")")) depth--;
                    if (depth == 0 && t[i].Kind == TokenKind.Word && StatementStarts.Contains(t[i].Text) && statement.Condition.Count > 0
                        && !(t[i].Is("SELECT") && statement.Condition.Count > 0 && statement.Condition.Last().IsSymbol("(")))
                        break;
                    statement.Condition.Add(t[i++]);
                }
                statement.Then = ParseBranch(t, ref i);
                while (i < t.Count && t[i].IsSymbol(";")) i++;
                if (i < t.Count && t[i].Is("ELSE")) { i++; statement.Else = ParseBranch(t, ref i); }
                return statement;
            }
            if (first.Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"))))
            {
                i++;
                var block = ParseBlock(t, ref i, true);
                var wrapper = new IfStatement { Condition = new List<Token> { new Token(TokenKind.Number, "1") }, Then = block };
                return wrapper;
            }
            if (first.Is("CREATE") && i + 1 < t.Count && (t[i + 1].Is("PROCEDURE") || t[i + 1].Is("PROC")))
            {
                int asAt = i + 2;
                while (asAt < t.Count && !t[asAt].Is("AS")) asAt++;
                var p = new CreateProcedureStatement
                {
                    Name = ProcedureName(t[i + 2].Text, t, i + 2),
                    Parameters = Join(t.GetRange(i + 3, Math.Max(0, asAt - i - 3))),
                    Body = Join(t.Skip(asAt + 1))
                };
                i = t.Count;
                return p;
            }
            if (first.Is("EXEC") || first.Is("EXECUTE"))
            {
                i++;
                var e = new ExecStatement();
                int nameStart = i;
                while (i + 1 < t.Count && t[i + 1].IsSymbol(".")) i += 2;
                e.Procedure = t[i].Text;
                i++;
                var current = new List<Token>();
                string argName = null;
                int depth = 0;
                while (i < t.Count && !(depth == 0 && (t[i].IsSymbol(";") || (t[i].Kind == TokenKind.Word && !t[i].Text.StartsWith("@") && StatementStarts.Contains(t[i].Text)))))
                {
                    if (t[i].IsSymbol("(")) depth++;
                    if (t[i].IsSymbol(")")) depth--;
                    if (depth == 0 && t[i].IsSymbol(","))
                    {
                        e.Arguments.Add(new KeyValuePair<string, List<Token>>(argName, current));
                        current = new List<Token>(); argName = null; i++;
                        continue;
                    }
                    if (current.Count == 0 && argName == null && t[i].Text.StartsWith("@") && i + 1 < t.Count && t[i + 1].IsSymbol("="))
                    {
                        argName = t[i].Text; i += 2;
                        continue;
                    }
                    current.Add(t[i++]);
                }
                if (current.Count > 0) e.Arguments.Add(new KeyValuePair<string, List<Token>>(argName, current));
                return e;
            }
            if (first.Is("USE"))
            {
                i += 2;
                return new UseStatement { Database = t[i - 1].Text };
            }

            var tokens = new List<Token>();
            int parens = 0, cases = 0;
            bool sawValues = false, sawSelect = false;
            while (i < t.Count)
            {
                Token k = t[i];
                if (tokens.Count > 0 && parens == 0 && cases == 0)
                {
                    if (k.IsSymbol(";")) break;
                    if (k.Kind == TokenKind.Word && StatementStarts.Contains(k.Text) && StartsNewStatement(tokens, k, sawValues, sawSelect)) break;
                }
                if (k.IsSymbol("(")) parens++;
                if (k.IsSymbol(")")) parens--;
                if (k.Is("CASE")) cases++;
                if (k.Is("END") && cases > 0) cases--;
                if (parens == 0 && k.Is("VALUES")) sawValues = true;
                if (parens == 0 && k.Is("SELECT") && tokens.Count > 0) sawSelect = true;
                tokens.Add(k);
                i++;
            }
            if (tokens.Count == 0) { i++; return null; }
            // SET, PRINT, DECLARE and RETURN statements are dropped here, so variables are never
            // assigned and nothing is printed or returned, unlike SQL Server, which runs them.
            if (tokens[0].Is("SET") || tokens[0].Is("PRINT") || tokens[0].Is("DECLARE") || tokens[0].Is("RETURN")) return null;
            if (tokens[0].Is("GO")) return null;
            return new SqlStatement { Tokens = tokens };
        }

        static bool StartsNewStatement(List<Token> current, Token k, bool sawValues, bool sawSelect)
        {
            Token first = current[0], previous = current[current.Count - 1];
            if (k.Is("SET")) return !first.Is("UPDATE");
            if (k.Is("END")) return true;
            if (k.Is("DELETE") || k.Is("UPDATE")) return !previous.Is("ON");
            if (k.Is("SELECT"))
            {
                if (previous.Is("UNION") || previous.Is("ALL") || previous.Is("EXCEPT") || previous.Is("INTERSECT") || previous.Is("AS")) return false;
                if (first.Is("INSERT")) return sawValues || sawSelect;
                if (first.Is("CREATE")) return false;
                return true;
            }
            return true;
        }

        static string ProcedureName(string name, List<Token> t, int at)
        {
            return t.Count > at + 2 && t[at + 1].IsSymbol(".") ? t[at + 2].Text : name;
        }

        // ---- rewriting ----------------------------------------------------------------------

        /// <summary>Rewrites one statement's tokens from T-SQL into SQLite.</summary>
        public static List<Token> Rewrite(List<Token> input)
        {
            var t = new List<Token>(input);
            bool isCreateTable = t.Count > 1 && t[0].Is("CREATE") && t[1].Is("TABLE");

            for (int i = 0; i < t.Count; i++)
            {
                Token k = t[i];
                // schema prefixes and table hints
                if ((k.Is("dbo") || (k.Kind == TokenKind.Quoted && k.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase))) && i + 1 < t.Count && t[i + 1].IsSymbol("."))
                { t.RemoveRange(i, 2); i--; continue; }
                if (k.Is("WITH") && i + 2 < t.Count && t[i + 1].IsSymbol("(") && t[i + 2].Is("NOLOCK"))
                { t.RemoveRange(i, 4); i--; continue; }
                if (k.Is("sys") && i + 2 < t.Count && t[i + 1].IsSymbol("."))
                { t[i] = new Token(TokenKind.Word, "sys_" + t[i + 2].Text); t.RemoveRange(i + 1, 2); continue; }
                if (k.Is("INFORMATION_SCHEMA") && i + 2 < t.Count && t[i + 1].IsSymbol("."))
                { t[i] = new Token(TokenKind.Word, "INFORMATION_SCHEMA_" + t[i + 2].Text.ToUpperInvariant()); t.RemoveRange(i + 1, 2); continue; }

                bool call = i + 1 < t.Count && t[i + 1].IsSymbol("(");
                if (call && (k.Is("GETDATE") || k.Is("GETUTCDATE") || k.Is("SYSDATETIME")))
                {
                    int close = Close(t, i + 1);
                    t.RemoveRange(i, close - i + 1);
                    // GETDATE and SYSDATETIME become text from SQLite's strftime in local time,
                    // not a datetime value as in SQL Server. %f gives seconds with three decimals,
                    // so SYSDATETIME loses its finer precision.
                    t.InsertRange(i, Tokenize(k.Is("GETUTCDATE") ? "strftime('%Y-%m-%d %H:%M:%f','now')" : "strftime('%Y-%m-%d %H:%M:%f','now','localtime')"));
                    continue;
                }
                if ((call && k.Is("SCOPE_IDENTITY")) || k.Is("@@IDENTITY"))
                {
                    if (call) t.RemoveRange(i + 1, Close(t, i + 1) - i);
                    t[i] = new Token(TokenKind.Word, "last_insert_rowid");
                    t.InsertRange(i + 1, new[] { new Token(TokenKind.Symbol, "("), new Token(TokenKind.Symbol, ")") });
                    continue;
                }
                if (call && k.Is("ISNULL")) { t[i] = new Token(TokenKind.Word, "IFNULL"); continue; }
                // SQLite's LENGTH counts characters including trailing spaces. SQL Server's LEN
                // ignores trailing spaces, and DATALENGTH counts bytes rather than characters.
                if (call && (k.Is("LEN") || k.Is("DATALENGTH"))) { t[i] = new Token(TokenKind.Word, "LENGTH"); continue; }
                if (call && k.Is("CHARINDEX"))
                {
                    List<List<Token>> args = Arguments(t, i + 1);
                    int close = Close(t, i + 1);
                    t.RemoveRange(i, close - i + 1);
                    // Only the first two arguments are passed on, so a third CHARINDEX argument is
                    // dropped. SQL Server would start the search at that position.
                    t.InsertRange(i, Call("INSTR", args[1], args[0]));
                    continue;
                }
                if (call && k.Is("CONVERT"))
                {
                    List<List<Token>> args = Arguments(t, i + 1);
                    int close = Close(t, i + 1);
                    t.RemoveRange(i, close - i + 1);
                    string type = Join(args[0]).ToLowerInvariant();
                    // A third CONVERT argument, the style, is never used, so the date and number
                    // formatting that SQL Server applies for a style does not happen here. A char
                    // target becomes substr cut to the given length, or to 30 when none is given,
                    // which matches SQL Server's default.
                    if (args.Count > 2 && (type.Contains("char")))
                    {
                        int length = 30;
                        int open = type.IndexOf('(');
                        if (open > 0) int.TryParse(type.Substring(open + 1).Trim(' ', ')'), out length);
                        t.InsertRange(i, Call("substr", args[1], new List<Token> { new Token(TokenKind.Number, "1") }, new List<Token> { new Token(TokenKind.Number, length.ToString()) }));
                    }
                    else
                    {
                        var cast = new List<Token> { new Token(TokenKind.Word, "CAST"), new Token(TokenKind.Symbol, "(") };
                        cast.AddRange(args[1]);
                        cast.Add(new Token(TokenKind.Word, "AS"));
                        cast.AddRange(args[0]);
                        cast.Add(new Token(TokenKind.Symbol, ")"));
                        t.InsertRange(i, cast);
                    }
                    i--;
                    continue;
                }
                if (call && k.Is("CAST"))
                {
                    int close = Close(t, i + 1);
                    int asAt = close - 1;
                    int depth = 0;
                    for (int j = close - 1; j > i + 1; j--)
                    {
                        if (t[j].IsSymbol(")")) depth++;
                        if (t[j].IsSymbol("(")) depth--;
                        if (depth == 0 && t[j].Is("AS")) { asAt = j; break; }
                    }
                    string type = Join(t.GetRange(asAt + 1, close - asAt - 1)).ToLowerInvariant();
                    string sqliteType = SqliteCastType(type);
                    t.RemoveRange(asAt + 1, close - asAt - 1);
                    if (sqliteType == null)
                    {
                        // CAST(x AS datetime) keeps the stored text as it is.
                        t.RemoveAt(asAt);
                        t[i] = new Token(TokenKind.Word, "");
                    }
                    else
                        t.Insert(asAt + 1, new Token(TokenKind.Word, sqliteType));
                    continue;
                }
                if (call && (k.Is("DATEADD") || k.Is("DATEDIFF")))
                {
                    List<List<Token>> args = Arguments(t, i + 1);
                    int close = Close(t, i + 1);
                    t.RemoveRange(i, close - i + 1);
                    // DATEADD uses SQLite date modifiers, which carry day overflow into the
                    // following month instead of clamping to the month's last day as SQL Server
                    // does. DATEDIFF divides the day difference by an average unit length and
                    // truncates, while SQL Server counts unit boundaries crossed, so results can
                    // differ by one.
                    t.InsertRange(i, DateFunction(k.Is("DATEADD"), Join(args[0]).ToLowerInvariant(), args[1], args[2]));
                    i--;
                    continue;
                }
                if (k.Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT")))
                {
                    var count = new List<Token>();
                    if (t[i + 1].IsSymbol("(")) { int close = Close(t, i + 1); count = t.GetRange(i + 2, close - i - 2); t.RemoveRange(i, close - i + 1); }
                    else { count.Add(t[i + 1]); t.RemoveRange(i, 2); }
                    int end = EndOfQuery(t, i);
                    var limit = new List<Token> { new Token(TokenKind.Word, "LIMIT") };
                    limit.AddRange(count);
                    t.InsertRange(end, limit);
                    i--;
                    continue;
                }
                if (k.IsSymbol("+") && i > 0 && i + 1 < t.Count && (t[i - 1].Kind == TokenKind.String || t[i + 1].Kind == TokenKind.String))
                { t[i] = new Token(TokenKind.Symbol, "||"); continue; }
            }

            if (t.Count > 0 && t[0].Is("SELECT")) QualifyOrderBy(t);
            if (t.Count > 1 && t[0].Is("INSERT") && !t[1].Is("INTO")) t.Insert(1, new Token(TokenKind.Word, "INTO"));
            // DELETE FROM leaves SQLite's AUTOINCREMENT counter as it was, whereas SQL Server's
            // TRUNCATE TABLE resets the identity to its seed.
            if (t.Count > 1 && t[0].Is("TRUNCATE") && t[1].Is("TABLE")) { t[0] = new Token(TokenKind.Word, "DELETE"); t[1] = new Token(TokenKind.Word, "FROM"); }
            if (isCreateTable) RewriteCreateTable(t);
            t.RemoveAll(x => x.Kind == TokenKind.Word && x.Text == "");
            return t;
        }

        /// <summary>
        /// The top-level select list, as lists of tokens per item (between SELECT and FROM).
        /// </summary>
        public static List<List<Token>> SelectList(List<Token> t)
        {
            var items = new List<List<Token>> { new List<Token>() };
            int depth = 0;
            for (int i = 1; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")")) depth--;
                if (depth == 0 && (t[i].Is("FROM") || t[i].Is("UNION") || t[i].Is("ORDER"))) break;
                if (depth == 0 && t[i].IsSymbol(",")) { items.Add(new List<Token>()); continue; }
                if (items.Count == 1 && items[0].Count == 0 && t[i].Is("DISTINCT")) continue;
                items[items.Count - 1].Add(t[i]);
            }
            return items;
        }

        /// <summary>
        /// SQL Server matches a bare ORDER BY name to a select-list item "x.NAME"; SQLite calls it
        /// ambiguous when several joined tables have the column, so the item's qualifier is added.
        /// </summary>
        static void QualifyOrderBy(List<Token> t)
        {
            int depth = 0, orderAt = -1;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")")) depth--;
                if (depth == 0 && t[i].Is("ORDER") && i + 1 < t.Count && t[i + 1].Is("BY")) orderAt = i + 2;
            }
            if (orderAt < 0) return;
            List<List<Token>> items = SelectList(t);
            for (int i = orderAt; i < t.Count; i++)
            {
                bool bare = t[i].Kind == TokenKind.Word && !t[i].Text.StartsWith("@") && (i + 1 == t.Count || !(t[i + 1].IsSymbol(".") || t[i + 1].IsSymbol("("))) && !t[i - 1].IsSymbol(".");
                if (!bare) continue;
                foreach (List<Token> item in items)
                {
                    if (item.Count == 3 && item[1].IsSymbol(".") && item[2].Text.Equals(t[i].Text, StringComparison.OrdinalIgnoreCase))
                    {
                        t.InsertRange(i, new[] { item[0], item[1] });
                        i += 2;
                        break;
                    }
                }
            }
        }

        static string SqliteCastType(string type)
        {
            if (type.StartsWith("datetime") || type.StartsWith("date") || type.StartsWith("smalldatetime")) return null;
            if (type.Contains("char") || type.Contains("text")) return "TEXT";
            if (type.Contains("int") || type == "bit") return "INTEGER";
            if (type.Contains("binary")) return "BLOB";
            return "REAL";
        }

        static List<Token> DateFunction(bool add, string unit, List<Token> a, List<Token> b)
        {
            var units = new Dictionary<string, string[]>
            {
                { "year", new[] { "years", "365.25" } }, { "yy", new[] { "years", "365.25" } }, { "yyyy", new[] { "years", "365.25" } },
                { "month", new[] { "months", "30.4375" } }, { "mm", new[] { "months", "30.4375" } }, { "m", new[] { "months", "30.4375" } },
                { "day", new[] { "days", "1" } }, { "dd", new[] { "days", "1" } }, { "d", new[] { "days", "1" } },
                { "hour", new[] { "hours", "0.041666666666666664" } }, { "hh", new[] { "hours", "0.041666666666666664" } },
                { "minute", new[] { "minutes", "0.00069444444444444447" } }, { "mi", new[] { "minutes", "0.00069444444444444447" } }, { "n", new[] { "minutes", "0.00069444444444444447" } },
                { "second", new[] { "seconds", "1.1574074074074073E-05" } }, { "ss", new[] { "seconds", "1.1574074074074073E-05" } }, { "s", new[] { "seconds", "1.1574074074074073E-05" } },
            };
            // A unit missing from this table throws KeyNotFoundException. This includes week,
            // quarter and millisecond, which SQL Server accepts.
            string[] u = units[unit];
            if (add)
                return Tokenize("strftime('%Y-%m-%d %H:%M:%f', " + Join(b) + ", (" + Join(a) + ") || ' " + u[0] + "')");
            return Tokenize("CAST((julianday(" + Join(b) + ") - julianday(" + Join(a) + ")) / " + u[1] + " AS INTEGER)");
        }

        static void RewriteCreateTable(List<Token> t)
        {
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")")) depth--;
                if (t[i].IsSymbol("(") && i + 2 < t.Count && t[i + 1].Is("max") && t[i + 2].IsSymbol(")")) { t.RemoveRange(i, 3); depth--; i--; continue; }
                if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) { t.RemoveAt(i); i--; continue; }
                if (t[i].Is("IDENTITY"))
                {
                    // Any seed and increment given to IDENTITY are discarded, so the AUTOINCREMENT
                    // column counts up by one from SQLite's own start instead of SQL Server's seed
                    // and step.
                    int end = i + 1 < t.Count && t[i + 1].IsSymbol("(") ? Close(t, i + 1) : i;
                    t.RemoveRange(i, end - i + 1);
                    // the column becomes SQLite's rowid: INTEGER PRIMARY KEY AUTOINCREMENT
                    int typeAt = i - 1;
                    t[typeAt] = new Token(TokenKind.Word, "INTEGER");
                    t.InsertRange(i, new[] { new Token(TokenKind.Word, "PRIMARY"), new Token(TokenKind.Word, "KEY"), new Token(TokenKind.Word, "AUTOINCREMENT") });
                    int j = i + 3;
                    while (j < t.Count && !(t[j].IsSymbol(",") || (t[j].IsSymbol(")") && depth == 1)))
                    {
                        if (t[j].Is("PRIMARY") && j + 1 < t.Count && t[j + 1].Is("KEY")) { t.RemoveRange(j, 2); continue; }
                        if (t[j].Is("NOT") && j + 1 < t.Count && t[j + 1].Is("NULL")) { t.RemoveRange(j, 2); continue; }
                        j++;
                    }
                    continue;
                }
                if (depth == 1 && t[i].Kind == TokenKind.Word && (t[i].Text.ToLowerInvariant().Contains("char") || t[i].Is("text") || t[i].Is("ntext")) && i > 0 && (t[i - 1].Kind == TokenKind.Word || t[i - 1].Kind == TokenKind.Quoted) && (t[i - 2].IsSymbol("(") || t[i - 2].IsSymbol(",")))
                {
                    int at = i + 1;
                    if (at < t.Count && t[at].IsSymbol("(")) at = Close(t, at) + 1;
                    t.InsertRange(at, new[] { new Token(TokenKind.Word, "COLLATE"), new Token(TokenKind.Word, "NOCASE") });
                    continue;
                }
                if (t[i].Is("DEFAULT") && i + 1 < t.Count && !t[i + 1].IsSymbol("(") && i + 2 < t.Count && t[i + 2].IsSymbol("("))
                {
                    int close = Close(t, i + 2);
                    t.Insert(close + 1, new Token(TokenKind.Symbol, ")"));
                    t.Insert(i + 1, new Token(TokenKind.Symbol, "("));
                }
            }
        }

        /// <summary>Index of the parenthesis that closes the one at open.</summary>
        public static int Close(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")") && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>The comma-separated arguments inside the parenthesis at open.</summary>
        public static List<List<Token>> Arguments(List<Token> t, int open)
        {
            var args = new List<List<Token>> { new List<Token>() };
            int close = Close(t, open), depth = 0;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")")) depth--;
                if (depth == 0 && t[i].IsSymbol(",")) { args.Add(new List<Token>()); continue; }
                args[args.Count - 1].Add(t[i]);
            }
            return args;
        }

        static List<Token> Call(string name, params List<Token>[] args)
        {
            var call = new List<Token> { new Token(TokenKind.Word, name), new Token(TokenKind.Symbol, "(") };
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0) call.Add(new Token(TokenKind.Symbol, ","));
                call.AddRange(args[i]);
            }
            call.Add(new Token(TokenKind.Symbol, ")"));
            return call;
        }

        /// <summary>Where the query that contains position at ends: its closing parenthesis or the end.</summary>
        static int EndOfQuery(List<Token> t, int at)
        {
            int depth = 0;
            for (int i = at; i < t.Count; i++)
            {
                if (t[i].IsSymbol("(")) depth++;
                if (t[i].IsSymbol(")") && --depth < 0) return i;
                if (depth == 0 && (t[i].Is("UNION") || t[i].Is("EXCEPT") || t[i].Is("INTERSECT"))) return i;
            }
            return t.Count;
        }

        /// <summary>
        /// Rewrites "(source) alias PIVOT (AGG(value) FOR column IN ([a], [b])) name" into a
        /// grouped select with one CASE aggregate per listed value. columnsOf gives the columns of
        /// the source query.
        /// </summary>
        public static List<Token> RewritePivot(List<Token> t, Func<List<Token>, List<string>> columnsOf)
        {
            int pivot = t.FindIndex(x => x.Is("PIVOT"));
            if (pivot < 0) return t;
            int sourceEnd = pivot - 1;
            while (sourceEnd > 0 && !t[sourceEnd].IsSymbol(")")) sourceEnd--;
            int depth = 0, sourceStart = sourceEnd;
            for (; sourceStart >= 0; sourceStart--)
            {
                if (t[sourceStart].IsSymbol(")")) depth++;
                if (t[sourceStart].IsSymbol("(") && --depth == 0) break;
            }
            List<Token> source = t.GetRange(sourceStart + 1, sourceEnd - sourceStart - 1);
            int open = pivot + 1, close = Close(t, open);
            List<Token> spec = t.GetRange(open + 1, close - open - 1);
            int forAt = spec.FindIndex(x => x.Is("FOR")), inAt = spec.FindIndex(x => x.Is("IN"));
            string aggregate = spec[0].Text;
            List<Token> valueTokens = spec.GetRange(2, forAt - 3);
            string valueColumn = Join(valueTokens);
            string pivotColumn = Join(spec.GetRange(forAt + 1, inAt - forAt - 1));
            List<string> values = Arguments(spec, inAt + 1).Select(a => a[0].Text).ToList();

            List<string> others = columnsOf(source).Where(c => !c.Equals(valueColumn, StringComparison.OrdinalIgnoreCase) && !c.Equals(pivotColumn, StringComparison.OrdinalIgnoreCase)).ToList();
            var select = new StringBuilder("( SELECT ");
            foreach (string c in others) select.Append("\"" + c + "\", ");
            select.Append(string.Join(", ", values.Select(v => aggregate + "(CASE WHEN " + pivotColumn + " = '" + v.Replace("'", "''") + "' THEN " + valueColumn + " END) AS \"" + v + "\"")));
            select.Append(" FROM ( " + Join(source) + " ) AS pivot_source");
            if (others.Count > 0) select.Append(" GROUP BY " + string.Join(", ", others.Select(c => "\"" + c + "\"")));
            select.Append(" )");

            var result = t.GetRange(0, sourceStart);
            result.AddRange(Tokenize(select.ToString()));
            result.AddRange(t.GetRange(close + 1, t.Count - close - 1));
            return result;
        }
    }
}
