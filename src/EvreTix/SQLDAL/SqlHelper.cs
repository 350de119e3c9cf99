/*
 * Runs parameterised SQL against a SQLite file, opening a fresh connection for each call and
 * closing it when that call ends. Values are bound by position as @p0, @p1 and so on, so a query
 * must number its parameters in the order the arguments are passed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web.Hosting;
using Mono.Data.Sqlite;

namespace EvreTix.SQLDAL
{
    public static class SqlHelper
    {
        public static int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SqliteConnection conn = Open())
            {
                return CreateCommand(conn, sql, values).ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string sql, params object[] values)
        {
            using (SqliteConnection conn = Open())
            {
                return CreateCommand(conn, sql, values).ExecuteScalar();
            }
        }

        public static List<T> ExecuteList<T>(string sql, Func<IDataRecord, T> read, params object[] values)
        {
            // Rows are copied into the list before the reader and connection close, so read must
            // not keep the record it is given.
            List<T> list = new List<T>();
            using (SqliteConnection conn = Open())
            using (IDataReader reader = CreateCommand(conn, sql, values).ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(read(reader));
                }
            }
            return list;
        }

        private static SqliteConnection Open()
        {
            // The file path comes from the DataFile app setting mapped through HostingEnvironment,
            // so this needs a hosted web application.
            SqliteConnection conn = new SqliteConnection("Data Source=" + HostingEnvironment.MapPath(ConfigurationManager.AppSettings["DataFile"]));
            conn.Open();
            return conn;
        }

        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                // Guids are bound in their string form, which is why readers parse IDs back with
                // new Guid(GetString); null becomes DBNull below.
                object value = values[i] is Guid ? values[i].ToString() : values[i];
                cmd.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
