/*
 * Makes a clickable game object act as a menu button: on release it calls the method named in
 * function, by SendMessage with the values array, on scriptContainer. Mouse events swap sprites or
 * tint the material for hover and toggle states, and a click sound plays on press. DisableButton
 * and EnableButton add and remove _2dxFX_GrayScale components and swap the font look, and canPress
 * gates every input handler. With canHoldDownButton set, a coroutine started on press repeats the
 * call until release, and OnMouseUp stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericMenus : MonoBehaviour {

    [Header("Generic Menus")]

    public string function;

    public AudioClip clicked;

    AudioSource audiosource;

    public bool useHoverSprite;
    public Sprite hover;
    public Sprite toggleHover;
    public Sprite basicSprite;

    public Color hoverColour;

    public Color hoverTextColour;
    Color baseTextColour;
    bool changeText;

    public bool useToggleSprite;
    public Sprite toggle;

    /// <summary>
    /// The getter reads the sprite that is showing, so it counts as toggled in either the toggle or
    /// the toggleHover state. The setter also syncs currentToggle, which the hover and exit
    /// handlers read.
    /// </summary>
    public bool IsToggled { get { return GetComponent<SpriteRenderer>().sprite == toggle || GetComponent<SpriteRenderer>().sprite == toggleHover; } 
        set {
            currentToggle = value;
            if (currentToggle) GetComponent<SpriteRenderer>().sprite = toggle;
            else GetComponent<SpriteRenderer>().sprite = basicSprite;
        } }

    public string[] values;
    bool currentToggle;


    public GameObject scriptContainer;

    [Header("Font Materials")]
    public Material disabledMat;
    public Material defaultMat;
    Color originalTextColour;

    [Header("Repeating Function")]
    public bool canHoldDownButton;
    public float holdDownDelay;
    public float waitDelay;
    float clickTime;
    bool mouseisDown;

    [Header("Tooltip")]
    public TextRef myReason;
    public bool canPress=true;

    /// <summary>
    /// Fills in defaults that later handlers rely on, so other code should not use the button
    /// before Start has run.
    /// </summary>
    public virtual void Start() {
        if(basicSprite == null) {
            // Captures the sprite set in the scene as the resting sprite, which exit, release and
            // ResetSprite restore.
            if (useHoverSprite || useToggleSprite) basicSprite = GetComponent<SpriteRenderer>().sprite;
        }

        
       
        if(hoverColour==Color.clear) hoverColour = Color.yellow;
        // Text recolouring on hover is only enabled when the first child has a TextMeshPro and a
        // hover text colour was set.
        if(this.transform.childCount>0 && transform.GetChild(0).GetComponent<TMPro.TextMeshPro>() != null && hoverTextColour!=Color.clear) {
            changeText = true;
            baseTextColour = transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().color;
        }
        if (scriptContainer == null) {
            // Falls back to the object tagged Player, then to this object, so SendMessage always
            // has a target.
            scriptContainer = GameObject.FindGameObjectWithTag("Player");
            if(scriptContainer==null) scriptContainer = this.gameObject;
        }

        if (clicked != null) {
            // Reuses an existing AudioSource if present. audiosource stays null when no click clip
            // is set, which is why OnMouseDown checks clicked first.
            if (GetComponent<AudioSource>() == null) {
                audiosource = this.gameObject.AddComponent<AudioSource>();
            } else audiosource = GetComponent<AudioSource>();
            audiosource.playOnAwake = false;
            audiosource.clip = clicked;
        }

        if (!canPress) {
            DisableButton();
        }
   

    }

    public void ResetSprite() {
        GetComponent<SpriteRenderer>().sprite = basicSprite;
    }

    public void DisableButton() {
        canPress = false;
        // Records whether the root was already disabled, so a second call does not overwrite the
        // saved text colour with the disabled one.
        bool greyed = GetComponent<_2dxFX_GrayScale>() != null;
        if (GetComponent<_2dxFX_GrayScale>() == null) this.gameObject.AddComponent<_2dxFX_GrayScale>();
        if (GetComponentInChildren<TMPro.TextMeshPro>() != null) {
            if (!greyed) originalTextColour = GetComponentInChildren<TMPro.TextMeshPro>().color;
            if(disabledMat!=null) GetComponentInChildren<TMPro.TextMeshPro>().fontMaterial = disabledMat;
            else GetComponentInChildren<TMPro.TextMeshPro>().color = Color.grey;
        }
        var sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprite in sprites) {
            // GetComponentsInChildren includes this object, so its own active renderer is also
            // handled here.
            if (sprite.gameObject.activeSelf == true) sprite.gameObject.AddComponent<_2dxFX_GrayScale>();
        }
        // The collider stays on when a reason line is set, so OnMouseUp still receives clicks and
        // can show that reason as a tooltip.
        if(myReason.line == 0) {
            Debug.LogError("No reason for button disable given");
            GetComponent<Collider>().enabled = false;
        }
    }

    public void EnableButton() {
        canPress = true;
        if (GetComponent<_2dxFX_GrayScale>() != null) {
            GetComponent<_2dxFX_GrayScale>().enabled = false;
            Destroy(GetComponent<_2dxFX_GrayScale>());
        }
        if (GetComponentInChildren<TMPro.TextMeshPro>() != null) {
            // Goes back to defaultMat only when the disabled look came from a material; otherwise
            // it restores the colour saved in DisableButton.
            if (disabledMat != null) GetComponentInChildren<TMPro.TextMeshPro>().fontMaterial = defaultMat; 
            else GetComponentInChildren<TMPro.TextMeshPro>().color = originalTextColour;
        }
        var grayScales = GetComponentsInChildren<_2dxFX_GrayScale>();
        for (int i = 0; i < grayScales.Length; i++) {
            Destroy(grayScales[i]);
        }

        GetComponent<Collider>().enabled = true;
    }

    bool hovered;
    /// <summary>
    /// A disabled button shows no hover feedback at all.
    /// </summary>
    public virtual void OnMouseOver() {
        if (!canPress) return;
        hovered = true;

        if (hovered) {
            if (this.useHoverSprite) {
                if (this.useToggleSprite) {
                    // With toggle sprites, the hover sprite matches the current state: toggleHover
                    // when on, hover when off.
                    if (!currentToggle) GetComponent<SpriteRenderer>().sprite = hover;
                    else GetComponent<SpriteRenderer>().sprite = toggleHover;

                } else GetComponent<SpriteRenderer>().sprite = hover;
                if (changeText) transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().color = hoverTextColour;
            } else if (GetComponent<Renderer>())
                GetComponent<Renderer>().material.color = hoverColour;
        } else OnMouseExit();
    }

    public virtual void OnMouseExit() {
        hovered = false;
        if (this.useHoverSprite) {
            if (this.useToggleSprite) {
                if (!currentToggle) GetComponent<SpriteRenderer>().sprite = basicSprite;
                else GetComponent<SpriteRenderer>().sprite = toggle;
            } else GetComponent<SpriteRenderer>().sprite = basicSprite;
            if (changeText) transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().color = baseTextColour;

        } else if (GetComponent<Renderer>())
            GetComponent<Renderer>().material.color = Color.white;
    }

    

    /// <summary>
    /// Clears a hover look left over from when the object was disabled while under the pointer,
    /// since no exit event came.
    /// </summary>
    private void OnEnable() {
        hovered = false;
        if (this.useHoverSprite) {
            if (GetComponent<SpriteRenderer>().sprite == hover) {
                GetComponent<SpriteRenderer>().sprite = basicSprite;
                if (changeText) transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().color = baseTextColour;
            }

        } else if (GetComponent<Renderer>())
            GetComponent<Renderer>().material.color = Color.white;
    }

    
    private void OnMouseDown() {
        if (!canPress) return;
        if (canHoldDownButton) {
            mouseisDown = true;
            clickTime = 0;
            // Begins the repeat loop. A plain click is still sent once by OnMouseUp.
            StartCoroutine("startMethod");

        }
        if (clicked) {
            // Random pitch between 0.8 and 1.1 keeps repeated clicks from sounding identical.
            audiosource.pitch = Random.Range(0.8f, 1.1f);
            
            audiosource.Play();
        }


    }

    IEnumerator startMethod() {
        // Waits holdDownDelay seconds before repeating. For example, holdDownDelay 0.5 and
        // waitDelay 0.1 give the first repeat after about 0.5 s, then one every 0.1 s until
        // release.
        while (clickTime < holdDownDelay) {
            clickTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (mouseisDown == true) {
            scriptContainer.SendMessage(function, values, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(waitDelay);
        }
    }


    public virtual void OnMouseUp() {
        //handles the click sends it to the selected function
        if (!canPress) {
            // Clicking a disabled button shows its reason through the GenericToolTips on
            // NotificationCam, if both exist.
            if (myReason.line > 0) {
                var toolManager = GameObject.Find("NotificationCam");
                if (toolManager) toolManager.GetComponent<GenericToolTips>().SpawnToolTip(myReason);
            }
           
            return;
        }
        // Ends any hold-down repeat before the final call.
        StopAllCoroutines();
        // Only a release while still over the button counts as a click, so dragging off and
        // releasing cancels it.
        if (hovered == true) {
            mouseisDown = false;
            clickTime = 0;
            if (useToggleSprite) {

                currentToggle = !currentToggle;

                // The pointer is still over the button, so the hover variant of the new state is
                // shown.
                if (currentToggle) GetComponent<SpriteRenderer>().sprite = toggleHover;
                else GetComponent<SpriteRenderer>().sprite = hover;
            }
            if(this.useHoverSprite) {
                if (!useToggleSprite) GetComponent<SpriteRenderer>().sprite = basicSprite;

                if (changeText) transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().color = baseTextColour;
            } else if (GetComponent<Renderer>()) GetComponent<Renderer>().material.color = Color.white;
            
            scriptContainer.SendMessage(function, values, SendMessageOptions.DontRequireReceiver);
        }
    }
}
