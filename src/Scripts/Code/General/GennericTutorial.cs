/*
 * Drives a staged tutorial made of tooltip boxes and other objects. At start MakeBoxes asks the
 * GenericToolTips on the NotificationCam object to build each stage's boxes one after another. It
 * adds them hidden and pulsing to that stage's objects, then opens stage 0. ChangeStage shows only
 * the objects of the chosen stage and marks it done, so an existing stage can be entered only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GennericTutorial : MonoBehaviour
{
    [System.Serializable]
    public class TutorialStage
    {
        [Tooltip("Add a text box using default values to the list")]
        public bool addDefaultTextBox = false;

        [Tooltip("Find all of the text items and convert them")]
        public bool convertTextItems = false;

        [Tooltip("Find and remove nulls from the array")]
        public bool cleanNulls = false;

        /// <summary>
        /// Boxes to build for this stage; MakeBoxes turns each entry into a tooltip and appends it
        /// to stageObjects.
        /// </summary>
        public List<TextBoxInfo> textBoxes = new List<TextBoxInfo>();

        public List<GameObject> stageObjects = null;

        /// <summary>
        /// done is set on entry and blocks re-entry; skippable on the stage after the current one
        /// lets ChangeStage jump further ahead.
        /// </summary>
        public bool done = false;
        public bool skippable = false;
    }


    [Tooltip("Find all of the text items and convert them")]
    public bool convertAllTextItems = false;

    [Tooltip("Find and remove nulls from the array")]
    public bool cleanAllNulls = false;


    public Transform childToThis;

    public TutorialStage[] stages;

    public int currentStage;



    public void Start()
    {
        //NEED TO WAIT A FEW FRAMES FOR THIS TO BE ABLE TO WORK
        StartCoroutine(MakeBoxes());        
    }

    /// <summary>
    /// Steps back after each removal so the element shifted into the freed slot is checked too,
    /// e.g. [A, null, null, B] becomes [A, B].
    /// </summary>
    public void ClearNulls(TutorialStage theStage)
    {
        //CLEAR ANY NULLS
        for (int i = 0; i < theStage.stageObjects.Count; i++)
        {
            if (theStage.stageObjects[i] == null)
            {
                theStage.stageObjects.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Searches each stage object and its children, inactive ones included, and appends one box per
    /// found item at its position with a 20 by 5 size limit; calling it twice adds duplicates.
    /// </summary>
    public void ConvertFoundTextBoxes(TutorialStage theStage)
    {
        List<TextItem> foundItems = new List<TextItem>();
        for (int i = 0; i < theStage.stageObjects.Count; i++)
        {
            foundItems.AddRange(theStage.stageObjects[i].gameObject.GetComponentsInChildren<TextItem>(true));
        }

        for (int i = 0; i < foundItems.Count; i++)
        {
            TextBoxInfo newInfo = new TextBoxInfo();
            newInfo.pos = foundItems[i].transform.position;
            newInfo.lineNumber = new TextRef();
            newInfo.lineNumber.line = foundItems[i].lineNo;
            newInfo.lineNumber.code = foundItems[i].code;
            newInfo.maxBoxSize = new Vector2(20, 5);
            theStage.textBoxes.Add(newInfo);
        }
    }

    /// <summary>
    /// Each ToolTip coroutine is awaited before the next starts, so the callback has set newTextBox
    /// before it is checked. No lock camera is passed, so boxes keep their requested positions. If
    /// NotificationCam is not found no boxes are built, but stage 0 still opens.
    /// </summary>
    public IEnumerator MakeBoxes()
    {
        GameObject notCam = GameObject.Find("NotificationCam");

        if (notCam)
        {
            GenericToolTips toolTip = notCam.GetComponent<GenericToolTips>();

            //FIND THE NEW BOXES
            for (int i = 0; i < stages.Length; i++)
            {
                //CHANGE THE CONTAINERS
                for (int j = 0; j < stages[i].textBoxes.Count; j++)
                {
                    GameObject newTextBox = null;
                    yield return toolTip.StartCoroutine(toolTip.ToolTip(stages[i].textBoxes[j], null, value =>
                    {
                        newTextBox = value;
                        return;
                    }));
                    if (newTextBox)
                    {
                        stages[i].stageObjects.Add(newTextBox);

                        //Disable
                        newTextBox.SetActive(false);

                        //Add pulse
                        newTextBox.AddComponent<GenericPulse>();
                        newTextBox.GetComponent<GenericPulse>().ChangePulse(true, true, 1.05f, 2, 1);

                        if (childToThis)
                        {
                            newTextBox.transform.SetParent(childToThis);
                        }
                    }
                }
            }
        }
        //Init stuff - stage 0
        ChangeStage(0);
    }

    /// <summary>
    /// The first test rejects an in-range stage that is already done. The second allows the next
    /// stage, stage 0, or any later stage when the stage after the current one is skippable; e.g.
    /// at stage 1 with stage 2 skippable, ChangeStage(4) is accepted if stage 4 is not done. One
    /// past the last stage also passes: with three stages at stage 2, ChangeStage(3) hides every
    /// object and sets currentStage to 3 without marking anything done.
    /// </summary>
    public void ChangeStage(int which)
    {
        if (!(which < stages.Length && stages[which].done))
        {
            //Update once we swich
            //If this is false then we want to go only the next one through    
            if ((which > currentStage && currentStage + 1 < stages.Length && stages[currentStage + 1].skippable) || (which == currentStage + 1 || which == 0))
            {
                currentStage = which;
                for (int i = 0; i < stages.Length; i++)
                {

                    for (int j = 0; j < stages[i].stageObjects.Count; j++)
                    {
                        if (i == which)
                        {
                            stages[i].stageObjects[j].SetActive(true);
                        }
                        else
                        {
                            stages[i].stageObjects[j].SetActive(false);
                        }
                    }
                }
                if (which < stages.Length)
                {
                    stages[which].done = true;
                }
            }
        }

    }
}
