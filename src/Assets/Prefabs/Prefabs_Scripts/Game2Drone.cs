/*
 * Moves a drone sideways to where the player taps or clicks, and lets it pick up or drop chimney
 * pieces. OnMouseUp sets the target and restarts the MoveDrone coroutine. GrabDrop uses
 * droneHasItem to choose between picking a piece up and dropping it. Each action advances the
 * tutorial that Game2Settings picks by its stage index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Game2Drone : MonoBehaviour
{
    public GameObject drone;
    private Vector3 tapPos;
    public float speed;
    private bool droneHasItem;
    public TextMeshPro buttonText;


    // Start is called before the first frame update
    void Start()
    {
        droneHasItem = false;
    }

    private void OnMouseUp()
    {
        // This is only a fallback: both branches below overwrite x, and touch takes priority over
        // the mouse.
        float x = Camera.main.ScreenToWorldPoint(gameObject.transform.position).x;

        if(Input.touchCount > 0)
        {
            x = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x;
        }
        else
        {
            x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        }

        // Only x follows the pointer. The drone keeps its current y and z, so it moves along one
        // horizontal line.
        tapPos = new Vector3(x, drone.transform.position.y, drone.transform.position.z);

        // Stopping by name first cancels a move still in progress, so a new tap retargets the
        // drone instead of running two movements at once.
        StopCoroutine("MoveDrone");
        StartCoroutine("MoveDrone");
    }

    IEnumerator MoveDrone()
    {
        Game2Settings setting = Camera.main.GetComponent<Game2Settings>();
        setting.tutorials.transform.GetChild(setting.stage).GetComponent<GennericTutorial>().ChangeStage(1);
        // MoveTowards lands exactly on the target once the remaining distance is smaller than one
        // step, so this equality test ends the loop.
        while (drone.transform.position != tapPos)
        {
            drone.transform.position = Vector3.MoveTowards(drone.transform.position, tapPos, Time.deltaTime * speed);

            yield return new WaitForEndOfFrame();
        }
    }

    private void GrabDrop()
    {
        if (!droneHasItem)
        {
            RaycastHit hit;

            // The ray points straight down from the drone, so the drone acts only on the chimney
            // or stand directly below it.
            if (Physics.Raycast(drone.transform.position, -Vector3.up, out hit))
            {
                if (hit.collider.gameObject.name.Contains("Chimney"))
                {
                    if (!hit.collider.GetComponent<Game2Chimney>().isFake)
                    {
                        // The chimney under the drone stays in place. A copy is spawned 3.2 units
                        // below the drone and marked fake, so this branch won't copy the carried
                        // piece again and a stand will accept it.
                        GameObject chimney = Instantiate(hit.collider.gameObject, drone.transform.position - new Vector3(0, 3.2f, 0), Quaternion.identity);
                        chimney.GetComponent<Game2Chimney>().isFake = true;
                        chimney.transform.parent = drone.transform;

                        buttonText.text = "DrOp";

                        droneHasItem = true;

                        Game2Settings setting = Camera.main.GetComponent<Game2Settings>();
                        setting.tutorials.transform.GetChild(setting.stage).GetComponent<GennericTutorial>().ChangeStage(2);
                    }
                }
                else if (hit.collider.gameObject.name.Contains("Stand"))
                {
                    if (hit.collider.GetComponent<Game2Question>().transform.childCount > 0)
                    {
                        // The stand's last child is lifted, and its value is taken off the stand's
                        // running total.
                        GameObject chimney = hit.collider.gameObject.transform.GetChild(hit.collider.gameObject.transform.childCount - 1).gameObject;
                        chimney.transform.parent = drone.transform;
                        chimney.transform.position = drone.transform.position - new Vector3(0, 3.2f, 0);
                        hit.collider.GetComponent<Game2Question>().total -= chimney.GetComponent<Game2Chimney>().wireValue;

                        buttonText.text = "DrOp";

                        droneHasItem = true;

                        Game2Settings setting = Camera.main.GetComponent<Game2Settings>();
                        setting.tutorials.transform.GetChild(setting.stage).GetComponent<GennericTutorial>().ChangeStage(2);
                    }
                }
            }
        }
        else
        {
            // The carried piece is taken to be the drone's second child, at index 1.
            GameObject item = drone.transform.GetChild(1).gameObject;
            item.transform.parent = null;
            item.GetComponent<Rigidbody>().useGravity = true;

            buttonText.text = "Pick Up";

            droneHasItem = false;

            Game2Settings setting = Camera.main.GetComponent<Game2Settings>();
            setting.tutorials.transform.GetChild(setting.stage).GetComponent<GennericTutorial>().ChangeStage(3);
        }
    }
}
