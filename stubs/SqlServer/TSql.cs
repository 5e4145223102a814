// Stand-in for SQL Server (not the real product): rewrites the T-SQL forms that LINQ to SQL emits
// for the data access object's statements into PostgreSQL - bracketed names, TOP, CONVERT and
// SCOPE_IDENTITY - and splits a batch into its statements.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        private static readonly Regex StatementStart = new Regex(@"(?:\r?\n\s*\r?\n|;)\s*(?=(?:SELECT|INSERT|UPDATE|DELETE)\b)", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);

        public static IEnumerable<string> Rewrite(string batch)
        {
            foreach (string part in StatementStart.Split(batch))
            {
                string statement = part.Trim();
                if (statement.Length == 0)
                {
                    continue;
                }
                yield return RewriteStatement(statement);
            }
        }

        private static string RewriteStatement(string sql)
        {
            sql = Regex.Replace(sql, @"\[([^\]]+)\]", "\"$1\"");
            sql = Regex.Replace(sql, @"SCOPE_IDENTITY\(\)", "lastval()", RegexOptions.IgnoreCase);
            sql = Convert(sql);
            Match top = Top.Match(sql);
            if (top.Success)
            {
                sql = "SELECT" + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            }
            return sql;
        }

        /// <summary>CONVERT(type, expression) becomes CAST(expression AS type).</summary>
        private static string Convert(string sql)
        {
            int at;
            while ((at = IndexOfWord(sql, "CONVERT(")) >= 0)
            {
                int open = at + "CONVERT".Length;
                int depth = 0, comma = -1, close = -1;
                for (int i = open; i < sql.Length && close < 0; i++)
                {
                    if (sql[i] == '(') depth++;
                    else if (sql[i] == ')') { depth--; if (depth == 0) close = i; }
                    else if (sql[i] == ',' && depth == 1 && comma < 0) comma = i;
                }
                string type = sql.Substring(open + 1, comma - open - 1).Trim();
                string expression = sql.Substring(comma + 1, close - comma - 1).Trim();
                sql = sql.Substring(0, at) + "CAST(" + expression + " AS " + PostgresType(type) + ")" + sql.Substring(close + 1);
            }
            return sql;
        }

        private static int IndexOfWord(string sql, string word)
        {
            Match match = Regex.Match(sql, @"\b" + Regex.Escape(word), RegexOptions.IgnoreCase);
            return match.Success ? match.Index : -1;
        }

        private static string PostgresType(string type)
        {
            string name = Regex.Match(type, @"^\w+").Value.ToLowerInvariant();
            switch (name)
            {
                case "int": return "integer";
                case "bigint": return "bigint";
                case "smallint": case "tinyint": return "smallint";
                case "bit": return "boolean";
                case "datetime": case "datetime2": case "smalldatetime": return "timestamp";
                case "float": case "real": return "double precision";
                case "decimal": case "numeric": case "money": return "numeric";
                default: return "text";
            }
        }
    }
}
