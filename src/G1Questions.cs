using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This script is a component of the chalkboard questions in game 1.  
/// Wire lengths are checked here, G1Stage1Settings.cs also presents some information to the user
/// visually and electronically stores data for the user.
/// </summary>
public class G1Questions : MonoBehaviour
{
    /// <summary>
    /// Keeps track of the total wire values in the circuit so far.
    /// </summary>
    public float total;
    /// <summary>
    /// Array of booleans that determines which stage each question appears in.
    /// </summary>
    public bool[] stageNum;
    [HideInInspector]
    public float originalValue;
    /// <summary>
    /// Target wire length for the board.
    /// </summary>
    public float totalRequired;
    [HideInInspector]
    public bool completed;
    /// <summary>
    /// Sorted wire lengths attached to the lightbulb, as text.
    /// </summary>
    private string wireCombination;
    /// <summary>
    /// Determines if there are any restrictions from the scenario to limit the wires a student is allowed to use.
    /// </summary>
    public string wiresNeeded;
    /// <summary>
    /// Settings of the stage, found on the main camera.
    /// </summary>
    G1Stage1Settings settings;
    /// <summary>
    /// Stores the individual wires attached to the lightbulb.
    /// </summary>
    public List<float> answer = new List<float>();

    /// <summary>
    /// Additional game effects.
    /// </summary>
    public GameObject shock;
    public Sprite broken;
    public GameObject light;
    public GameObject explode;

    void Start()
    {
        completed = false;
        settings = Camera.main.GetComponent<G1Stage1Settings>();
    }
    /// <summary>
    ///Compares total to totalRequired and the number of attached wires to wiresNeeded,
    ///then lights the bulb or blows it up.
    /// </summary>
    /// <param name="pos"></param>
    public void WireCheck(int pos)
    {
        GetComponent<BoxCollider>().enabled = false;
        // Placed from pos alone, so question 2 puts the shock at y = -4.8.
        GameObject zap = Instantiate(shock, new Vector3(0, -2.4f * pos, -1), Quaternion.identity);
        Destroy(zap, 0.5f);

        // wiresNeeded is matched as text: ">1" needs more than one attached wire, "<3" fewer than
        // three, any other non-empty value must equal the child count exactly, and null or empty
        // checks only the total.
        if (wiresNeeded == ">1")
        {
            // The 0.001 tolerance absorbs float rounding when fractional wire values are summed.
            if (!completed && transform.childCount > 1 && Mathf.Abs(total - totalRequired) <= 0.001f)
            {
                CompleteWire(pos);
            }
            else
            {
                BlowUp(pos);
            }
        }
        else if (wiresNeeded == "<3")
        {
            if (!completed && transform.childCount < 3 && Mathf.Abs(total - totalRequired) <= 0.001f)
            {
                CompleteWire(pos);
            }
            else
            {
                BlowUp(pos);
            }
        }
        else if (wiresNeeded != null && wiresNeeded != string.Empty)
        {
            if (!completed && wiresNeeded == transform.childCount.ToString() && Mathf.Abs(total - totalRequired) <= 0.001f)
            {
                CompleteWire(pos);
            }
            else
            {
                BlowUp(pos);
            }
        }
        else if (!completed && Mathf.Abs(total - totalRequired) <= 0.001f)
        {
            CompleteWire(pos);
        }
        else
        {
            BlowUp(pos);
        }
    }
    void CompleteWire(int q)
    {
        // Set on both outcomes, so any later WireCheck on this board goes to BlowUp and pending
        // fuses destroy themselves.
        completed = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
            // Every child of the board must carry a BoxCollider and a G1WireDrag.
            answer.Add(transform.GetChild(i).GetComponent<G1WireDrag>().wireValue);
        }
        // Sorting makes the combination independent of attach order: wires 0.5 and 0.25 give
        // "0.250.5" either way.
        answer.Sort();
        string wireCombination = string.Empty;
        for (int i = 0; i < answer.Count; i++)
        {
            wireCombination += answer[i].ToString();
        }
        // Relies on a scene object named "bulb" plus the question number, such as "bulb3".
        GameObject bulb = GameObject.Find("bulb" + q.ToString());
        GameObject glow = Instantiate(light, bulb.transform.position + new Vector3(3.8f, -2.5f, 0.1f), Quaternion.identity);
        glow.transform.parent = settings.fillers.transform;

        settings.dontDuplicate.Add(wireCombination);
        settings.numCorrect += 1;
        settings.wiresAnswered += 1;
        // Question 5/10/15 for all stages for timed and non-timed stages!
        settings.correctAmount += 1;
        settings.SortAnsweredTopics(settings.topicKey, true, settings.timer);

        // Wrong and right answers both advance wiresAnswered: stages 0 and 2 clear at 5 and end at
        // 10, stage 1 ends at 5, stage 3 clears at 5 and 10 and ends at 15.
        if (settings.stage == 0 || settings.stage == 2)
        {
            if (settings.wiresAnswered == 5)
            {
                settings.ClearBoard(true);
            }
            if (settings.wiresAnswered == 10)
            {
                settings.EndGame();
            }
        }
        if (settings.stage == 1)
        {
            if (settings.wiresAnswered == 5)
            {
                settings.EndGame();
            }
        }
        if (settings.stage == 3)
        {
            if (settings.wiresAnswered == 5 || settings.wiresAnswered == 10)
            {
                settings.ClearBoard(true);
            }
            if (settings.wiresAnswered == 15)
            {
                settings.EndGame();
            }
        }
    }
    private void BlowUp(int q)
    {
        completed = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
        }
        GameObject bulb = GameObject.Find("bulb" + q.ToString());
        bulb.GetComponent<SpriteRenderer>().sprite = broken;
        GameObject bomb = Instantiate(explode, bulb.transform.position + new Vector3(2f, -0.4f, 0.1f), Quaternion.identity);
        Destroy(bomb, 0.5f);
        // The stage checks wait one second here so the explosion shows first; CompleteWire runs
        // the same checks at once.
        StartCoroutine(bulbExplode());
        settings.numIncorrect += 1;
        settings.wiresAnswered += 1;
        // Question 5/10/15 for all stages for timed and non-timed stages!
        settings.correctAmount += 1;
        settings.SortAnsweredTopics(settings.topicKey, false, settings.timer);
    }

    IEnumerator bulbExplode()
    {
        yield return new WaitForSeconds(1f);
        if (settings.stage == 0 || settings.stage == 2)
        {
            if (settings.wiresAnswered == 5)
            {
                settings.ClearBoard(true);
            }
            if (settings.wiresAnswered == 10)
            {
                settings.EndGame();
            }
        }
        if (settings.stage == 1)
        {
            if (settings.wiresAnswered == 5)
            {
                settings.EndGame();
            }
        }
        if (settings.stage == 3)
        {
            if (settings.wiresAnswered == 5 || settings.wiresAnswered == 10)
            {
                settings.ClearBoard(true);
            }
            if (settings.wiresAnswered == 15)
            {
                settings.EndGame();
            }
        }
    }
}
