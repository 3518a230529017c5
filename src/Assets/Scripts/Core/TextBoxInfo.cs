using TMPro;
using UnityEngine;

[System.Serializable]
public class ColourPairs {
    /// <summary>
    /// Defaults are grey text, 153/255 = 0.6, on a white box.
    /// </summary>
    public Color textColour = new Color32(153, 153, 153, 255);
    public Color boxColour = new Color32(255, 255, 255, 255);
}

[System.Serializable]
public class ImageReplacer {
    public Sprite image;
    public string code;
}

[System.Serializable]
public class TextBoxInfo {
    /// <summary>
    /// Ignored when overrideString is not empty.
    /// </summary>
    public TextRef lineNumber; //line number to get the text from
    [Tooltip("Anything here will override the text ref")]
    public string overrideString;

    [Tooltip("Only used if Override is chosen as the Preset")]
    public ColourPairs colours; //tool tips colours
    [Tooltip("The text to speech choice")]
    public bool useTTS=false;

    public Vector3 pos = Vector3.zero; //location to spawn
    /// <summary>
    /// Text shrinks to fit maxBoxSize but never exceeds this size.
    /// </summary>
    public int maxFontSize = 7; //maximum font size, font size will shrink to fit but not go above this
    public Vector2 maxBoxSize = new Vector2(8, 5); //max box size before text shrinks
    [Tooltip("How much the box is padded around the text")]
    public Vector2 buffer = new Vector2(0.5f, 0.5f); //how much bigger is the box around the text
    [Tooltip("How much the outline sticks out beyond the box")]
    public float outlineAmmount = 0.1f; //the outline ammount
    [Tooltip("The distance from the chosen anchor point to the chosen spawn position")]
    public Vector2 offset = Vector2.zero;//offset from set position
    public Presets presetColours = Presets.Tutorial; //preset colours to use, will override colours
    [Tooltip("The anchor point of the box")]
    public TextAlignmentOptions boxAllignment = TextAlignmentOptions.Center; //the point of the box to anchor at
    public TextAlignmentOptions textAllignment = TextAlignmentOptions.Center; //repositions the text inside the box so you can anchor off it too
    /// <summary>
    /// Corner of the box where the text-to-speech listen button sits.
    /// </summary>
    public TextAlignmentOptions listenButtonPos = TextAlignmentOptions.TopRight;
}
