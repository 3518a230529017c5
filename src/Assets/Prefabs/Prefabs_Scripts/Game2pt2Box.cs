/*
 * Drop target for a dragged item: Game2pt2Drag sets box and calls FillBox when the item is
 * released over this target. A matching itemNum copies the item's label texts here, counts a
 * correct answer and destroys the dragged item. A mismatch counts an incorrect answer, and the
 * item stays.
 */
using UnityEngine;
using TMPro;

public class Game2pt2Box : MonoBehaviour
{
    public GameObject box;
    private Game2Settings settings;

    public int boxNum;

    // Start is called before the first frame update
    void Start()
    {
        settings = Camera.main.GetComponent<Game2Settings>();
    }

    public void FillBox()
    {
        if(box != null)
        {
            // The match is by number only. On success, child 1 is shown or hidden to mirror the
            // item, and both of its texts are copied.
            if(boxNum == box.GetComponent<Game2pt2Drag>().itemNum)
            {
                transform.GetChild(0).GetComponent<TextMeshPro>().text = box.transform.GetChild(0).GetComponent<TextMeshPro>().text;
                if (box.transform.GetChild(1).gameObject.activeInHierarchy)
                {
                    transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(1).gameObject.SetActive(false);
                }
                transform.GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text = box.transform.GetChild(1).GetChild(0).GetComponent<TextMeshPro>().text;
                transform.GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text = box.transform.GetChild(1).GetChild(1).GetComponent<TextMeshPro>().text;
                // stage3Counter is shared by all targets, and the collider is turned off so a
                // filled target takes no second item. The fourth fill overall clears the board.
                settings.stage3Counter++;
                GetComponent<BoxCollider>().enabled = false;
                Destroy(box);

                settings.numCorrect++;
                settings.SortAnsweredTopics(settings.topicKey, true, settings.timer);

                if (settings.stage3Counter == 4)
                {
                    settings.ClearBoard();
                }
            }
            else
            {
                settings.numIncorrect++;
                settings.SortAnsweredTopics(settings.topicKey, false, settings.timer);
            }
        }
    }
}
