using UnityEngine;

using System;
using System.Collections.Generic;

public class LoadCsvToDB : MonoBehaviour 
{
	/// <summary>
	/// Parsses the and inserts to dat abase.
	/// this methods expect a csv object (textAsset)
	/// </summary>
	/// <returns><c>0</c>, the only sucess value.</returns>
	/// <returns><c>-1</c>, no lines in csv.</returns>
	/// <returns><c>-2</c>, could not create the new table.</returns>
	/// <returns><c>-3</c>, could not delete old table.</returns>
	/// <returns><c>-4</c>, could not inserted values to the new table.</returns>
	/// <returns><c>-5</c>, the old table was deleted, but the new one could not be renamed.</returns>
	/// <param name="csvText">the csv File result.</param>
	/// <param name="tableName">the name of the containg table.</param>
	/// <param name="withHeaders">if the csv includes headers</param>
	public static int ParseAndInsert(string csvText, string tableName, bool withHeaders = true)
	{
		IEnumerator<List<string>> csv = CSVReader.CsvEnumerat(csvText);
		bool hasRow = csv.MoveNext();

		if (csv == null || csv.Current == null)
		{
			Debug.LogError("No lines in csv!!");
			return -1;
		}

		SQLFormater currentTableProperties = new SQLFormater(tableName);

		if (!withHeaders)
		{
			currentTableProperties._columnHeaders = DAL.GetTableHeaders(currentTableProperties);
		}
		else
		{
			currentTableProperties._columnHeaders = csv.Current;
			hasRow = csv.MoveNext();
		}
		
		IFormater newTableProperties = GenerateNewTable(currentTableProperties);
		if (newTableProperties == null)
		{
			Debug.LogError("Table was not created successfully");
			return -2;
		}

		do
		{
			if (!hasRow || csv.Current.Count <= 0)
			{
				break;
			}
			else
			{
				newTableProperties._values = csv.Current;
				if (!DAL.Insert(newTableProperties))
				{
					Debug.LogError(string.Format("Error while Inserting value to the new table"));
					return -4;
				}
			}
		}
		while (csv.MoveNext());
		
		if (DAL.DropTable(currentTableProperties))
		{
			if (!DAL.AlterTableName(newTableProperties, currentTableProperties._tableName))
			{
				Debug.LogError(string.Format("The table {0} was deleted, but was unable to rename {1}", currentTableProperties._tableName, newTableProperties._tableName));
				return -5;
			}
		}
		else
		{
			Debug.LogError("Unable to delete table " + tableName);
			return -3;
		}

		return 0;
	}

	/// <summary>
	/// Generates the new table.
	/// </summary>
	/// <returns><c>new table if created, null if fails</c>, the only sucess value.</returns>
	/// <param name="tableData">the table properties.</param>
	private static IFormater GenerateNewTable(IFormater tableData)
	{
		DateTime now = DateTime.UtcNow;
		
		string tableName = string.Format("{0}_{1}", tableData._tableName, now.Millisecond);
		
		SQLFormater newTableData = new SQLFormater(tableName);
		
		newTableData._columnHeaders = tableData._columnHeaders;

		if (DAL.CreateTable(newTableData))
		{
			Debug.Log(string.Format("Created {0} successfully", tableData._tableName));
			return newTableData;
		}
		
		Debug.LogError("Unable to create table");
		return null;
	}
}
