using UnityEngine;

/// <summary>
/// Gives the lines of the selected language's text sheet, reading it again when the language changes.
/// </summary>
public class TextManager : MonoBehaviour
{
    private static string language;
    private static string[][] lines;

    public string GetLine(int lineNo)
    {
        return GetText(lineNo);
    }

    public static string GetText(int lineNo)
    {
        string selected = GameObject.Find("Save Object").GetComponent<FramingSave>().languageSelected;
        if (selected != language)
        {
            lines = SheetReader.ReadSheet("TextSystem/" + selected + "/Text", 0, 1, 0);
            language = selected;
        }
        if (lineNo < 0 || lineNo >= lines.Length)
        {
            return string.Empty;
        }
        return lines[lineNo][0];
    }
}
