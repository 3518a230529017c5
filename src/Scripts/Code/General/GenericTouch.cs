/*
 * Turns the first touch into Unity's mouse messages so objects written for mouse input also react
 * to touch. Update raycasts from each camera in order and sends down, drag and up messages to the
 * pressed collider, kept in collide along with the down flag. The MouseOverMachine coroutine runs
 * alongside it every frame, tracking the collider under the touch in hoveredItem and sending
 * enter, over and exit messages. Both use the first camera whose ray hits within 500 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericTouch : MonoBehaviour
{
    /// <summary>
    /// Basic - Converts mouse to local space, also is a MouseHandler variant
    /// </summary>

    public Camera[] cameras;

    /// <summary>
    /// Collider that received OnMouseDown; it gets the drag and up messages until the touch ends.
    /// </summary>
    private Collider collide;

    /// <summary>
    /// Collider currently under the touch, used to pair each OnMouseEnter with an OnMouseExit.
    /// </summary>
    private Collider hoveredItem;

    private bool down = false;

    private void Start()
    {
        StartCoroutine("MouseOverMachine");
    }

    void Update()
    {
        // Touch handling is skipped entirely while mouse button 0 is held.
        if (!Input.GetMouseButton(0))
        {
            if (Input.touchCount > 0)
            {
                bool foundValue = false;
                for (int i = 0; i < cameras.Length; i++)
                {
                    // A press registers only on a Began phase with nothing already held, and if
                    // this camera's ray misses, the next camera is tried. Once a press is known,
                    // foundValue stops later cameras from sending the same messages again.
                    if (!foundValue)
                    {

                        //When the bull first gets pressed
                        //CHECK THAT THIS IS ALLOWED
                        if (!down && Input.GetTouch(0).phase == TouchPhase.Began)
                        {

                            RaycastHit hit;
                            Ray ray = cameras[i].ScreenPointToRay(Input.GetTouch(0).position);
                            if (Physics.Raycast(ray, out hit, 500))
                            {

                                hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);

                                collide = hit.collider;
                                foundValue = true;
                                down = true;

                            }

                        }
                        else
                        {

                            if (collide != null)
                            {
                                foundValue = true;
                                // Stationary touches send nothing; an ending touch sends OnMouseUp
                                // then OnMouseExit and releases the collider so a new press can
                                // start.
                                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                                {
                                    collide.gameObject.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
                                }
                                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                                {

                                    down = false;

                                    collide.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                                    //Just do a mouse exit for now
                                    collide.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                                    collide = null;

                                }
                            }

                        }
                    }
                }

            }
            //Reset variables
            else
            {
                // With no touches, any held collider gets OnMouseExit and the press state resets;
                // the loop acts at most once, since collide is cleared on the first pass.
                down = false;
                for (int i = 0; i < cameras.Length; i++)
                {
                    if (collide != null)
                    {

                        collide.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                        collide = null;
                    }
                }
                collide = null;
            }

        }
    }

    /// <summary>
    /// Ran as a coroutine
    /// </summary>
    /// <returns></returns>
    private IEnumerator MouseOverMachine()
    {
        // Runs for the object's lifetime, yielding once per frame.
        while (true)
        {

            while (Input.touchCount > 0)
            {
                bool over = false;
                for (int i = 0; i < cameras.Length && !over; i++)
                {
                    Ray ray = cameras[i].ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 500))
                    {
                        over = true;
                        hit.collider.gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
                        // OnMouseOver is sent every frame the touch is over something; enter and
                        // exit are sent only when the hit collider changes.
                        if (hoveredItem != hit.collider)
                        {
                            if (hoveredItem != null)
                            {
                                hoveredItem.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                            }
                            hoveredItem = hit.collider;
                            hit.collider.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                if (!over && hoveredItem != null)
                {
                    hoveredItem.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                    hoveredItem = null;
                }
                yield return new WaitForEndOfFrame();
            }
            // Lifting the touch ends any hover.
            if (hoveredItem != null)
            {
                hoveredItem.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                hoveredItem = null;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
