/*
 * Drives the login screen. Update turns key presses into text for a username field and a password
 * field. It keeps the real strings in inputText and mirrors them into the TextMeshPro fields,
 * showing the password as asterisks, while BlinkingLine draws a "|" cursor pos characters from the
 * end. Login checks both strings, starts the Spinner animation and hands the credentials to the
 * FramingSave coroutine FramingLogin. Success, Error and CancelLogin clear loggingIn, which ends
 * the spinner and lets typing resume; Success also hides this screen and shows the main menu, and
 * Error opens the issue box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Cursor offset counted from the end of the text, so 0 means after the last character; "abcd"
    /// with pos 1 puts the cursor between c and d.
    /// </summary>
    private int pos;
    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// Which field takes keys: 0 none, 1 username, 2 password, while 3 only clears the cursor marks
    /// in BlinkingLine. Update uses currentInput - 1 as the index into inputText and inputFields.
    /// </summary>
    private int currentInput;
    /// <summary>
    /// Typed strings, one per entry of inputFields; unlike the displayed text they never hold the
    /// cursor mark or asterisks.
    /// </summary>
    private string[] inputText;
    public TextMeshPro[] inputFields;
    private FramingSave saving;
    public MainMenuManager menu;

    [Header("Issue box")]
    public Transform issueBox;
    public SpriteRenderer backdrop;
    private TextMeshPro issue;

    [Header("Login Spinner")]
    public Transform[] spinnerItems;
    /// <summary>
    /// True while a login attempt runs; it blocks typing in Update and keeps the Spinner loops
    /// going until Success, Error or CancelLogin clears it.
    /// </summary>
    private bool loggingIn = false;

    /// <summary>
    /// Upper bound on each typed string; an insert that would pass it is cut from the end.
    /// </summary>
    private int maxlength = 50;
    /// <summary>
    /// Seconds until a held Backspace starts repeating; Update resets it to 0.5 on release and sets
    /// 0.1 between repeats.
    /// </summary>
    private float delTimer = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        // Login and Update index 0 and 1, so at least two input fields must be assigned.
        inputText = new string[inputFields.Length];
        for(int i = 0; i < inputText.Length; i++)
        {
            inputText[i] = "";
        }

        // The issue text is the first child of the issue box.
        issue = issueBox.GetChild(0).GetComponent<TextMeshPro>();
        saving = GameObject.Find("Save Object").GetComponent<FramingSave>();

        // An existing session skips this screen: the menu appears with no delay and this object is
        // disabled, so its Update no longer runs.
        if(saving.loggedIn)
        {
            menu.StartCoroutine(menu.Show(0f));
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only strings that are exactly empty are rejected, and a blank username is reported before a
    /// blank password.
    /// </summary>
    public void Login()
    {
        if(inputText[0] == "")
        {
            Error("Username cannot be blank");
        }
        else if(inputText[1] == "")
        {
            Error("Password cannot be blank");
        }
        else
        {
            // The spinner starts first so loggingIn is already true before the login coroutine
            // runs, which freezes typing from this frame on.
            StartCoroutine(Spinner());
            // The coroutine is started on the FramingSave component, so it belongs to that object
            // and keeps running if this one is disabled.
            saving.StartCoroutine(saving.FramingLogin(inputText[0], inputText[1]));
        }
    }

    public void Error(string message)
    {
        // Every lowercase "o" in the message is shown uppercase, e.g. "Password cannot be blank"
        // appears as "PasswOrd cannOt be blank".
        issue.text = message.Replace("o", "O");
        StartCoroutine(Popup(true));
        // Clearing loggingIn lets Spinner run its closing phase and lets Update accept keys again.
        loggingIn = false;
    }

    public void Close()
    {
        StartCoroutine(Popup(false));
    }

    public void CancelLogin()
    {
        // loggingIn is cleared before the save object is told, so the spinner starts shrinking on
        // its next frame.
        loggingIn = false;
        saving.CancelLogin("Canceled", 0);
    }

    public void Success()
    {
        loggingIn = false;
        // Hide shrinks and disables this screen while the menu starts showing after 0.25 s, the
        // same time Hide takes.
        StartCoroutine(Hide());
        menu.StartCoroutine(menu.Show(0.25f));
    }

    /// <summary>
    /// Scales the issue box between 0 and half size and the backdrop alpha between 0 and 0.5 over
    /// 0.25 s; closing swaps the ends.
    /// </summary>
    private IEnumerator Popup(bool open)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = Vector3.one / 2;
        Color backStart = new Color(1, 1, 1, 0f);
        Color backEnd = new Color(1, 1, 1, 0.5f);
        if(!open)
        {
            start = Vector3.one / 2;
            end = Vector3.zero;
            backEnd = backStart;
            backStart = new Color(1, 1, 1, 0.5f);
        }

        float timer = 0;
        while(timer < 0.25f)
        {
            issueBox.localScale = Vector3.Lerp(start, end, timer / 0.25f);
            backdrop.color = Color.Lerp(backStart, backEnd, timer / 0.25f);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loop stops with timer at or past 0.25 without drawing that last step, so the end
        // values are set exactly here.
        issueBox.localScale = end;
        backdrop.color = backEnd;
    }

    /// <summary>
    /// Runs in phases, each cut short once loggingIn turns false: grow spinnerItems[0] and fade in
    /// spinnerItems[2]'s sprite over 0.25 s, spin for 2 s, grow spinnerItems[1] to 0.75 scale over
    /// 0.25 s while spinning, then spin until the attempt ends. Finally both shrink from wherever
    /// they got to over 0.25 s.
    /// </summary>
    private IEnumerator Spinner()
    {
        loggingIn = true;
        // spinnerItems[2]'s collider stays enabled for the whole animation, closing shrink
        // included, and is disabled only on the last line.
        BoxCollider blocker = spinnerItems[2].GetComponent<BoxCollider>();
        SpriteRenderer fade = spinnerItems[2].GetComponent<SpriteRenderer>();
        // The third child of spinnerItems[0] is the part that turns.
        Transform spin = spinnerItems[0].GetChild(2);
        blocker.enabled = true;

        float timer = 0;
        while(loggingIn && timer < 0.25f)
        {
            spinnerItems[0].localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer / 0.25f);
            fade.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 0.5f), timer / 0.25f);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Snap only if the attempt is still running; an attempt that ended early keeps its partial
        // scale and alpha.
        if(loggingIn)
        {
            spinnerItems[0].localScale = Vector3.one;
            fade.color = new Color(1, 1, 1, 0.5f);
        }

        // The closing shrink starts from these values, so an attempt that ends after 0.1 s shrinks
        // from 0.4 scale (0.1 / 0.25) instead of from full size.
        Vector3 startScale = spinnerItems[0].localScale;
        Color startColour = fade.color;

        timer = 0;
        while(loggingIn && timer < 2)
        {
            // Negative z at 360 degrees per second gives one clockwise turn per second.
            spin.Rotate(-Vector3.forward * 360 * Time.deltaTime);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        timer = 0;
        while(loggingIn && timer < 0.25f)
        {
            spin.Rotate(-Vector3.forward * 360 * Time.deltaTime);
            spinnerItems[1].localScale = Vector3.Lerp(Vector3.zero, new Vector3(0.75f, 0.75f, 1), timer / 0.25f);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        while(loggingIn)
        {
            spin.Rotate(-Vector3.forward * 360 * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // Read here because this item may have stopped partway through its growth phase, or still
        // be at 0 if the attempt ended within the first 2.25 s.
        Vector3 cancelScale = spinnerItems[1].localScale;

        timer = 0;
        // This loop has no loggingIn check, so the shrink always runs to the end.
        while(timer < 0.25f)
        {
            spinnerItems[0].localScale = Vector3.Lerp(startScale, Vector3.zero, timer / 0.25f);
            spinnerItems[1].localScale = Vector3.Lerp(cancelScale, Vector3.zero, timer / 0.25f);
            fade.color = Color.Lerp(startColour, new Color(1, 1, 1, 0), timer / 0.25f);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        spinnerItems[0].localScale = Vector3.zero;
        spinnerItems[1].localScale = Vector3.zero;
        fade.color = new Color(1, 1, 1, 0);
        blocker.enabled = false;
    }

    /// <summary>
    /// Shrinks the first two children of this object to zero over 0.25 s, then disables the whole
    /// object, which also stops Update and the BlinkingLine coroutine.
    /// </summary>
    private IEnumerator Hide()
    {
        Transform box = transform.GetChild(0);
        Transform button = transform.GetChild(1);

        float timer = 0;
        while(timer < 0.25f)
        {
            box.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer / 0.25f);
            button.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer / 0.25f);

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        box.localScale = Vector3.zero;
        button.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// input[0] picks the field and must be exactly "Username" or "Password"; any other value only
    /// strips the cursor marks and resets pos. The on-screen keyboard opens with the field's
    /// current text, in secure mode for the password, and the placeholder text is cleared if the
    /// field still shows it.
    /// </summary>
    public void InputField(string[] input)
    {
        string type = input[0];
        pos = 0;

        // Old cursor marks are removed from both fields first, so the placeholder test and the
        // keyboard see plain text.
        inputFields[0].text = inputFields[0].text.Replace("|", "");
        inputFields[1].text = inputFields[1].text.Replace("|", "");

        if(type == "Username")
        {
            keyboard = TouchScreenKeyboard.Open(inputFields[0].text, TouchScreenKeyboardType.Default, false, false, false);
            currentInput = 1;

            if(inputFields[0].text.Replace("|", "") == "Username")
            {
                inputFields[0].text = "";
            }

            // BlinkingLine is started by name so that this by-name stop can end the previous
            // instance, which leaves only one cursor loop running.
            StopCoroutine("BlinkingLine");
            StartCoroutine("BlinkingLine");
        }
        else if(type == "Password")
        {
            keyboard = TouchScreenKeyboard.Open(inputFields[1].text, TouchScreenKeyboardType.Default, false, false, true);
            currentInput = 2;

            if(inputFields[1].text.Replace("|", "") == "Password")
            {
                inputFields[1].text = "";
            }

            StopCoroutine("BlinkingLine");
            StartCoroutine("BlinkingLine");
        }
    }

    /// <summary>
    /// Blinks the cursor once a second: it inserts "|" pos characters from the end of the active
    /// field, waits 0.5 s, removes it and waits again. currentInput is reread on every pass, so a
    /// Tab switch takes effect within a second, and the loop ends once it is 0.
    /// </summary>
    private IEnumerator BlinkingLine()
    {
        while(currentInput != 0)
        {
            if(currentInput == 1)
            {
                inputFields[0].text = inputFields[0].text.Replace("|", "");
                // For "abcd" with pos 1 this gives "abc|d"; with pos 0 the mark goes at the end.
                inputFields[0].text = inputFields[0].text.Substring(0, inputFields[0].text.Length - pos) + "|" + inputFields[0].text.Substring(inputFields[0].text.Length - pos);
                yield return new WaitForSeconds(0.50f);
                inputFields[0].text = inputFields[0].text.Replace("|", "");
                yield return new WaitForSeconds(0.50f);
            }
            else if(currentInput == 2)
            {
                // The username field is cleaned too, because Tab can move focus while its mark is
                // showing.
                inputFields[0].text = inputFields[0].text.Replace("|", "");
                inputFields[1].text = inputFields[1].text.Replace("|", "");
                inputFields[1].text = inputFields[1].text.Substring(0, inputFields[1].text.Length - pos) + "|" + inputFields[1].text.Substring(inputFields[1].text.Length - pos);
                yield return new WaitForSeconds(0.50f);
                inputFields[1].text = inputFields[1].text.Replace("|", "");
                yield return new WaitForSeconds(0.50f);
            }
            else if(currentInput == 3)
            {
                inputFields[0].text = inputFields[0].text.Replace("|", "");
                inputFields[1].text = inputFields[1].text.Replace("|", "");
                yield return new WaitForSeconds(0.50f);
            }
        }
    }

    /// <summary>
    /// Typing is handled only on frames where some key went down, a field is active and no login is
    /// pending; the held-Backspace block below checks every frame to repeat deletions.
    /// </summary>
    private void Update()
    {
        if(!loggingIn && Input.anyKeyDown && currentInput > 0)
        {
            // Field index: 0 for username, 1 for password.
            int i = currentInput - 1;

            if(Input.GetKeyDown(KeyCode.Backspace))
            {
                // There must be a character to the left of the cursor; pos equal to the length
                // means the cursor sits at the start.
                if(inputText[i].Length > 0 && pos < inputText[i].Length)
                {
                    // Removes the character just left of the cursor: "abcd" with pos 1 becomes
                    // "ab" + "d" = "abd".
                    inputText[i] = inputText[i].Substring(0, inputText[i].Length - pos - 1) + inputText[i].Substring(inputText[i].Length - pos);

                    if(i == 1)
                    {
                        // The password field shows one asterisk per typed character.
                        string password = "";
                        for(int y = 0; y < inputText[i].Length; y++)
                        {
                            password += "*";
                        }
                        inputFields[i].text = password;
                    }
                    else
                    {
                        inputFields[i].text = inputText[i];
                    }
                }
            }
            else if(Input.GetKeyDown(KeyCode.Tab))
            {
                // Tab moves between the two fields with the cursor at the end and clears the
                // placeholder of the field it moves to.
                pos = 0;
                if(currentInput == 1)
                {
                    currentInput++;

                    if(inputFields[1].text.Replace("|", "") == "Password")
                    {
                        inputFields[1].text = "";
                    }
                }
                else if(currentInput == 2)
                {
                    currentInput--;

                    if(inputFields[0].text.Replace("|", "") == "Username")
                    {
                        inputFields[0].text = "";
                    }
                }
            }
            else if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                // In the password field, Enter logs in only when the shown username is neither
                // empty nor the placeholder and the shown password is not empty; otherwise focus
                // goes back to the username field. In the username field, Enter moves on to the
                // password field.
                pos = 0;
                if(currentInput == 2)
                {
                    if(inputFields[0].text.Replace("|", "") != "Username" && inputFields[0].text.Replace("|", "") != "" && inputFields[1].text.Replace("|", "") != "")
                    {
                        Login();
                    }
                    else
                    {
                        currentInput--;

                        if(inputFields[0].text.Replace("|", "") == "Username")
                        {
                            inputFields[0].text = "";
                        }
                    }
                }
                else if(currentInput == 1)
                {
                    currentInput++;

                    if(inputFields[1].text.Replace("|", "") == "Password")
                    {
                        inputFields[1].text = "";
                    }
                }
            }
            else if(Input.GetKey(KeyCode.LeftArrow))
            {
                // Held arrows are read only on frames where some key went down, so each new press
                // moves the cursor one place, bounded by the length of the shown text.
                if(pos < inputFields[i].text.Length - 1)
                {
                    pos++;
                    inputFields[i].text = inputFields[i].text.Replace("|", "");
                    // The mark is redrawn at once instead of waiting for the next blink.
                    inputFields[i].text = inputFields[i].text.Substring(0, inputFields[i].text.Length - pos) + "|" + inputFields[i].text.Substring(inputFields[i].text.Length - pos);
                }
            }
            else if(Input.GetKey(KeyCode.RightArrow))
            {
                if(pos > 0)
                {
                    pos--;
                    inputFields[i].text = inputFields[i].text.Replace("|", "");
                    inputFields[i].text = inputFields[i].text.Substring(0, inputFields[i].text.Length - pos) + "|" + inputFields[i].text.Substring(inputFields[i].text.Length - pos);
                    Debug.Log(inputFields[i].text);
                }
            }
            else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.V))
            {
                // Ctrl+V inserts the system clipboard text at the cursor.
                string paste = GUIUtility.systemCopyBuffer;
                // The joined string is cut to at most maxlength characters from the start: "abc"
                // with pos 1 and paste "XY" gives "ab" + "XY" + "c" = "abXYc", and anything past
                // 50 characters is dropped from the end.
                inputText[i] = (inputText[i].Substring(0, inputText[i].Length - pos) + paste + inputText[i].Substring(inputText[i].Length - pos)).Substring(0, Mathf.Clamp(inputText[i].Length + paste.Length, 0, maxlength));
                inputFields[i].text = inputText[i];
                if(i == 1)
                {
                    string password = "";
                    for(int y = 0; y < inputText[i].Length; y++)
                    {
                        password += "*";
                    }
                    inputFields[i].text = password;
                }
            }
            else
            {
                // Any other key inserts Input.inputString, the characters typed this frame, at the
                // cursor with the same 50-character cut; the field is rewritten without the cursor
                // mark until the next blink.
                inputText[i] = (inputText[i].Substring(0, inputText[i].Length - pos) + Input.inputString + inputText[i].Substring(inputText[i].Length - pos)).Substring(0, Mathf.Clamp(inputText[i].Length + Input.inputString.Length, 0, maxlength));
                inputFields[i].text = inputText[i];
                if(i == 1)
                {
                    string password = "";
                    for(int y = 0; y < inputText[i].Length; y++)
                    {
                        password += "*";
                    }
                    inputFields[i].text = password;
                }
            }
        }

        // While Backspace is held, the first deletion comes from the key-down branch above; after
        // 0.5 s of holding, one more character goes every 0.1 s, and letting go resets the delay.
        if(!loggingIn && Input.GetKey(KeyCode.Backspace))
        {
            delTimer -= Time.deltaTime;
            if(delTimer < 0)
            {
                delTimer = 0.1f;
                int i = currentInput - 1;
                // i is -1 when no field is active, so it is checked before indexing.
                if(i >= 0 && inputText[i].Length > 0 && pos < inputText[i].Length)
                {
                    inputText[i] = inputText[i].Substring(0, inputText[i].Length - pos - 1) + inputText[i].Substring(inputText[i].Length - pos);

                    if(i == 1)
                    {
                        string password = "";
                        for(int y = 0; y < inputText[i].Length; y++)
                        {
                            password += "*";
                        }
                        inputFields[i].text = password;
                    }
                    else
                    {
                        inputFields[i].text = inputText[i];
                    }
                }
            }
        }
        else
        {
            delTimer = 0.5f;
        }
    }
}
