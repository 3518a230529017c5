using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the lines of the selected language's text sheet, reading it again when the language changes.
/// </summary>
public class TextManager : MonoBehaviour
{
    private static string language;
    private static Dictionary<string, string> lines = new Dictionary<string, string>();

    public string GetLine(int lineNo)
    {
        return GetText(lineNo);
    }

    /// <summary>
    /// Rows are keyed by their first cell, and the header row is skipped. The sheet is reloaded
    /// only when the save object's languageSelected changes. An unknown line number gives an empty
    /// string.
    /// </summary>
    public static string GetText(int lineNo)
    {
        string selected = GameObject.Find("Save Object").GetComponent<FramingSave>().languageSelected;
        if (selected != language)
        {
            lines.Clear();
            foreach (string[] row in SheetReader.ReadSheet("TextSystem/" + selected + "/Text", 0, 2, 1))
            {
                // When keys repeat, the later row wins.
                lines[row[0]] = row[1];
            }
            language = selected;
        }
        string line;
        return lines.TryGetValue(lineNo.ToString(), out line) ? line : string.Empty;
    }
}
