/*
 * Builds world-space tooltip boxes from a TextMeshPro prefab and manages one mouse-spawned tooltip
 * at a time. The ToolTip coroutine resolves the message and sets the text. It then waits a frame
 * so the glyph layout exists, sizes a box and outline to the visible characters and aligns the
 * group to a requested point. After colouring it, it may attach a listen button and may clamp the
 * group inside a camera's view, then hands the resulting root to a callback. The SpawnToolTip
 * overloads fill the shared toolTipInfo from the mouse position and store the returned root in
 * aliveTip, which Update dismisses on a Fire1 release once minWaitTime has run out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericToolTips : MonoBehaviour
{
    public GameObject listenButton;

    public GameObject toolTip;

    /// <summary>
    /// Root of the tooltip last created by SpawnToolTip; it is set only when its ToolTip coroutine
    /// finishes, so it is still empty during the frame the box is being built.
    /// </summary>
    private GameObject aliveTip;

    /// <summary>
    /// Shared settings reused by both SpawnToolTip overloads; each call overwrites pos and the text
    /// fields and leaves everything else as set in the inspector.
    /// </summary>
    public TextBoxInfo toolTipInfo;

    /// <summary>
    /// None keeps each box's own useTTS, Always forces it on, and any other value forces it off.
    /// </summary>
    public Overrider overrideTTS;

    //Timer floaters
    private float minWaitTime = 1.0f;
  
    /// <summary>
    /// Maps a preset to its text colour, and each of the four handled presets uses an opaque white
    /// box. Any other preset, such as Custom, gets the ColourPairs exactly as newly constructed.
    /// </summary>
    public ColourPairs ReturnColours(Presets preset)
    {     
        ColourPairs whatPreset = new ColourPairs();
        if (preset == Presets.Error)
        {
            whatPreset.textColour = new Color32(230, 55, 50, 255);
            whatPreset.boxColour = new Color32(255, 255, 255, 255);
        }
        if(preset == Presets.ToolTip)
        {
            whatPreset.textColour = new Color32(103, 60, 140, 255);
            whatPreset.boxColour = new Color32(255, 255, 255, 255);
        }
        if(preset == Presets.Tutorial)
        {
            whatPreset.textColour = new Color32(255, 81, 25, 255);
            whatPreset.boxColour = new Color32(255, 255, 255, 255);
        }
        if (preset == Presets.Question)
        {
            whatPreset.textColour = new Color32(153, 153, 153, 255);
            whatPreset.boxColour = new Color32(255, 255, 255, 255);
        }
        return whatPreset;
    }

    /// <summary>
    /// Runs over two frames. Everything before the WaitForEndOfFrame only configures the text, and
    /// the layout reads after it depend on TextMeshPro having built characterInfo for the new
    /// string. result is invoked once at the end with the root that owns the box, outline, text and
    /// any listen button.
    /// </summary>
    public IEnumerator ToolTip(TextBoxInfo textInfo, Camera lockCam, System.Action<GameObject> result)
    {
        //Override the value if we have a setting that requires it
        if (overrideTTS != Overrider.None)
        {
            textInfo.useTTS = overrideTTS == Overrider.Always;
        }

        // Half a unit more padding on each axis when a listen button will be added, e.g. a buffer
        // of (1, 1) becomes (1.5, 1.5).
        Vector2 localBuffer = textInfo.buffer;
        if (textInfo.useTTS)
        {
            localBuffer += new Vector2(0.5f, 0.5f);
        }


        //First get the text
        string theMessage = string.Empty;

        //Getting the string value, I wonder, am i mad y no have overload?
        if (string.IsNullOrEmpty(textInfo.overrideString))
        {
            // Line numbers of zero or less are treated as no line, leaving the message empty.
            if (textInfo.lineNumber.line > 0)
            {
                theMessage = TextManager.GetText(textInfo.lineNumber.line);
            }
        }
        else
        {
            theMessage = textInfo.overrideString;
        }
        //No text found, set a default and error
        if (string.IsNullOrEmpty(theMessage))
        {
            // An empty message from either source is shown as the word Error with the Error preset
            // colours, so a box is still produced.
            Debug.LogError("There was no message, showing error");
            textInfo.presetColours = Presets.Error;
            theMessage = "Error";
        }

        //Hard copy of message for the confirmation box below
        string readableMessage = theMessage;
        //Add the sprites if we have a preset
        Debug.Log((int)textInfo.presetColours);
        // Prefixes a TextMeshPro sprite tag whose index is the preset's enum value minus one; for
        // a preset whose value is 2 the tag is sprite=1. Custom gets no sprite, and
        // readableMessage keeps the unprefixed text for the speech handler.
        if (textInfo.presetColours != Presets.Custom)
        {
            theMessage = "<sprite=" + (int)(textInfo.presetColours - 1) + "> " + theMessage;
        }




        //Make the box model
        GameObject newTextBox = Instantiate(toolTip, (textInfo.pos - new Vector3(0f, 0f, 100f)), Quaternion.identity);

        //Set the max size for the text during next frame
        newTextBox.GetComponent<RectTransform>().sizeDelta = textInfo.maxBoxSize;

        //Set the text info
        TMP_Text textDetails = newTextBox.GetComponent<TMP_Text>();
        textDetails.text = theMessage;
        textDetails.fontSizeMax = textInfo.maxFontSize;
        textDetails.alignment = textInfo.textAllignment;

        //**WORK OUT TEXT SIZE AND POSITION**
        //Where we set up when we need to wait for the text to finish loading
        Vector4 boxDimensions = new Vector4(textInfo.maxBoxSize.x / 2, (-(textInfo.maxBoxSize.x / 2)), (-(textInfo.maxBoxSize.y / 2)), textInfo.maxBoxSize.y / 2);
        // The bounds above start inverted at the edges of maxBoxSize, holding left, right, top and
        // bottom in x, y, z and w, so the loop below pulls each edge out to the outermost visible
        // glyph. With maxBoxSize (20, 5) the start is (10, -10, -2.5, 2.5). This yield lets
        // TextMeshPro lay out the text before characterInfo is read.
        yield return new WaitForEndOfFrame();


        // Only visible characters count, so spaces and other non-rendering entries do not widen
        // the box.
        for (int i = 0; i < textDetails.textInfo.characterInfo.Length; i++)
        {
            if (textDetails.textInfo.characterInfo[i].isVisible)
            {
                if (textDetails.textInfo.characterInfo[i].bottomLeft.x < boxDimensions.x)
                {
                    boxDimensions.x = textDetails.textInfo.characterInfo[i].bottomLeft.x;
                }
                if (textDetails.textInfo.characterInfo[i].bottomRight.x > boxDimensions.y)
                {
                    boxDimensions.y = textDetails.textInfo.characterInfo[i].bottomRight.x;
                }
                if (textDetails.textInfo.characterInfo[i].topRight.y > boxDimensions.z)
                {
                    boxDimensions.z = textDetails.textInfo.characterInfo[i].topRight.y;
                }
                if (textDetails.textInfo.characterInfo[i].bottomLeft.y < boxDimensions.w)
                {
                    boxDimensions.w = textDetails.textInfo.characterInfo[i].bottomLeft.y;
                }
            }
        }
        // Measured extents in the text's local units; e.g. glyphs spanning x from -3 to 5 and y
        // from -1 to 1 give width 8 and height 2.
        float width = boxDimensions.y - boxDimensions.x;
        float height = boxDimensions.z - boxDimensions.w;

        Rect cube = new Rect(new Vector2(boxDimensions.x, boxDimensions.w), new Vector2(width, height));

        // The prefab is expected to hold the box as child 0 and the outline as child 1.
        Transform mainBox = newTextBox.transform.GetChild(0);
        Transform outline = newTextBox.transform.GetChild(1);

        // Both quads are centred on the text bounds. The box is padded by localBuffer and sits at
        // z 0.1, while the outline grows by outlineAmmount on x and y and sits further back at z
        // 0.2, so it shows only as a border.
        mainBox.localPosition = new Vector3((cube.x + width / 2) , (cube.y + height / 2), 0.1f);
        mainBox.localScale = new Vector3(width + localBuffer.x, height + localBuffer.y, 0.1f);

        outline.localPosition = new Vector3((cube.x + width / 2), (cube.y + height / 2), 0.2f);
        outline.localScale = mainBox.localScale + new Vector3(textInfo.outlineAmmount, textInfo.outlineAmmount, -0.05f);




        //**WORK OUT POSINTINOG
        Vector3 boxPos = mainBox.position;
        // distances.x is the x gap from the box centre to the requested point. Each case adds a
        // half-width or half-height term for the edge or corner named by boxAllignment, plus the
        // offset. The 100 on z cancels the 100 subtracted at Instantiate, returning the root to
        // pos.z. E.g. TopLeft with width 8 and height 2 adds distances.x + 4 on x and distances.y
        // - 1 on y before offsets.
        Vector2 distances = new Vector2(textInfo.pos.x - boxPos.x, boxPos.y - textInfo.pos.y);
        switch (textInfo.boxAllignment)
        {
            case TextAlignmentOptions.TopLeft:
                newTextBox.transform.position += new Vector3(distances.x + width / 2 + textInfo.offset.x, distances.y - height / 2 + textInfo.offset.y, 100);
                break;
            case TextAlignmentOptions.Left:
                newTextBox.transform.position += new Vector3(distances.x + width / 2 + textInfo.offset.x, distances.y + textInfo.offset.y, 100);
                break;
            case TextAlignmentOptions.BottomLeft:
                newTextBox.transform.position += new Vector3(distances.x + width / 2 + textInfo.offset.x, distances.y + height / 2 + textInfo.offset.y, 100);
                break;
            //Middles
            case TextAlignmentOptions.Center:
                newTextBox.transform.position += new Vector3(distances.x + textInfo.offset.x, distances.y + textInfo.offset.y, 100);
                break;
            //Rights
            case TextAlignmentOptions.TopRight:
                newTextBox.transform.position += new Vector3(distances.x - width / 2 + textInfo.offset.x, distances.y - height / 2 + textInfo.offset.y, 100);
                break;
            case TextAlignmentOptions.Right:
                newTextBox.transform.position += new Vector3(distances.x - width / 2 + textInfo.offset.x, distances.y + textInfo.offset.y, 100);
                break;
            case TextAlignmentOptions.BottomRight:
                newTextBox.transform.position += new Vector3(distances.x - width / 2 + textInfo.offset.x, distances.y + height / 2 + textInfo.offset.y, 100);
                break;
            //X Middles
            case TextAlignmentOptions.Top:
                newTextBox.transform.position += new Vector3(distances.x + textInfo.offset.x, distances.y - height / 2 + textInfo.offset.y, 100);
                break;
            case TextAlignmentOptions.Bottom:
                newTextBox.transform.position += new Vector3(distances.x + textInfo.offset.x, distances.y + height / 2 + textInfo.offset.y, 100);
                break;
            default:
                newTextBox.transform.position += new Vector3(distances.x + textInfo.offset.x, distances.y + textInfo.offset.y, 100);
                break;
        }

        //Make it seperate transforms, I might just set it as part of the prefab
        mainBox.SetParent(null);
        // mainBox is detached first and the text root is then hung under it, so mainBox becomes
        // the single root handed to the caller and destroying it removes everything.
        newTextBox.transform.SetParent(mainBox);




        //Set the COLOURS
        if (textInfo.presetColours != Presets.Custom)
        {
            // Preset colours replace any colours already on textInfo; only Custom keeps them.
            textInfo.colours = ReturnColours(textInfo.presetColours);
        }

        //Apply themn
        textDetails.color = textInfo.colours.textColour;
        // The outline shares the text colour, while the box body takes the box colour.
        outline.GetComponent<Renderer>().material.color = textInfo.colours.textColour;

        mainBox.GetComponent<Renderer>().material.color = textInfo.colours.boxColour;

        // Clamp adjustments for the listen button, laid out as (change to the upper bound, change
        // to the lower bound) so they can be added to the bound pairs below; they stay zero
        // without TTS.
        Vector2 addedX = Vector2.zero;
        Vector2 addedY = Vector2.zero;
        //Check if we should spawn the thoughts as well as the buddon
        if (textInfo.useTTS)
        {
            Vector2 listenSize = listenButton.GetComponent<BoxCollider>().size;

            Vector3 shifting = Vector3.zero;
            // The button goes at the box edge or corner named by listenButtonPos, moved 0.5 along
            // negative z. mainBox has no parent here, so its localScale is its world size. A
            // button on the left raises the lower x bound by half its width and one on the right
            // lowers the upper x bound. A top or bottom button tightens the y bounds the same way.
            // Center and unlisted values use the TopLeft placement.
            switch (textInfo.listenButtonPos)
            {
                case TextAlignmentOptions.TopLeft:
                    addedX = new Vector2(0, listenSize.x / 2);
                    addedY = new Vector2(-listenSize.y / 2, 0);

                    shifting = (mainBox.position + new Vector3((-mainBox.localScale.x / 2), mainBox.localScale.y / 2, -0.5f));

                    break;
                case TextAlignmentOptions.Left:
                    addedX = new Vector2(0, listenSize.x / 2);

                    shifting = (mainBox.position + new Vector3((-mainBox.localScale.x / 2), 0, -0.5f));

                    break;
                case TextAlignmentOptions.BottomLeft:
                    addedX = new Vector2(0, listenSize.x / 2);
                    addedY = new Vector2(0f, listenSize.y / 2);

                    shifting = mainBox.position + new Vector3((-mainBox.localScale.x / 2), (-mainBox.localScale.y / 2), -0.5f);

                    break;
                case TextAlignmentOptions.TopRight:
                    addedX = new Vector2(-listenSize.x / 2, 0);
                    addedY = new Vector2((-listenSize.y / 2), 0);

                    shifting = mainBox.position + new Vector3(mainBox.localScale.x / 2, mainBox.localScale.y / 2, -0.5f);

                    break;
                case TextAlignmentOptions.Right:
                    addedX = new Vector2(-listenSize.x / 2, 0);

                    shifting = mainBox.position + new Vector3(mainBox.localScale.x / 2, 0, -0.5f);

                    break;
                case TextAlignmentOptions.BottomRight:
                    addedX = new Vector2(-listenSize.x / 2, 0);
                    addedY = new Vector2(0, listenSize.y / 2);

                    shifting = mainBox.position + new Vector3(mainBox.localScale.x / 2, -mainBox.localScale.y / 2, -0.5f);

                    break;
                //X Middles
                case TextAlignmentOptions.Top:
                    addedY = new Vector2(-listenSize.y / 2, 0);

                    shifting = mainBox.position + new Vector3(0, mainBox.localScale.y / 2, -0.5f);

                    break;
                case TextAlignmentOptions.Bottom:
                    addedY = new Vector2(0, listenSize.y / 2);

                    shifting = mainBox.position + new Vector3(0, -mainBox.localScale.y / 2, -0.5f);

                    break;
                default:
                    addedX = new Vector2(0, listenSize.x / 2);
                    addedY = new Vector2(-listenSize.y / 2, 0);

                    shifting = (mainBox.position + new Vector3(-mainBox.localScale.x / 2, mainBox.localScale.y / 2, -0.5f));
                    break;
            }


            //LinkedTalk spawn
            GameObject newTalker = Instantiate(listenButton, shifting, Quaternion.identity);            
            // The speech handler gets the text without the sprite tag.
            newTalker.GetComponent<GenericSpeechHandler>().SetMessage(readableMessage);
            newTalker.transform.SetParent(mainBox);
        }

        //**CHECK IF LOCKED TO SCREEN
        if (lockCam)
        {
            // The outline is detached briefly so its localScale reads as its world size for the
            // bounds maths.
            outline.SetParent(null);
            //Get the outer bounds of the camera
            Vector2 heightBounds = new Vector2((lockCam.transform.position.y + 9f) - outline.localScale.y / 2, (lockCam.transform.position.y - 9f) + outline.localScale.y / 2) + addedY;

            // Bounds are a fixed half-extent of 16 by 9 around the camera position, shrunk by half
            // the outline size and stored as (max, min). With the camera at (0, 0) and an outline
            // of (10, 4), x is limited to -11 to 11 and y to -7 to 7.
            Vector2 widthBounds = new Vector2((lockCam.transform.position.x + 16f) - outline.localScale.x / 2, (lockCam.transform.position.x - 16f) + outline.localScale.x / 2) + addedX;


            // Assigning a Vector2 to position on the next line also sets the box's z to 0.
            outline.SetParent(mainBox);
            //Set the item imn bounds, actual calls
            mainBox.transform.position = new Vector2(Mathf.Clamp(mainBox.transform.position.x, widthBounds.y, widthBounds.x), Mathf.Clamp(mainBox.transform.position.y, heightBounds.y, heightBounds.x));
        }
        else
        {
            // Both branches finish with the outline as a direct child of mainBox.
            outline.SetParent(mainBox);
        }
        result(mainBox.gameObject);
    }

    public void RemoveToolTip()
    {
        if (aliveTip)
        {
            // The short delay defers destruction; aliveTip is not cleared, but Unity's null check
            // on it reads false once the object is gone.
            Destroy(aliveTip, 0.01f);
        }
    }

    /// <summary>
    /// Uses the Camera on this same object both to convert the mouse position and as the lock
    /// camera, so the tooltip is clamped to that view. The box is placed at this object's z plus 2,
    /// and overrideString is cleared so the text comes from lineNumber.
    /// </summary>
    public void SpawnToolTip(TextRef lineNumber)
    {
        if (aliveTip)
        {
            RemoveToolTip();
        }
        //Find the box position, we might need to do some checks? This doesn't actually do the check wughehehe
        Vector3 mousePos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

        mousePos = new Vector3(mousePos.x, mousePos.y, transform.position.z + 2);
        //Who matter!
        toolTipInfo.pos = mousePos;
        toolTipInfo.lineNumber = lineNumber;
        toolTipInfo.overrideString = string.Empty;
        StartCoroutine(ToolTip(toolTipInfo, GetComponent<Camera>(), value =>
        {
            aliveTip = value;
            return;
        }));
        // Resets the dismissal delay, so a new tooltip ignores clicks for one second after it
        // appears.
        minWaitTime = 1.0f;
    }

    /// <summary>
    /// Use most of the other stuff
    /// </summary>
    /// <param name="overrideText"></param>
    public void SpawnToolTip(string overrideText)
    {
        // Works like the line-number overload except the given text is used as is; lineNumber
        // keeps whatever the previous call left, which only matters when overrideText is empty.
        if (aliveTip)
        {
            RemoveToolTip();
        }
        //Find the box position, we might need to do some checks? This doesn't actually do the check wughehehe
        Vector3 mousePos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

        mousePos = new Vector3(mousePos.x, mousePos.y, transform.position.z + 2);
        //Who matter!
        toolTipInfo.pos = mousePos;
        toolTipInfo.overrideString = overrideText;
        StartCoroutine(ToolTip(toolTipInfo, GetComponent<Camera>(), value =>
        {
            aliveTip = value;
            return;
        }));
        minWaitTime = 1.0f;
    }

    /// <summary>
    /// Counts minWaitTime down only while a tooltip exists; once it reaches zero, the next Fire1
    /// release anywhere dismisses the tooltip.
    /// </summary>
    private void Update()
    {
        //Update the timer and see if its clicked
        if (aliveTip)
        {
            if (minWaitTime > 0)
            {
                minWaitTime -= Time.deltaTime;
            }
            else
            {
                if (Input.GetButtonUp("Fire1"))
                {
                    RemoveToolTip();
                }
            }
        }
    }
}
