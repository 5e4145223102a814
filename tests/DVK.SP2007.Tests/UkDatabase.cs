/*
 * Static helpers that run SQL directly against the UK database in PostgreSQL, through a fixed
 * local connection string. Execute returns the affected row count and Rows returns each result row
 * as a column-name dictionary. Each call opens and disposes its own connection.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace DVK.SP2007.Tests
{
    /// <summary>Plays the DVK Universal Client's part with SQL on the UK database in PostgreSQL.</summary>
    public static class UkDatabase
    {
        public const string Postgres = "Host=127.0.0.1;Port=55432;Database=uk;Username=postgres";

        public static void Clear()
        {
            // Recipients are deleted before messages and messages before organisations, child rows
            // first.
            Execute("DELETE FROM dbo.dhl_message_recipient; DELETE FROM dbo.dhl_message; DELETE FROM dbo.dhl_organization");
        }

        public static int Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Postgres))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position to parameters named p0, p1 and so on; null is sent
                    // as DBNull, because AddWithValue cannot take a plain null.
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                return command.ExecuteNonQuery();
            }
        }

        public static List<Dictionary<string, object>> Rows(string sql, params object[] values)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (NpgsqlConnection connection = new NpgsqlConnection(Postgres))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        for (int c = 0; c < reader.FieldCount; c++)
                        {
                            // Database NULL becomes a C# null in the dictionary, so callers can
                            // compare against null rather than DBNull.
                            row[reader.GetName(c)] = reader.IsDBNull(c) ? null : reader.GetValue(c);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}
