/*
 * Stands in for sqlite-net's (SQLite4Unity3d) SQLiteConnection, doing the work through
 * Microsoft.Data.Sqlite. Rows map to classes by [Table] and [Column] (else the class and property
 * names); Insert writes an [AutoIncrement] [PrimaryKey] back, Update and Delete go by the primary
 * key. Every value goes into the SQL as a parameter; Execute's "?" marks become parameters too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : IDisposable
    {
        private class ColumnMap
        {
            public string Name;
            public PropertyInfo Property;
            public bool AutoIncrement;
        }

        private class TableMap
        {
            public string Name;
            public List<ColumnMap> Columns;
            public ColumnMap Key;
        }

        private static readonly Dictionary<Type, TableMap> _maps = new Dictionary<Type, TableMap>();

        private readonly SqliteConnection _connection;
        private SqliteTransaction _transaction;

        public SQLiteConnection(string databasePath)
        {
            var builder = new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false };
            _connection = new SqliteConnection(builder.ToString());
            _connection.Open();
        }

        /// <summary>
        /// sqlite-net's Table&lt;T&gt; returns a TableQuery&lt;T&gt; that runs only when enumerated
        /// and can turn Where and OrderBy into SQL; this stub reads every row of the table into a
        /// list at the call.
        /// </summary>
        public IEnumerable<T> Table<T>() where T : new()
        {
            var map = GetMap(typeof(T));
            var rows = new List<T>();
            using (var command = NewCommand("SELECT * FROM \"" + map.Name + "\"", new object[0]))
            using (var reader = command.ExecuteReader())
            {
                var columns = new ColumnMap[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    var name = reader.GetName(i);
                    columns[i] = map.Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                }
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] != null && !reader.IsDBNull(i))
                        {
                            var type = columns[i].Property.PropertyType;
                            // Convert.ChangeType throws for enum and Nullable<> property types,
                            // which sqlite-net reads into such properties.
                            columns[i].Property.SetValue(row, Convert.ChangeType(reader.GetValue(i), type, CultureInfo.InvariantCulture));
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public int Insert(object obj)
        {
            var map = GetMap(obj.GetType());
            var columns = map.Columns.Where(c => !c.AutoIncrement).ToList();
            var sql = "INSERT INTO \"" + map.Name + "\" (" + string.Join(", ", columns.Select(c => "\"" + c.Name + "\"")) +
                      ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            int count = Run(sql, columns.Select(c => c.Property.GetValue(obj)).ToArray());
            if (map.Key != null && map.Key.AutoIncrement)
            {
                using (var command = NewCommand("SELECT last_insert_rowid()", new object[0]))
                {
                    map.Key.Property.SetValue(obj, Convert.ChangeType(command.ExecuteScalar(), map.Key.Property.PropertyType));
                }
            }
            return count;
        }

        public int Update(object obj)
        {
            var map = GetKeyedMap(obj.GetType());
            var columns = map.Columns.Where(c => c != map.Key).ToList();
            var sql = "UPDATE \"" + map.Name + "\" SET " + string.Join(", ", columns.Select((c, i) => "\"" + c.Name + "\" = @p" + i)) +
                      " WHERE \"" + map.Key.Name + "\" = @p" + columns.Count;
            var values = columns.Select(c => c.Property.GetValue(obj)).ToList();
            values.Add(map.Key.Property.GetValue(obj));
            return Run(sql, values.ToArray());
        }

        public int Delete(object obj)
        {
            var map = GetKeyedMap(obj.GetType());
            return Run("DELETE FROM \"" + map.Name + "\" WHERE \"" + map.Key.Name + "\" = @p0", new[] { map.Key.Property.GetValue(obj) });
        }

        public void BeginTransaction()
        {
            _transaction = _connection.BeginTransaction();
        }

        public void Commit()
        {
            // With no transaction open this throws, whereas sqlite-net's Commit then does nothing.
            _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
        }

        public void Rollback()
        {
            // Like Commit, this throws when no transaction is open, whereas sqlite-net's Rollback
            // then does nothing.
            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
        }

        /// Runs sql with args bound to its "?" marks in order; with no args it may hold many statements.
        public int Execute(string sql, params object[] args)
        {
            return Run(args.Length > 0 ? NameMarks(sql) : sql, args);
        }

        public void Close()
        {
            _transaction?.Dispose();
            _transaction = null;
            _connection.Dispose();
        }

        public void Dispose()
        {
            Close();
        }

        private int Run(string sql, object[] values)
        {
            using (var command = NewCommand(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private SqliteCommand NewCommand(string sql, object[] values)
        {
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _transaction;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        // Turns each "?" outside quotes into @p0, @p1, ... in order.
        private static string NameMarks(string sql)
        {
            var result = new StringBuilder();
            char quote = '\0';
            int index = 0;
            foreach (var c in sql)
            {
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    result.Append("@p" + index++);
                    continue;
                }
                result.Append(c);
            }
            return result.ToString();
        }

        private static TableMap GetKeyedMap(Type type)
        {
            var map = GetMap(type);
            if (map.Key == null)
            {
                throw new NotSupportedException(type.Name + " has no [PrimaryKey]");
            }
            return map;
        }

        private static TableMap GetMap(Type type)
        {
            lock (_maps)
            {
                if (!_maps.TryGetValue(type, out var map))
                {
                    var table = type.GetCustomAttribute<TableAttribute>();
                    map = new TableMap { Name = table != null ? table.Name : type.Name };
                    map.Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.CanWrite)
                        .Select(p => new ColumnMap
                        {
                            Name = p.GetCustomAttribute<ColumnAttribute>()?.Name ?? p.Name,
                            Property = p,
                            AutoIncrement = p.IsDefined(typeof(AutoIncrementAttribute))
                        }).ToList();
                    map.Key = map.Columns.FirstOrDefault(c => c.Property.IsDefined(typeof(PrimaryKeyAttribute)));
                    _maps[type] = map;
                }
                return map;
            }
        }
    }
}
