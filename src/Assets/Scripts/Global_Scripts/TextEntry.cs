/*
 * An editable TextMeshPro field driven by mouse and keyboard polling in Update. The real content
 * lives in text. mesh.text is only a display copy, which may hold asterisks, a '|' cursor wrapped
 * in alpha tags, or a mark tag around the selection. The cursor and the selection anchor are both
 * kept as distances from the end of text, so the cursor's index is text.Length - pos, and pos
 * equal to highPos means nothing is selected. Switch gives the field focus and clears it on the
 * fields in otherText. A BlinkingLine coroutine runs while the field is selected and restores the
 * plain display when focus is lost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TextEntry : MonoBehaviour
{
    /// <summary>
    /// plain accepts newlines on Enter. singleLine and password submit on Enter instead, and
    /// password shows one asterisk per character.
    /// </summary>
    public enum fieldType { plain, singleLine, password };
    public fieldType type;
    private TextMeshPro mesh;
    /// <summary>
    /// Stays true until the first key other than Tab or Enter is pressed while selected. Until then
    /// the mesh keeps whatever it showed at start instead of text.
    /// </summary>
    private bool defaultText = true;
    public string text;
    /// <summary>
    /// Applied when Enter inserts a newline, when pasting and when typing. Text set from outside is
    /// not checked.
    /// </summary>
    public int characterLimit;
    public bool selected = false;
    /// <summary>
    /// Name of the method sent via SendMessage to scriptContainer, with text as its argument, when
    /// Enter is pressed in a singleLine or password field.
    /// </summary>
    public string function;
    public GameObject scriptContainer;
    /// <summary>
    /// Receives focus on Tab. It also receives focus on Enter when scriptContainer is null.
    /// </summary>
    public TextEntry linkedText = null;
    private int pos = 0; // distance from last character and the position of the cursor
    private int highPos = 0; // used for highlighting
    /// <summary>
    /// Null when no blink coroutine is running, so Update starts at most one at a time.
    /// </summary>
    private Coroutine blink = null;
    public TextEntry[] otherText;
    /// <summary>
    /// Set to -0.1 while Backspace is up, so the first frame Backspace is held sees a value at or
    /// below zero and deletes at once. After that it deletes every 0.1 s while the key is held.
    /// </summary>
    private float delTimer;
    /// <summary>
    /// Time of the last accepted mouse press. It sets the 0.25 s double-click window and the 0.1 s
    /// delay before a drag starts.
    /// </summary>
    float timeOfClick;
    /// <summary>
    /// Keys pressed within 0.01 s of gaining focus are ignored. This means a Tab that moves focus
    /// in this frame is not handled again by the newly focused field.
    /// </summary>
    float whenSelected;
    void Start()
    {
        mesh = GetComponent<TextMeshPro>();
        if (mesh == null)
        {
            Debug.LogError("TextEntry missing a mesh");
        }
    }

    void Update()
    {
        // Mouse handling does not check selected, so every field reacts to a press anywhere near
        // its text.
        if (Input.GetMouseButtonDown(0))
        {
            // FindNearestCharacter can return -1 when there is nothing to hit. Max(charPos, 0)
            // keeps the characterInfo lookup in range.
            int charPos = TMP_TextUtilities.FindNearestCharacter(mesh, Input.mousePosition, Camera.main, true);
            TMP_CharacterInfo character = mesh.textInfo.characterInfo[Mathf.Max(charPos, 0)];
            Vector3 closestPoint = character.bottomLeft + (character.topRight - character.bottomLeft) / 2;
            // Giving the character centre the camera's z makes the distance checks below ignore
            // depth.
            closestPoint.z = Camera.main.transform.position.z;
            // A press to the right of a character's centre places the cursor after that character.
            if (closestPoint.x < Camera.main.ScreenToWorldPoint(Input.mousePosition).x)
            {
                charPos += 1;
            }
            // While the mesh shows a '|' cursor, every character after it sits one index later in
            // the mesh than in text. Example: text "abc" with the cursor after 'a' shows "a|bc". A
            // press on 'c' finds index 3, which is past 1, so it becomes 2, the index of 'c' in
            // text.
            if (mesh.text.Contains("|") && charPos > text.Length - pos) charPos -= 1;
            charPos = Mathf.Clamp(charPos, 0, text.Length);
            // Presses more than 1.5 world units from the nearest character are ignored.
            if (Vector3.Distance(closestPoint, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < 1.5)
            {
                // This is a double click: within 0.25 s of the last press, within 3 characters of
                // the current cursor, and on a non-space character. It selects the whole word.
                if ((Time.timeSinceLevelLoad - timeOfClick < 0.25f) && (Mathf.Abs(pos - (text.Length - charPos)) < 3) && charPos < text.Length && text[charPos] != ' ')
                {
                    timeOfClick = Time.timeSinceLevelLoad;
                    // Example: for text "hi there" and a press on 'e' at index 5, the bounds are
                    // (3, 7), highPos becomes 5 and pos becomes 0. That selects indices 3 to 8,
                    // which is "there".
                    int2 bounds = WordLimits(charPos);
                    highPos = text.Length - bounds.x;
                    pos = text.Length - (bounds.y + 1);

                    int i = Mathf.Min(text.Length - pos, text.Length - highPos);
                    int j = Mathf.Max(text.Length - pos, text.Length - highPos);
                    if (type == fieldType.password)
                    {
                        // Asterisk makes mesh.text as long as text, so the same i and j can cut
                        // the asterisks.
                        Asterisk();
                        mesh.text = mesh.text.Substring(0, i) + "<mark=#0000FF33>" + mesh.text.Substring(i, j - i) + "</mark>" + mesh.text.Substring(j);
                    }
                    else
                    {
                        mesh.text = text.Substring(0, i) + "<mark=#0000FF33>" + text.Substring(i, j - i) + "</mark>" + text.Substring(j);
                    }
                }
                else
                {
                    // A single press places the cursor, clears the selection and shows the cursor
                    // in its transparent phase. The glyph stays in the layout, so the index
                    // correction above keeps working.
                    timeOfClick = Time.timeSinceLevelLoad;
                    pos = text.Length - charPos;
                    highPos = pos;
                    if (type == fieldType.password)
                    {
                        Asterisk();
                        mesh.text = mesh.text.Substring(0, text.Length - pos) + "<alpha=#00>|<alpha=#FF>" + mesh.text.Substring(text.Length - pos);
                    }
                    else
                    {
                        mesh.text = text.Substring(0, text.Length - pos) + "<alpha=#00>|<alpha=#FF>" + text.Substring(text.Length - pos);
                    }
                }
            }
        }
        else if (Input.GetMouseButton(0) && Time.timeSinceLevelLoad - timeOfClick > 0.1f)
        {
            int charPos = TMP_TextUtilities.FindNearestCharacter(mesh, Input.mousePosition, Camera.main, true);
            TMP_CharacterInfo character = mesh.textInfo.characterInfo[Mathf.Max(charPos, 0)];
            Vector3 closestPoint = character.bottomLeft + (character.topRight - character.bottomLeft) / 2;
            closestPoint.z = Camera.main.transform.position.z;
            if (closestPoint.x < Camera.main.ScreenToWorldPoint(Input.mousePosition).x)
            {
                charPos += 1;
            }
            if (mesh.text.Contains("|") && charPos > text.Length - pos) charPos -= 1;
            charPos = Mathf.Clamp(charPos, 0, text.Length);
            if ((pos != (text.Length - charPos)) && Vector3.Distance(closestPoint, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < 1.5)
            {
                pos = text.Length - charPos;
                if (pos != highPos)
                {
                    int i = Mathf.Min(text.Length - pos, text.Length - highPos);
                    int j = Mathf.Max(text.Length - pos, text.Length - highPos);
                    if (type == fieldType.password)
                    {
                        Asterisk();
                        mesh.text = mesh.text.Substring(0, i) + "<mark=#0000FF33>" + mesh.text.Substring(i, j - i) + "</mark>" + mesh.text.Substring(j);
                    }
                    else
                    {
                        mesh.text = text.Substring(0, i) + "<mark=#0000FF33>" + text.Substring(i, j - i) + "</mark>" + text.Substring(j);
                    }
                }
            }
        }
        // Backspace is handled here, separately from the other keys, so that it repeats while
        // held.
        if (selected && Input.GetKey(KeyCode.Backspace) && text.Length > 0)
        {
            delTimer += Time.deltaTime;

            if (delTimer > 0.1f || delTimer <= 0)
            {
                delTimer = 0.0f;

                if (pos <= text.Length)
                {
                    if (pos == highPos)
                    {
                        // With no selection, this removes the character just before the cursor.
                        // Example: for "abc" with pos 1 the result is "ac". When the cursor is at
                        // the start, the Clamp turns -1 into 0 and the text is unchanged.
                        text = text.Substring(0, Mathf.Clamp(text.Length - pos - 1, 0, 9999)) + text.Substring(text.Length - pos);
                    }
                    else
                    {
                        RemoveHighlighted();
                    }

                    if (type == fieldType.password)
                    {
                        Asterisk();
                    }
                    else
                    {
                        mesh.text = text;
                    }
                }
            }
        }
        else
        {
            delTimer = -0.1f;
        }


        if (selected && Input.anyKeyDown && Time.timeSinceLevelLoad - whenSelected > 0.01f)
        {
            // Tab and Enter do not replace the initial display.
            if (defaultText && !Input.GetKeyDown(KeyCode.Tab) && !Input.GetKeyDown(KeyCode.KeypadEnter) && !Input.GetKeyDown(KeyCode.Return))
            {
                mesh.text = text;
            }
            defaultText = false;

            if (Input.GetKeyDown(KeyCode.Tab) && linkedText != null)
            {
                linkedText.Switch();
            }
            else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (type == fieldType.password || type == fieldType.singleLine)
                {
                    // Deselecting makes BlinkingLine leave its loop and redraw the plain text.
                    pos = 0;
                    highPos = 0;
                    selected = false;
                    mesh.text = mesh.text.Replace("|", string.Empty);
                    if (scriptContainer != null)
                    {
                        // DontRequireReceiver means a missing method name raises no error.
                        scriptContainer.SendMessage(function, text, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (linkedText != null)
                    {
                        linkedText.Switch();
                    }
                }
                else
                {
                    // In a plain field, Enter inserts a newline at the cursor and then cuts text
                    // from the end to characterLimit. Example: with limit 5, "abcde" and the
                    // cursor after 'b', the text becomes "ab\ncde" and then "ab\ncd".
                    text = text.Substring(0, text.Length - pos) + '\n' + text.Substring(text.Length - pos);
                    text = text.Substring(0, Mathf.Clamp(text.Length, 0, characterLimit));
                    mesh.text = text;
                }
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
            {
                // pos counts from the end, so Left increases it (toward the start) and Right
                // decreases it. Both stop at the ends.
                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    if (pos < text.Length)
                    {
                        pos += 1;
                    }
                }
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    if (pos > 0)
                    {
                        pos -= 1;
                    }
                }
                // Without Shift, the selection collapses onto the cursor. The tags are stripped so
                // the mesh is as long as text again, and a visible '|' is put in at the cursor.
                if (!Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.LeftShift))
                {
                    highPos = pos;
                    if (type == fieldType.password)
                    {
                        Asterisk();
                    }
                    else
                    {
                        mesh.text = mesh.text.Replace("|", string.Empty).Replace("<alpha=#00><alpha=#FF>", string.Empty).Replace("<mark=#0000FF33>", string.Empty).Replace("</mark>", string.Empty);
                    }
                    mesh.text = mesh.text.Substring(0, mesh.text.Length - pos) + '|' + mesh.text.Substring(mesh.text.Length - pos);
                }
                else
                {
                    int i = Mathf.Min(text.Length - pos, text.Length - highPos);
                    int j = Mathf.Max(text.Length - pos, text.Length - highPos);
                    if (type == fieldType.password)
                    {
                        Asterisk();
                        mesh.text = mesh.text.Substring(0, i) + "<mark=#0000FF33>" + mesh.text.Substring(i, j - i) + "</mark>" + mesh.text.Substring(j);
                    }
                    else
                    {
                        mesh.text = text.Substring(0, i) + "<mark=#0000FF33>" + text.Substring(i, j - i) + "</mark>" + text.Substring(j);
                    }
                }
            }
            else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.V))
            {
                // A paste first replaces any selection, then inserts at the cursor and cuts the
                // whole text to characterLimit from the end. Example: with limit 6, pasting "xyz"
                // at the end of "abcd" gives "abcdxyz", which becomes "abcdxy".
                RemoveHighlighted();
                string textToPaste = GUIUtility.systemCopyBuffer;
                text = (text.Substring(0, text.Length - pos) + textToPaste + text.Substring(text.Length - pos)).Substring(0, Mathf.Clamp(text.Length + textToPaste.Length, 0, characterLimit));
                if (type == fieldType.password)
                {
                    Asterisk();
                }
                else
                {
                    mesh.text = text;
                }
            }
            else if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.C) && pos != highPos)
            {
                int i = Mathf.Min(text.Length - pos, text.Length - highPos);
                int j = Mathf.Max(text.Length - pos, text.Length - highPos);
                GUIUtility.systemCopyBuffer = text.Substring(i, j - i);
            }
            else
            {
                // Backspace is handled above. Input.inputString holds the characters typed this
                // frame.
                if (!Input.GetKey(KeyCode.Backspace) && Input.inputString.Length > 0)
                {
                    RemoveHighlighted();
                    // Only as many typed characters as still fit are kept. Example: with limit 10,
                    // 8 characters present and "xyz" typed, only "xy" is inserted.
                    text = text.Substring(0, text.Length - pos) + Input.inputString.Substring(0, Mathf.Clamp(characterLimit - text.Length, 0, Input.inputString.Length)) + text.Substring(text.Length - pos);
                    // Typed '|' characters are dropped, because the display code treats a '|' in
                    // the mesh as the cursor.
                    text = text.Replace("|", string.Empty);
                    if (type == fieldType.password)
                    {
                        Asterisk();
                    }
                    else
                    {
                        mesh.text = text;
                    }
                }
            }
        }

        if (selected && blink == null)
        {
            blink = StartCoroutine(BlinkingLine());
        }
    }

    /// <summary>
    /// Deleting the span [i, j) puts the cursor at i. Its distance from the new end equals the
    /// smaller of pos and highPos. Example: for "abcdef" with pos 1 and highPos 4, i is 2 and j is
    /// 5, the text becomes "abf", and pos 1 puts the cursor before 'f'.
    /// </summary>
    void RemoveHighlighted() // Removes highlighted area
    {
        if (pos != highPos)
        {
            int i = Mathf.Min(text.Length - pos, text.Length - highPos);
            int j = Mathf.Max(text.Length - pos, text.Length - highPos);
            pos = Mathf.Min(pos, highPos);
            highPos = pos;
            text = text.Substring(0, i) + text.Substring(j);
            mesh.text = text;
        }
    }

    /// <summary>
    /// Builds one '*' per character of text, so the mesh keeps the same length as text for the
    /// index arithmetic elsewhere.
    /// </summary>
    void Asterisk()
    {
        mesh.text = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            mesh.text += '*';
        }
    }

    /// <summary>
    /// Every 0.5 s, alternates a visible '|' with a transparent one at the cursor. It only draws a
    /// cursor while nothing is selected, so a highlight is not overwritten. Clearing blink at the
    /// end lets the next selection start a new coroutine.
    /// </summary>
    IEnumerator BlinkingLine()
    {
        while (selected)
        {
            if (pos == highPos)
            {
                if (type == fieldType.password)
                {
                    Asterisk();
                    mesh.text = mesh.text.Substring(0, text.Length - pos) + '|' + mesh.text.Substring(text.Length - pos);
                }
                else
                {
                    mesh.text = text.Substring(0, text.Length - pos) + '|' + text.Substring(text.Length - pos);
                }
            }
            yield return new WaitForSeconds(0.5f);
            if (selected)
            {
                if (pos == highPos)
                {
                    if (type == fieldType.password)
                    {
                        Asterisk();
                        mesh.text = mesh.text.Substring(0, text.Length - pos) + "<alpha=#00>|<alpha=#FF>" + mesh.text.Substring(text.Length - pos);
                    }
                    else
                    {
                        mesh.text = text.Substring(0, text.Length - pos) + "<alpha=#00>|<alpha=#FF>" + text.Substring(text.Length - pos);
                    }
                }
                yield return new WaitForSeconds(0.5f);
            }
        }
        if (type == fieldType.password)
        {
            Asterisk();
        }
        else
        {
            mesh.text = text;
        }
        blink = null;
    }

    private class int2
    {
        public int x, y;
        public int2(int X, int Y)
        {
            x = X;
            y = Y;
        }
    }

    /// <summary>
    /// Grows outward from charPos while the neighbouring character is not a space. It returns
    /// inclusive indices of the word's first and last characters. Callers only pass positions with
    /// charPos &lt; text.Length.
    /// </summary>
    int2 WordLimits(int charPos)
    {
        int lowBound = charPos;
        int highBound = charPos;

        while (lowBound > 0 && text[lowBound - 1] != ' ')
        {
            lowBound--;
        }
        while (highBound < text.Length-1 && text[highBound + 1] != ' ')
        {
            highBound++;
        }

        return new int2(Mathf.Clamp(lowBound, 0, 9999), Mathf.Clamp(highBound, 0, 9999));
    }

    /// <summary>
    /// Clears selected on every field in otherText and then selects this one. The timestamp lets
    /// Update ignore the key that caused the switch.
    /// </summary>
    public void Switch()
    {
        for (int i = 0; i < otherText.Length; i++)
        {
            otherText[i].selected = false;
        }
        selected = true;
        whenSelected = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Unity calls this when this object's collider is clicked, so a click gives the field focus.
    /// </summary>
    private void OnMouseDown()
    {
        Switch();
    }
}
