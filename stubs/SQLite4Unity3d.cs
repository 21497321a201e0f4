// Stands in for the SQLite4Unity3d library: a small table-class mapper over Microsoft.Data.Sqlite
// (table = class name, columns = public get/set properties, values always bound as parameters).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    // Thrown when a statement fails.
    public class SQLiteException : Exception
    {
        /// <summary>
        /// Holds only a message and the inner exception, whereas SQLite4Unity3d's exception also
        /// carries the SQLite result code.
        /// </summary>
        public SQLiteException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class SQLiteConnection
    {
        private SqliteConnection connection;
        private SqliteTransaction transaction;

        public SQLiteConnection(string databasePath)
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false }.ToString());
            connection.Open();
        }

        // Every row of the table named after T, mapped onto T's properties by column name.
        public List<T> Table<T>() where T : new()
        {
            // Reads every row at once into a list, unlike SQLite4Unity3d, whose Table<T>() returns
            // a query that runs only when enumerated.
            List<T> rows = new List<T>();
            Dictionary<string, PropertyInfo> columns = Columns(typeof(T)).ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
            Run("SELECT * FROM \"" + typeof(T).Name + "\"", new object[0], command =>
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo property;
                            if (columns.TryGetValue(reader.GetName(i), out property) && !reader.IsDBNull(i))
                            {
                                property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType));
                            }
                        }
                        rows.Add(row);
                    }
                }
                return 0;
            });
            return rows;
        }

        public int Insert(object obj)
        {
            // Writes the key column too, whereas SQLite4Unity3d leaves out an [AutoIncrement]
            // primary key so the database assigns it.
            PropertyInfo[] columns = Columns(obj.GetType());
            string sql = "INSERT INTO \"" + obj.GetType().Name + "\" (" + string.Join(",", columns.Select(p => "\"" + p.Name + "\""))
                + ") VALUES (" + string.Join(",", columns.Select(p => "?")) + ")";
            return Execute(sql, columns.Select(p => p.GetValue(obj)).ToArray());
        }

        // Writes every column of the row whose [PrimaryKey] property matches.
        public int Update(object obj)
        {
            PropertyInfo[] columns = Columns(obj.GetType());
            // Without a [PrimaryKey] property, First throws InvalidOperationException here, where
            // SQLite4Unity3d throws NotSupportedException.
            PropertyInfo key = columns.First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            PropertyInfo[] others = columns.Where(p => p != key).ToArray();
            string sql = "UPDATE \"" + obj.GetType().Name + "\" SET " + string.Join(",", others.Select(p => "\"" + p.Name + "\" = ?"))
                + " WHERE \"" + key.Name + "\" = ?";
            return Execute(sql, others.Select(p => p.GetValue(obj)).Append(key.GetValue(obj)).ToArray());
        }

        // Commits when the action returns; rolls back and rethrows when it throws.
        public void RunInTransaction(Action action)
        {
            // SQLite4Unity3d nests these calls through savepoints, while here a single transaction
            // field serves one level.
            transaction = connection.BeginTransaction();
            try
            {
                action();
                transaction.Commit();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
            finally
            {
                transaction.Dispose();
                transaction = null;
            }
        }

        // Runs one statement; each '?' takes the next argument.
        public int Execute(string query, params object[] args)
        {
            return Run(query, args, command => command.ExecuteNonQuery());
        }

        public void Close()
        {
            connection.Dispose();
        }

        private int Run(string query, object[] args, Func<SqliteCommand, int> body)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = NameParameters(query);
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                }
                try
                {
                    return body(command);
                }
                catch (SqliteException e)
                {
                    throw new SQLiteException(e.Message, e);
                }
            }
        }

        // Turns each '?' outside quotes into @p0, @p1, ... so the arguments bind by position.
        private static string NameParameters(string query)
        {
            StringBuilder sql = new StringBuilder();
            char quote = '\0';
            int next = 0;
            foreach (char c in query)
            {
                if (quote == '\0' && (c == '\'' || c == '"'))
                {
                    quote = c;
                }
                else if (c == quote)
                {
                    quote = '\0';
                }
                if (quote == '\0' && c == '?')
                {
                    sql.Append("@p").Append(next++);
                }
                else
                {
                    sql.Append(c);
                }
            }
            return sql.ToString();
        }

        private static PropertyInfo[] Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();
        }
    }
}
