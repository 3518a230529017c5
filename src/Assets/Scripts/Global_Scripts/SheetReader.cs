/*
 * Loads a tab-separated text asset from Resources and cuts out a rectangular block of cells,
 * starting at a given row and column. ReadSheet returns one string array per row read. PrintSheet
 * reads the same block and logs each row on one line.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class SheetReader : MonoBehaviour 
{
	public static string[][] ReadSheet(string path, int column, int noColumns, int row)
	{
		List<string> lines = new List<string> ();
		// The path is relative to a Resources folder. A missing asset is only logged, which leaves
		// lines empty.
		TextAsset dataSheet = Resources.Load<TextAsset>(path);

		if (dataSheet != null)
		{
			using (StreamReader reader = new StreamReader (new MemoryStream(dataSheet.bytes)))
			{
				while (!reader.EndOfStream)
				{
					lines.Add (reader.ReadLine ());
				}
			}
		}
		else
		{
			Debug.Log ("Wrong path: " + path);
		}



		// A start row equal to the line count passes this check and yields a zero-length array.
		// With no asset, any row above zero ends here.
		if (row > lines.Count)
		{
			Debug.Log (lines.Count);
			Debug.LogError ("Start row greater than total rows!");
			return new string [][] { };
		}
		string [][] returnLines = new string[lines.Count - row][];


		for (int i = row; i < lines.Count; i++)
		{

			// Example: with column 1 and noColumns 2, each row keeps words[1] and words[2].
			string[] words = lines [i].Split('\t');

			// The first short row cuts the result down to the rows already filled. Later rows are
			// dropped even if they are long enough.
			if (words.Length < column + noColumns)
			{
				Debug.LogError ("Fewer columns than you want to read! Row: " + i);
				System.Array.Resize (ref returnLines, i - row);
				return returnLines;
			}

			returnLines [i - row] = new string[noColumns];
			for (int j = 0; j < noColumns; j++)
			{
				returnLines [i - row] [j] = words [column + j];
			}
		}

		return returnLines;
	}

	public static void PrintSheet(string path, int column, int noColumns, int row)
	{
		string[][] sheet = ReadSheet (path, column, noColumns, row);
		for (int i = 0; i < sheet.Length; i++)
		{
			string line = string.Empty;
			for (int j = 0; j < sheet[i].Length; j++)
			{
				line += sheet[i][j] + "   ";
			}
			Debug.Log (line);
		}
	}
}
