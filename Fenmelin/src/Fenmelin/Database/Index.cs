/*
 * Holds a set of key column names and turns them into a SQL where clause with numbered parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Fenmelin.Database
{
    public class Index
    {
        public HashSet<string> Columns = new HashSet<string>();

        public Index(params string[] columns)
        {
            foreach (var column in columns)
            {
                Columns.Add(column);
            }
        }

        public String BuildWhereClause()
        {
            return BuildWhereClause(0);
        }

        public String BuildWhereClause(int startingParameter)
        {
            StringBuilder output = new StringBuilder();
            String separator = "";
            output.Append(" where ");
            foreach (var column in Columns)
            {
                output.Append(separator).Append(column).Append(" = @").Append(startingParameter++);
                separator = " and ";
            }
            return output.ToString();
        }
    }
}
