/// <summary>
/// A line of the selected language's text sheet.
/// </summary>
[System.Serializable]
public class TextRef
{
    public int line;
    public string code;
}
