// Stand-in for the SQLite kit the game was built with (SqliteDatabase, DataTable, DataRow,
// SqliteException), handing on to the NuGet package Microsoft.Data.Sqlite. The database file lives
// under Application.persistentDataPath and is made on first open from StreamingAssets/<name>.sql.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteException : Exception
{
    public SqliteException(string message, Exception inner) : base(message, inner) { }
}

public class DataRow : Dictionary<string, object>
{
    public new object this[string column]
    {
        get { object value; return TryGetValue(column, out value) ? value : null; }
        set { base[column] = value; }
    }
}

public class DataTable
{
    public List<string> Columns = new List<string>();
    public List<DataRow> Rows = new List<DataRow>();

    public DataRow this[int row] { get { return Rows[row]; } }

    public bool IsEmpty() { return Rows.Count == 0; }
}

public class SqliteDatabase
{
    private readonly string connectionString;

    public SqliteDatabase(string dbName)
    {
        string path = Path.Combine(Application.persistentDataPath, dbName);
        connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            ExecuteNonQuery(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, dbName + ".sql")));
        }
    }

    private T Run<T>(string query, Func<SqliteCommand, T> run)
    {
        try
        {
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                // the game quotes its values with double quotes: let SQLite read them as strings
                SQLitePCL.raw.sqlite3_db_config(connection.Handle, 1013, 1, out int dml);
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    return run(command);
                }
            }
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new SqliteException(e.Message, e);
        }
    }

    public void ExecuteNonQuery(string query)
    {
        Run(query, command => command.ExecuteNonQuery());
    }

    public DataTable ExecuteQuery(string query)
    {
        return Run(query, command =>
        {
            DataTable table = new DataTable();
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i));
                while (reader.Read())
                {
                    DataRow row = new DataRow();
                    for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    table.Rows.Add(row);
                }
            }
            return table;
        });
    }
}
