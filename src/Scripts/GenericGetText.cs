using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script is attached to a Generic object. It imports the text from a given table and allows the data to be called from other scripts.
/// </summary>
public class GenericGetText : MonoBehaviour {
	public string TextFileName; //The name of the text file to be imported
	public int StartFromThisColumn; //The index of the first column that the text is imported from. 
	public int NumberOfColumns; //The number of columns to be imported.
	public string path; //The path to be used to look up the file.
	public string[][] text; //The text that has been imported.
	string appname; //the name of the current section to navigate the file paths
	FramingSave save;
	/// <summary>
	/// Reads the text file for the selected language into a list, drops the header row and stores the rest as an array.
	/// </summary>
	public virtual void Start () {
		save = GameObject.Find ("Save Object").GetComponent <FramingSave>();
		List <string[]> rowData = new List<string[]> ();
		Debug.LogError (save.languageSelected);
		// The file path is TextSystem/<selected language>/<TextFileName>.
		rowData.AddRange (SheetReader.ReadSheet ("TextSystem/" + save.languageSelected + "/" + TextFileName, StartFromThisColumn, NumberOfColumns, 0)); 
		// The first row is the header. RemoveAt throws if the sheet returned no rows.
		rowData.RemoveAt (0);
		text = rowData.ToArray ();
	}
	
}
