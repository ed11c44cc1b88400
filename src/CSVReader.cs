using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

using System.Collections;

/// <summary>
/// CVSReader.
/// Parses CSV (comma seperated values) text into lists of values.
/// </summary>
public class CSVReader : MonoBehaviour
{
	/// <summary>
	/// Reads a CSV string, parses it into a usable format.
	/// </summary>
	/// <param name="csvText">input object to parse.</param>
	/// <returns>a list of lines.</returns>
	public static IEnumerator<List<string>> CsvEnumerat(string csvText)
	{
		string[] lines;
		if (csvText.Contains("\r\n"))
		{
			lines = csvText.Split("\n"[0]);
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = lines[i].TrimEnd('\r');
			}
		}
		else if (csvText.Contains("\r"))
		{
			lines = csvText.Split("\r"[0]);
		}
		else
		{
			lines = csvText.Split("\n"[0]);
		}
			
		float temp;
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = SplitCsvLine(lines[i]);
			List<string> lineValues = new List<string>();
			for (int j = 0; j < row.Length; j++)
			{
				if (row[j].CompareTo(string.Empty) == 0 && row.Length <= 1)
				{
					break;
				}

				if (float.TryParse(row[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp))
				{
					lineValues.Add(row[j]);
				}
				else
				{
					if (row[j] == "null" || row[j] == "NULL")
					{
						lineValues.Add("null");
					}
					else if (row[j].Contains("\""))
					{
						lineValues.Add(row[j]);
					}
					else
					{
						lineValues.Add(string.Format("\"{0}\"", row[j]));
					}
				}
			}
			yield return lineValues;
		}
	}

	/// <summary>
	/// Split a single line to parameters, factoring in quotation marks
	/// </summary>
	/// <param name="line">the line to split</param>
	/// <returns>the columns as per line</returns>
	public static string[] SplitCsvLine(string line)
	{
		List<string> result = SplitCsvLine3(line);
		return result.ToArray();
	}
	
	public static List<string> SplitCsvLine2(string s)
	{
		List<string> result = new List<string>();
		int delimiterIndex;
		int startIndex = 0;
		int inQuotes = 0;
		for(delimiterIndex = 0; delimiterIndex < s.Length; delimiterIndex++)
		{
			switch(s[delimiterIndex])
			{
			case ',':
				if((inQuotes & 1) == 0)
				{
					result.Add(s.Substring(startIndex, delimiterIndex - startIndex));
					startIndex = delimiterIndex + 1;
				}
				break;
			case '"':
			case '\'':
				inQuotes++; break;
			}
		}
		result.Add(s.Substring(startIndex));
		return result;
	}

	public static List<string> SplitCsvLine3(string line)
	{
		List<string> result = Regex.Split(line, @"[\t,](?=(?:[^""]|""[^""]*"")*$)").Select(s => Regex.Replace(s.Replace(@"""""", @""""), @"^""|""$", string.Empty)).ToList();
		return result;
	}

	/// <summary>
	/// Logs the contents of a parsed list.
	/// </summary>
	/// <param name="list">the list to log.</param>
	public static void DebugOutputList(List<List<string>> list)
	{
		string text = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			text += "line number " + i + ":\n{";
			foreach (string s in list[i])
			{
				text += string.Format("{0}, ", s);
			}
			text += "}\n";
		}
		
		Debug.Log(text);
	}
}
