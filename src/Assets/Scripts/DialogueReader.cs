/*
 * Loads the dialogue and glossary sheets of the language saved on the Save Object into two lists.
 * Start finds FramingSave and turns its languageSelected into an index of English, French and
 * Dutch for GetAllText. GetAllText appends to the lists, so calling it again adds the rows a
 * second time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the dialogue and the glossary of the selected language.
/// </summary>
public class DialogueReader : MonoBehaviour
{
    public List<string[]> glossary = new List<string[]>();
    public List<string[]> allInteractions = new List<string[]>();
    public GameObject audioGO;
    public int lineNumber;

    //English 0, French 1, Dutch 2
    private static readonly string[] languages = { "English", "French", "Dutch" };

    void Start()
    {
        FramingSave save = GameObject.Find("Save Object").GetComponent<FramingSave>();
        GetAllText(System.Array.IndexOf(languages, save.languageSelected));
    }

    public void GetAllText(int lang)
    {
        allInteractions.AddRange(SheetReader.ReadSheet("TextSystem/" + languages[lang] + "/Dialogue", 0, 2, 1));
        glossary.AddRange(SheetReader.ReadSheet("TextSystem/" + languages[lang] + "/Glossary", 0, 2, 1));
    }
}
