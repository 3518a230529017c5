using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This script is a component of the wire prefabs in Game 1, which are draggable objects.
/// A wire dropped on a question joins it as a copy; a clicked wire is the one that Connect and Cut use.
/// </summary>
public class G1WireDrag : MonoBehaviour
{
    Camera cam;
    Vector3 startPos;
    Vector3 offset;
    GameObject question;
    public bool isFake;
    public float wireValue;
    /// <summary>
    /// The wires that the Connect and Cut buttons make from this one.
    /// </summary>
    public GameObject connect;
    public GameObject cut;
    G1Stage1Settings settings;

    void Start()
    {
        cam = Camera.main;
        startPos = transform.position;
        settings = Camera.main.GetComponent<G1Stage1Settings>();
    }

    private void OnMouseDown()
    {
        offset = transform.position - cam.ScreenToWorldPoint(Input.mousePosition);
        settings.selectedWire = gameObject;
    }

    private void OnMouseDrag()
    {
        Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(mousePos.x + offset.x, mousePos.y + offset.y, transform.position.z);
    }

    private void OnMouseUp()
    {
        // Only original wires add to a board. Copies can be dragged but just return to their
        // start.
        if (question != null && !isFake)
        {
            G1Questions board = question.GetComponent<G1Questions>();
            if (!board.completed)
            {
                // The 0.001 margin absorbs rounding in the float sum.
                if (board.total + wireValue > board.totalRequired + 0.001f)
                {
                    PopUp("too much wire");
                }
                else if (board.total + wireValue >= board.totalRequired - 0.001f && settings.dontDuplicate.Contains(Combination(board)))
                {
                    PopUp("You've already made this combination, try another one");
                }
                else
                {
                    //Laid after the wires already on the board
                    GameObject copy = Instantiate(gameObject, question.transform.position + new Vector3(board.total * 4f, 0, -0.1f), Quaternion.identity);
                    // Marked fake so that dropping the copy again adds nothing.
                    copy.GetComponent<G1WireDrag>().isFake = true;
                    copy.transform.parent = question.transform;
                    board.total += wireValue;
                }
            }
        }
        // Every dragged wire returns to its starting position.
        transform.position = startPos;
    }

    //The sorted wire lengths of the board with this wire added, as G1Questions stores them
    string Combination(G1Questions board)
    {
        // Every child of the board must carry a G1WireDrag. Values are joined without a separator,
        // so 1 and 0.5 give "0.51".
        List<float> wireValues = new List<float>();
        for (int i = 0; i < board.transform.childCount; i++)
        {
            wireValues.Add(board.transform.GetChild(i).GetComponent<G1WireDrag>().wireValue);
        }
        wireValues.Add(wireValue);
        wireValues.Sort();
        string wireCombination = string.Empty;
        for (int i = 0; i < wireValues.Count; i++)
        {
            wireCombination += wireValues[i].ToString();
        }
        return wireCombination;
    }

    void PopUp(string message)
    {
        // Only one pop-up exists at a time.
        if (settings.popUp != null)
            Destroy(settings.popUp);
        settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4f), Quaternion.identity);
        settings.popUp.GetComponent<TMPro.TextMeshPro>().text = message;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<G1Questions>() != null)
            question = other.gameObject;
    }

    private void OnTriggerExit(Collider other)
    {
        // Only leaving the remembered question clears it, so exiting another trigger keeps the
        // target.
        if (other.gameObject == question)
            question = null;
    }
}
