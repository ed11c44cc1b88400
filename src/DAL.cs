using UnityEngine;

using System.Collections.Generic;

public class DAL : MonoBehaviour 
{
	public static string dbName = "AB_v1";
	private static SqliteDatabase sqlDB;
	
	/// <summary>
	/// Awake this instance.
	/// Must have the lib in the project for connecting to the data base via singletons.
	/// </summary>
	private void Awake()
	{
		if (dbName.CompareTo(string.Empty) != 0)
		{
			sqlDB = new SqliteDatabase(dbName);
		}
		else
		{
			Debug.LogError("You must set a name for the DB");
		}
	}
	
	/// <summary>
	/// Determines if table is exist
	/// </summary>
	/// <returns><c>true</c> if table exist; otherwise, <c>false</c>.</returns>
	/// <param name="tableData">the table data to check.</param>
	public static bool IsTableExist(IFormater tableData)
	{
		string sql = tableData.FormatPragma();
		
		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format pragma");
			return false;
		}

		try
		{
			DataTable result = sqlDB.ExecuteQuery(sql);
			return !result.IsEmpty();
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("Cuaght an error while checking if the table exists\n{0}\nError...", e));
			return false;
		}
	}
	
	public static List<string> GetTableHeaders(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return null;
		}

		DataTable headers = Select(tableData);
		if (headers == null)
		{
			Debug.LogError("Error while getting headers");
			return null;
		}

		List<string> result = headers.Columns;
		
		return result;
	}
	
	/// <summary>
	/// Inserts new line in table
	/// </summary>
	/// <returns><c>true</c> if row inserted; otherwise, <c>false</c>.</returns>
	/// <param name="tableData">the table to insert.</param>
	public static bool Insert(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}
		
		string sql = tableData.FormatInsert();

		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while formatin Insert");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("{0} exception caught", e));
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Update the specified tableData.
	/// </summary>
	/// <param name="tableData">the sqlData that needs to be update.</param>
	public static bool Update(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}

		string sql = tableData.FormatUpdate();

		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while formatin Update");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("{0} exception caught", e));
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns the query select requested
	/// </summary>
	/// <returns>the query store inside a data table.</returns>
	/// <param name="tableData">the required properties.</param>
	public static DataTable Select(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return null;
		}
		
		string sql = tableData.FormatSelect();
		
		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Select");
			return null;
		}

		DataTable result = null;
		try
		{
			result = sqlDB.ExecuteQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("Cannot Select.\n{0} exception caught.", e));
			return null;
		}

		return result;
	}
	
	public static DataTable Select(string selectSQL)
	{
		DataTable result = null;
		try
		{
			result = sqlDB.ExecuteQuery(selectSQL);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("Cannot Select.\n{0} exception caught.", e));
			return null;
		}
		
		return result;
	}
	
	/// <summary>
	/// Deleted the specified table.
	/// </summary>
	/// <param name="tableData">the table to delete.</param>
	public static bool Delete(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}

		string sql = tableData.FormatDelete();

		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Delete");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("Cannot Delete.\n{0} exception caught.", e));
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Deletes the specified table.
	/// </summary>
	/// <param name="tableData">the table.</param>
	public static bool DropTable(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}

		string sql = tableData.FormatDrop();

		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Drop");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("cuaght an error\n{0}\nWhile droping table", e));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Creates the table, if not already created with the specified property.
	/// </summary>
	/// <param name="tableData">the table to create.</param>
	public static bool CreateTable(IFormater tableData)
	{
		if (IsTableExist(tableData))
		{
			Debug.LogError(string.Format("the table {0} alredy exists", tableData._tableName));
			return false;
		}

		string sql = tableData.FormatCreateTable();

		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Create");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("Cuaght an error\n{0}\nWhile creating table", e));
			return false;
		}

		return true;
	}

	public static bool AlterTableName(IFormater tableData, string newTableName)
	{
		if (!IsTableExist(tableData))
		{
			Debug.LogError("Cannot alter table, table not exist");
			return false;
		}

		string sql = tableData.FormatAlterTableName(newTableName);
		
		if (sql == null || sql.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Alter");
			return false;
		}

		try
		{
			sqlDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException e)
		{
			Debug.LogError(string.Format("SQLite exception while altering\n{0}\n\nException cuaght", e));
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Frees the SQL query. for running any query you want.
	/// </summary>
	/// <returns>The SQL query.</returns>
	/// <param name="sql">the sql query to run.</param>
	public static DataTable FreeSQLQuery(string sql)
	{
		return sqlDB.ExecuteQuery(sql);
	}
	
	/// <summary>
	/// Frees the SQLnon query. for running any non select query you want. careful: no exceptions were handled with this method.
	/// </summary>
	/// <param name="sql">the sql query to run.</param>
	public static void FreeSQLNonQuery(string sql)
	{
		sqlDB.ExecuteNonQuery(sql);
	}
}
