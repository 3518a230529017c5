/// <summary>
/// The colour presets of a text box; the tool tip shows sprite (preset - 1) before the text.
/// </summary>
public enum Presets
{
    Custom,
    Error,
    ToolTip,
    Tutorial,
    Question
}
