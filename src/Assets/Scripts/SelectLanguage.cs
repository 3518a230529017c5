/*
 * A click on a language entry uses its sibling index as the language number. The dialogue reader's
 * texts are cleared and reloaded, the first three siblings are recoloured to mark the choice, the
 * entry's object name is saved, and every TextItem gets a "Changelanguage" message.
 */
using UnityEngine;
using TMPro;

public class SelectLanguage : MonoBehaviour
{
    private FramingSave save;
    private DialogueReader reader;

    public Color selected;
    public Color unselected;

    // Start is called before the first frame update
    void Start()
    {
        save = GameObject.Find("Save Object").GetComponent<FramingSave>();
        reader = GameObject.Find("Dialogue Camera").GetComponent<DialogueReader>();   
    }

    void SetLanguage(int lang)
    {
        reader.glossary.Clear();
        reader.allInteractions.Clear();
        reader.GetAllText(lang);

        for(int i = 0; i < 3; i++)
        {
            transform.parent.transform.GetChild(i).GetComponent<TextMeshPro>().color = unselected;
        }
        // The index must be 0 to 2 for the reset loop above to cover it.
        transform.parent.transform.GetChild(lang).GetComponent<TextMeshPro>().color = selected;
        save.languageSelected = transform.parent.transform.GetChild(lang).gameObject.name;
        foreach(TextItem item in FindObjectsOfType<TextItem>())
        {
            item.SendMessage("Changelanguage");
        }
    }

    void OnMouseDown() 
    {
        SetLanguage(transform.GetSiblingIndex());
    }
}
