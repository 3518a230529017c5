/*
 * Stand that accepts falling chimney pieces and checks whether their summed wireValue reaches
 * totalRequired. OnTriggerEnter filters each arriving fake chimney. It rejects pieces that
 * overshoot, pieces that repeat a finished combination in stage 0, and pieces not in valuesAllowed
 * in stage 1, and each rejection shows a single text popup. Accepted pieces are parented to the
 * stand and added to total. PipeCheck decides completion, and CompleteWire then locks the stand,
 * records the sorted combination and updates the shared counters in Game2Settings found on the
 * main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Game2Question : MonoBehaviour
{
    private string wireCombination;
    /// <summary>
    /// Start picks one of these at random, so the array needs at least one entry.
    /// </summary>
    public Sprite[] stands;
    /// <summary>
    /// Running sum of the wireValue of each attached piece. Game2Drone subtracts from it when it
    /// lifts a piece off.
    /// </summary>
    public float total;
    public bool[] stageNum;
    /// <summary>
    /// Zero lets any number of pieces make the total. Otherwise the stand's child count must match
    /// this exactly.
    /// </summary>
    public int wiresNeeded;
    /// <summary>
    /// CompleteWire fills this with the values of the finished stand's pieces, then sorts it.
    /// </summary>
    public List<float> answer = new List<float>();

    /// <summary>
    /// This is checked only in stage 1: an arriving chimney whose value is not in this list is
    /// turned away.
    /// </summary>
    public List<float> valuesAllowed = new List<float>();
    
    public float originalValue;
    public float totalRequired;
    /// <summary>
    /// Set once the total is met, so PipeCheck can't complete the stand a second time.
    /// </summary>
    public bool completed;
    private Game2Settings settings;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = stands[Random.Range(0, stands.Length)];
        completed = false;
        settings = Camera.main.GetComponent<Game2Settings>();
    }

    public void PipeCheck()
    {
        // Completion needs total within 0.001 of totalRequired. When wiresNeeded is set, the stand
        // also needs exactly that many children, so wiresNeeded 2 with a single piece of value 2
        // on a stand needing 2 does not complete.
        if(wiresNeeded != 0)
        {
            if (!completed)
            {
                if (wiresNeeded == transform.childCount)
                {
                    if (Mathf.Abs(total - totalRequired) <= 0.001f)
                    {
                        CompleteWire();
                    }
                }
            }
        }
        else
        {
            if (!completed)
            {
                if (Mathf.Abs(total - totalRequired) <= 0.001f)
                {
                    CompleteWire();
                }
            }
        }
    }

    private void CompleteWire()
    {
        completed = true;
        // Colliders on the stand and on each piece are turned off, so no further chimney can
        // trigger here or be picked up.
        transform.GetComponent<BoxCollider>().enabled = false;

        for (int j = 0; j < transform.childCount; j++)
        {
            transform.GetChild(j).GetComponent<BoxCollider>().enabled = false;
            answer.Add(transform.GetChild(j).GetComponent<Game2Chimney>().wireValue);
        }

        answer.Sort();

        // The key joins the sorted values with no separator. Pieces 1.5 and 0.5 give "0.51.5"
        // whichever order they arrived in. OnTriggerEnter builds the same key to spot repeats in
        // stage 0.
        string wireCombination = string.Empty;
        for(int k = 0; k < answer.Count; k++)
        {
            wireCombination += answer[k].ToString();
        }

        settings.dontDuplicate.Add(wireCombination);

        // All three counters rise together, and the answer is logged as correct with the current
        // timer.
        settings.wiresAnswered++;
        settings.correctAmount++;
        settings.numCorrect++;
        settings.SortAnsweredTopics(settings.topicKey, true, settings.timer);

        // Stage 0 clears the board after every fifth completion. For example, the 10th completion
        // clears it, while the 11th spawns steam instead.
        if (settings.stage == 0)
        {
            if (settings.wiresAnswered % 5 == 0)
            {
                settings.ClearBoard();
            }
            else
            {
                // Steam appears at the second child of the last attached piece, is parented to the
                // stand and is turned 270 degrees about x.
                GameObject smoke = Instantiate(settings.steamSmoke, transform.GetChild(transform.childCount - 1).GetChild(1).transform.position, Quaternion.identity);
                smoke.transform.parent = transform;
                smoke.transform.Rotate(270, 0, 0);
            }
        }

        if (settings.stage == 1)
        {
            // In stage 1 the board clears every third completion while questionNo is 2 or less,
            // and every fifth completion after that.
            if (settings.questionNo <= 2)
            {
                if (settings.wiresAnswered % 3 == 0)
                {
                    settings.ClearBoard();
                }
                else
                {
                    GameObject smoke = Instantiate(settings.steamSmoke, transform.GetChild(transform.childCount - 1).GetChild(1).transform.position, Quaternion.identity);
                    smoke.transform.parent = transform;
                    smoke.transform.Rotate(270, 0, 0);
                }
            }
            else
            {
                if (settings.wiresAnswered % 5 == 0)
                {
                    settings.ClearBoard();
                }
                else
                {
                    GameObject smoke = Instantiate(settings.steamSmoke, transform.GetChild(transform.childCount - 1).GetChild(1).transform.position, Quaternion.identity);
                    smoke.transform.parent = transform;
                    smoke.transform.Rotate(270, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Game2Chimney is read from whatever enters, so any collider that can reach this trigger needs
    /// that component. Only pieces marked fake are handled; other entries do nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<Game2Chimney>().isFake)
        {
            // On an empty stand the first piece goes to a fixed local offset. On a stand with
            // pieces, the new one stacks at the second child of the last piece.
            if (transform.childCount == 0)
            {
                // The piece is rejected if it would push the total more than 0.01 over
                // totalRequired. With totalRequired 2 and total 0, a piece of 2.5 gives 2.5 >
                // 2.01, and the stand shows "too much chimney".
                if (total + other.GetComponent<Game2Chimney>().wireValue <= totalRequired + 0.01f)
                {
                    // A sum of at least totalRequired - 0.01 means this piece would finish the
                    // stand, so the combination checks run. Lower sums go to the partial branch
                    // below.
                    if (total + other.GetComponent<Game2Chimney>().wireValue >= totalRequired - 0.01f)
                    {
                        List<float> wireValues = new List<float>();
                        // On an empty stand this loop adds nothing, so the key is just the
                        // arriving piece's value.
                        for (int j = 0; j < transform.childCount; j++)
                        {
                            wireValues.Add(transform.GetChild(j).GetComponent<Game2Chimney>().wireValue);
                        }
                        wireValues.Add(other.GetComponent<Game2Chimney>().wireValue);

                        wireValues.Sort();

                        string wireCombination = string.Empty;
                        for (int k = 0; k < wireValues.Count; k++)
                        {
                            wireCombination += wireValues[k].ToString();
                        }

                        // A repeated combination is refused only in stage 0. The refused piece is
                        // left unparented and keeps falling, and Game2Chimney destroys it once it
                        // is below y -100.
                        if(settings.stage == 0 && settings.dontDuplicate.Contains(wireCombination))
                        {
                            // Only one popup exists at a time: the previous one is destroyed
                            // before the next is spawned at (0, 0, -4).
                            if(settings.popUp != null)
                            {
                                Destroy(settings.popUp);
                            }
                            settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                            settings.popUp.GetComponent<TextMeshPro>().text = "Please make another combination";
                            Debug.Log("too much wire");
                        }
                        else if(settings.stage == 1 && !valuesAllowed.Contains(other.GetComponent<Game2Chimney>().wireValue))
                        {
                            if (settings.popUp != null)
                            {
                                Destroy(settings.popUp);
                            }
                            settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                            settings.popUp.GetComponent<TextMeshPro>().text = "This stand does not accept this chimney length";
                            Debug.Log("This stand does not accept this chimney length");
                        }
                        else
                        {
                            // Turning gravity off and zeroing velocity stop the falling piece, so
                            // it stays where it is placed on the stand.
                            other.GetComponent<Rigidbody>().useGravity = false;
                            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                            other.transform.parent = this.transform;
                            other.transform.localPosition = new Vector3(0f, -0.3f, -0.1f);
                            this.total += other.GetComponent<Game2Chimney>().wireValue;
                        }

                        // This runs after a rejection too, when total is unchanged. An accepted
                        // piece may still leave total more than 0.001 away from totalRequired,
                        // because acceptance allows 0.01. In that case PipeCheck does not complete
                        // the stand.
                        PipeCheck();
                    }
                    else if (settings.stage == 1 && !valuesAllowed.Contains(other.GetComponent<Game2Chimney>().wireValue))
                    {
                        if (settings.popUp != null)
                        {
                            Destroy(settings.popUp);
                        }
                        settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                        settings.popUp.GetComponent<TextMeshPro>().text = "This stand does not accept this chimney length";
                    }
                    else
                    {
                        // Partial pieces are attached without calling PipeCheck, because their sum
                        // stays below totalRequired - 0.01 and can't pass its 0.001 test.
                        other.GetComponent<Rigidbody>().useGravity = false;
                        other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        other.transform.parent = this.transform;
                        other.transform.localPosition = new Vector3(0f, -0.3f, -0.1f);
                        this.total += other.GetComponent<Game2Chimney>().wireValue;
                    }
                }
                else
                {
                    if (settings.popUp != null)
                    {
                        Destroy(settings.popUp);
                    }
                    settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                    settings.popUp.GetComponent<TextMeshPro>().text = "too much chimney";
                    Debug.Log("too much wire");
                }
            }
            else
            {
                // The bounds are the same as in the empty-stand branch, but here the rejections
                // return early, so PipeCheck runs only when the finishing piece is accepted.
                if (total + other.GetComponent<Game2Chimney>().wireValue <= totalRequired + 0.01f)
                {
                    if (total + other.GetComponent<Game2Chimney>().wireValue >= totalRequired - 0.01f)
                    {
                        List<float> wireValues = new List<float>();
                        // The values of the pieces already attached join the arriving one, so the
                        // key covers the whole stand.
                        for (int j = 0; j < transform.childCount; j++)
                        {
                            wireValues.Add(transform.GetChild(j).GetComponent<Game2Chimney>().wireValue);
                        }
                        wireValues.Add(other.GetComponent<Game2Chimney>().wireValue);

                        wireValues.Sort();

                        string wireCombination = string.Empty;
                        for (int k = 0; k < wireValues.Count; k++)
                        {
                            wireCombination += wireValues[k].ToString();
                        }

                        if (settings.stage == 0 && settings.dontDuplicate.Contains(wireCombination))
                        {
                            if (settings.popUp != null)
                            {
                                Destroy(settings.popUp);
                            }
                            settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                            settings.popUp.GetComponent<TextMeshPro>().text = "You've already made this combination, try another one";
                            return;
                        }
                        else if (settings.stage == 1 && !valuesAllowed.Contains(other.GetComponent<Game2Chimney>().wireValue))
                        {
                            if (settings.popUp != null)
                            {
                                Destroy(settings.popUp);
                            }
                            settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                            settings.popUp.GetComponent<TextMeshPro>().text = "This stand does not accept this chimney length";
                            return;
                        }
                        else
                        {
                            other.GetComponent<Rigidbody>().useGravity = false;
                            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                            // The piece is moved to the second child of the last attached piece
                            // before being parented. Parenting keeps that world position, so the
                            // piece sits on top of the stack.
                            other.transform.position = transform.GetChild(transform.childCount - 1).GetChild(1).transform.position;
                            other.transform.parent = this.transform;
                            this.total += other.GetComponent<Game2Chimney>().wireValue;

                            PipeCheck();
                        }
                    }
                    else
                    {
                        // A piece that doesn't finish the stand is still checked against
                        // valuesAllowed in stage 1 before it is stacked.
                        if (settings.stage == 1 && !valuesAllowed.Contains(other.GetComponent<Game2Chimney>().wireValue))
                        {
                            if (settings.popUp != null)
                            {
                                Destroy(settings.popUp);
                            }
                            settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                            settings.popUp.GetComponent<TextMeshPro>().text = "This stand does not accept this chimney length";
                            return;
                        }
                        else
                        {
                            other.GetComponent<Rigidbody>().useGravity = false;
                            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                            other.transform.position = transform.GetChild(transform.childCount - 1).GetChild(1).transform.position;
                            other.transform.parent = this.transform;
                            this.total += other.GetComponent<Game2Chimney>().wireValue;
                        }
                    }
                }
                else
                {
                    if (settings.popUp != null)
                    {
                        Destroy(settings.popUp);
                    }
                    settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4), Quaternion.identity);
                    settings.popUp.GetComponent<TextMeshPro>().text = "too much chimney";
                }
            }
            
        }
    }
}
