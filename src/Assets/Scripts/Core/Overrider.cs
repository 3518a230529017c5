/// <summary>
/// Overrides a text box's own text to speech choice.
/// </summary>
public enum Overrider
{
    None,
    Always,
    Never
}
