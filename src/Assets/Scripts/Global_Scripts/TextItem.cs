/*
 * Fills this object's TextMeshPro with line lineNo from the TextManager on a GameObject named
 * "TextManager". It adds the component if that object lacks one, or creates the object if none
 * exists. An object created here is kept across scene loads. Nothing happens when use is false or
 * lineNo is -1.
 */
using UnityEngine;
using TMPro;

public class TextItem : MonoBehaviour
{
    public string code;
    public bool use = true;
    public int lineNo = -1;

    void OnEnable()
    {
        if (use && lineNo != -1)
            if (GameObject.Find("TextManager") != null)
            {
                TextManager textMan = GameObject.Find("TextManager").GetComponent<TextManager>();
                if (textMan == null)
                {
                    // A component added to an existing object is not marked to survive scene
                    // loads. Only an object created below is marked that way.
                    textMan = (TextManager)GameObject.Find("TextManager").AddComponent(typeof(TextManager));
                    GetComponent<TextMeshPro>().text = textMan.GetLine(lineNo);
                }
                else
                    GetComponent<TextMeshPro>().text = textMan.GetLine(lineNo);
            }
            else
            {
                GameObject obj = new GameObject("TextManager");
                TextManager textMan = obj.AddComponent<TextManager>();
                GetComponent<TextMeshPro>().text = textMan.GetLine(lineNo);
                DontDestroyOnLoad(obj);
            }


    }

    /// <summary>
    /// Running OnEnable again re-reads lineNo from the TextManager and refreshes the shown text.
    /// </summary>
    void Changelanguage()
    {
        OnEnable();
    }
}
