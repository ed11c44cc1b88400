/*
 * Builds SQL command strings from a table name and optional header, value, WHERE and ORDER BY
 * settings held in properties. Callers set the properties, then call one Format method. Each
 * method logs an error and returns null when a setting it needs is missing. Values and clauses are
 * pasted into the text as given, so any quoting must already be in the strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * Used to create different SQL language queries.
 * */
public class SQLFormater : IFormater {

	/**
	 * Set when creating a new SQL query.
	 * Cannot be empty.
	 * */
	public string _tableName{
		get;
		set;
	}

	/**
	 * The name of the columns that will
	 * be set for this table.
	 * */
	public List<string> _columnHeaders{
		get;
		set;
	}

	public bool _orderAscending{
		get;
		set;
	}

	public string _whereClause{
		get;
		set;
	}

	/**
	 * Which columns to order results by.
	 * */
	public List<string> _orderByColumn{
		get;
		set;
	}

	/**
	 * Which values to be set in the INSERT command.
	 * */
	public List<string> _values{
		get;
		set;
	}

	/// <summary>
	/// Only the table name is set here; the list properties stay null until assigned or until
	/// AddHeader creates the header list.
	/// </summary>
	public SQLFormater(string table)
	{
		_tableName = table;
	}

	public string FormatSelect ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name set");
			return null;
		}

		string command = "SELECT ";

		// With no headers the query selects every column, e.g. "SELECT * FROM t".
		if (_columnHeaders == null || _columnHeaders.Count < 1) {
			command += "*";
		} 
		else{
			foreach (string s in _columnHeaders) {
				command += s;
				// A comma follows every header but the last, so [id, name] gives "id, name".
				if (_columnHeaders.IndexOf (s) < _columnHeaders.Count-1) {
					command += ", ";
				}
			}
		}
		command += string.Format (" FROM {0}", _tableName);

		if (_whereClause != null && _whereClause.CompareTo(string.Empty) != 0) {
			command += string.Format (" WHERE {0}", _whereClause);
		}

		if (_orderByColumn != null && _orderByColumn.Count > 0) {
			// Each column gets a leading space, and one direction applies to the whole list, e.g.
			// [score, name] with _orderAscending false gives " ORDER BY score,  name DESC".
			command += " ORDER BY";
			foreach(string s in _orderByColumn){
				command += string.Format(" {0}", s);
				if (_orderByColumn.IndexOf(s) < _orderByColumn.Count -1){
					command += ", ";
				}
			}
			if (_orderAscending) {
				command += " ASC";
			}
			else{
				command += " DESC";
			}
		}
		return command;
	}

	public string FormatInsert ()
	{
		if (_tableName == null || _tableName.CompareTo(string.Empty) == 0) {
			Debug.LogError ("No table set");
			return null;
		}
		string headers = string.Empty;
		string value = " VALUES (";

		string command = string.Format ("INSERT INTO {0}", _tableName);

		// Values are required even when headers are set; an empty list makes no command.
		if (_values == null || _values.Count < 1) {
			Debug.LogError ("No values set");
			return null;
		}

		// Without headers the values fill the table's columns in order, e.g. ["1", "'a'"] gives
		// "INSERT INTO t VALUES (1, 'a')", and a null entry becomes the keyword null.
		if (_columnHeaders == null || _columnHeaders.Count < 1) {
			for (int i=0; i<_values.Count; i++) {
				value += _values[i] == null ? "null" : _values[i];
				if(i != _values.Count -1){
					value += ", ";
				}
			}
		} 
		else {
			// Each header pairs with the value at the same index, e.g. "INSERT INTO t(id, name)
			// VALUES (1, 'a')".
			if (_columnHeaders.Count != _values.Count) {
				Debug.LogError ("Headers and Value must be of the same size");
				return null;
			}

			headers = "(";

			for(int i=0; i<_columnHeaders.Count; i++){
				headers += _columnHeaders[i];
				if(_values[i] == null)
				{
					value += "null";
				}
				else
					value += _values[i];
				if(i != _columnHeaders.Count -1){
					headers += ", ";
					value += ", ";
				}
			}

			headers += ") ";
		}
		value += ")";
		command += (headers + value);

		return command;
	}

	public string FormatUpdate ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name set");
			return null;
		}
	
		// Assignments pair headers and values by index, so both lists must be set and equal in
		// length.
		if (_columnHeaders == null || _values == null || _columnHeaders.Count != _values.Count) {
			Debug.LogError ("Headers and Values must be set to the same size");
			return null;
		}

		string command = string.Format ("UPDATE {0} SET ", _tableName);
		foreach (string s in _columnHeaders) {
			command += string.Format ("{0} = {1}", s, _values [_columnHeaders.IndexOf (s)]);
			if (_columnHeaders.IndexOf (s) < _columnHeaders.Count - 1) {
				command += ", ";
			}
		}
		if (_whereClause != null && _whereClause.CompareTo (string.Empty) != 0) {
			command += string.Format (" WHERE {0}", _whereClause);
		}
		return command;
	}

	public string FormatDelete ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name");
			return null;
		}

		string command = string.Format ("DELETE FROM {0}", _tableName);
		// Without a WHERE clause the command deletes every row.
		if (_whereClause != null && _whereClause.CompareTo (string.Empty) != 0) {
			command += string.Format (" WHERE {0}", _whereClause);
		}
		return command;

	}

	public string FormatDrop ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name set");
			return null;
		}
		string command = string.Format ("DROP TABLE {0}", _tableName);
		return command;
	}

	public string FormatCreateTable ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name");
			return null;
		}

		if (_columnHeaders == null || _columnHeaders.Count < 1) {
			Debug.LogError ("No columns were set");
			return null;
		}

		string command = string.Format ("CREATE TABLE {0} (", _tableName);
		foreach (string s in _columnHeaders) {
			// Every column is created as TEXT with a null default, e.g. [id] gives "CREATE TABLE t
			// (id TEXT DEFAULT (null))".
			command += s + " TEXT DEFAULT (null)";
			if (_columnHeaders.IndexOf (s) < _columnHeaders.Count - 1) {
				command += ", ";
			}
		}
		command += ")";
		return command;
	}

	public string FormatAlterTableName (string newTableName)
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name");
			return null;
		}
			
		if (newTableName == null || newTableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("New table name not set.");
			return null;
		}

		// Only builds the text; _tableName keeps the old name for later commands.
		string command = string.Format ("ALTER TABLE {0} RENAME TO {1}", _tableName, newTableName);
		return command;
	}

	public string FormatPragma ()
	{
		if (_tableName == null || _tableName.CompareTo (string.Empty) == 0) {
			Debug.LogError ("No table name");
			return null;
		}

		string command = string.Format ("PRAGMA table_info({0});", _tableName);
		return command;
	}

	/**
	 * @Param name of the header to add.
	 * Adds an individual header,
	 * if some exist.
	  * */
	public void AddHeader (string head)
	{
		// A null list is created on first use, after logging an error.
		if (_columnHeaders == null) {
			Debug.LogError ("There are no headers.\nCreating a new list.");
			_columnHeaders = new List<string> ();
		}
		_columnHeaders.Add (head);
	}

	/**
	 * Removes the given header from the headers collection.
	 * */
	public void RemoveHeader (string head)
	{
		// List.Remove deletes only the first matching header.
		_columnHeaders.Remove (head);

	}
}
