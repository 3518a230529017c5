/*
 * Lets a player drag track pieces with mouse or touch and drop them onto one bar, keeping the
 * running length in the camera's Game4Settings. Releasing an original on the bar sends it back to
 * its spawn point and, if the shared total stays within 0.01 of the required length, adds a copy
 * flagged isFake as a child of the bar; otherwise a popup warns. Copies can be dragged again:
 * released on the bar they return to where they were picked up, released elsewhere they are
 * removed, the rest are re-laid end to end and their value leaves the total. The bar is known only
 * through trigger enter and exit events.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This script is a component of the track or wire prefabs, which are draggable objects.
/// Game4Settings is also a component of the Main Camera.
/// </summary>
public class Game4TrackDrag : MonoBehaviour
{
    Camera cam;
    /// <summary>
    /// Where the piece returns on release: for originals the spawn position read in Start, for
    /// copies the position reset on each press.
    /// </summary>
    Vector3 startPos;
    /// <summary>
    /// Gap between the piece and the pointer at press time, so the piece keeps its grip point
    /// instead of jumping onto the pointer.
    /// </summary>
    Vector3 offset;
    /// <summary>
    /// Non-null only while this piece overlaps the bar's trigger; null means a release happens off
    /// the bar.
    /// </summary>
    GameObject wireBar;
    /// <summary>
    /// True for copies placed on the bar; it decides whether a release adds to the total or takes
    /// from it.
    /// </summary>
    public bool isFake;
    public float wireValue;
    Game4Settings settings;

    void Start()
    {
        cam = Camera.main;
        startPos = transform.position;
        settings = Camera.main.GetComponent<Game4Settings>();
    }
    private void OnMouseDown()
    {
        float posX = gameObject.transform.position.x;
        float posY = gameObject.transform.position.y;
        if (Input.touchCount > 0)
        {
            // Touch takes priority over the mouse, and both are clamped to the screen so the
            // offset is never computed from an off-screen point.
            posX = Mathf.Clamp(Input.GetTouch(0).position.x, 0, Screen.width);
            posY = Mathf.Clamp(Input.GetTouch(0).position.y, 0, Screen.height);
        }
        else
        {
            posX = Mathf.Clamp(Input.mousePosition.x, 0, Screen.width);
            posY = Mathf.Clamp(Input.mousePosition.y, 0, Screen.height);
        }
        offset = gameObject.transform.position - cam.ScreenToWorldPoint(new Vector3(posX, posY, 20f));
        // A copy snaps back to where it sat on the bar when it was picked up, not to the
        // original's spawn point.
        if (isFake)
            startPos = transform.position;
    }

    private void OnMouseDrag()
    {
        float mousePosX = cam.ScreenToWorldPoint(gameObject.transform.position).x;
        float mousePosY = cam.ScreenToWorldPoint(gameObject.transform.position).y;
        if (Input.touchCount > 0)
        {
            mousePosX = cam.ScreenToWorldPoint(Input.GetTouch(0).position).x;
            mousePosY = cam.ScreenToWorldPoint(Input.GetTouch(0).position).y;
        }
        else
        {
            mousePosX = cam.ScreenToWorldPoint(Input.mousePosition).x;
            mousePosY = cam.ScreenToWorldPoint(Input.mousePosition).y;
        }

        // The z here is cancelled by the offset's z, so the piece keeps its own depth; for example
        // with z at -1 and offset.z at 3, this gives -4 and adding the offset returns -1.
        Vector3 mousePos = new Vector3(mousePosX, mousePosY, transform.position.z - offset.z);
        transform.position = mousePos + offset;
    }

    private void OnMouseUp()
    {
        //if you're not dragging a fake track and it is close to a barrier (wireBar returns something)
        if (wireBar != null && !isFake)
        {
            //no wires in the bar yet
            if (wireBar.transform.childCount == 0)
            {
                //if you don't go over the limit of track needed
                if (settings.total + wireValue <= settings.totalRequired + 0.01f)
                {
                    // Tolerance check: with totalRequired 3 and total 2.5, a 0.5 piece gives 3.0,
                    // within 3.01 and accepted, while a 1 piece gives 3.5 and triggers the popup.
                    GameObject temp = Instantiate(gameObject, wireBar.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                    temp.GetComponent<Game4TrackDrag>().isFake = true;
                    temp.transform.parent = wireBar.transform;
                    // Parenting happens first, so on an empty bar childCount is 1 here and the
                    // copy's extra z offset is -0.11; later copies sit slightly further back.
                    temp.transform.localPosition += new Vector3(-0.72f, -1.17f, (-0.12f) + wireBar.transform.childCount * 0.01f);
                    settings.total += wireValue;

                    if (settings.total >= settings.totalRequired - 0.01f)
                    {
                        List<float> wireValues = new List<float>();
                        wireValues.Add(wireValue);
                        wireValues.Sort();
                        string wireCombination = string.Empty;
                        for (int i = 0; i < wireValues.Count; i++)
                        {
                            wireCombination += wireValues[i].ToString();
                        }
                    }
                }
                else //you go over the limit of track needed
                {
                    // Any earlier popup is destroyed so only one warning exists at a time.
                    if (settings.popUp != null)
                        Destroy(settings.popUp);
                    settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4f), Quaternion.identity);
                    settings.popUp.GetComponent<TMPro.TextMeshPro>().text = "too much track";
                }
            }
            //there is already something in the bar
            else
            {
                //if you don't go over the limit of track needed
                if (settings.total + wireValue <= settings.totalRequired + 0.01f)
                {
                    //if the total track is equal to what was asked
                    if (settings.total + wireValue >= settings.totalRequired - 0.01f)
                    {
                        List<float> wireValues = new List<float>();
                        wireValues.Add(wireValue);
                        wireValues.Sort();
                        string wireCombination = string.Empty;
                        for (int i = 0; i < wireValues.Count; i++)
                        {
                            wireCombination += wireValues[i].ToString();
                        }
                        // A later copy starts from child 0 of the last piece on the bar, so pieces
                        // chain end to end rather than stacking at the bar's origin.
                        GameObject temp = Instantiate(gameObject, wireBar.transform.GetChild(wireBar.transform.childCount - 1).GetChild(0).transform.position, Quaternion.identity);
                        temp.GetComponent<Game4TrackDrag>().isFake = true;
                        temp.transform.parent = wireBar.transform.GetChild(wireBar.transform.childCount - 1).GetChild(0).transform;
                        temp.transform.localPosition += new Vector3(-1.17f, -0.73f, (-0.12f) + wireBar.transform.childCount * 0.01f);
                        // The copy is parented to the last piece only to apply the local offset in
                        // that piece's space, then moved under the bar so every copy stays a
                        // direct child and is counted in childCount.
                        temp.transform.parent = wireBar.transform;
                        settings.total += wireValue;
                    }
                    else
                    {
                        GameObject temp = Instantiate(gameObject, wireBar.transform.GetChild(wireBar.transform.childCount - 1).GetChild(0).transform.position, Quaternion.identity);
                        temp.GetComponent<Game4TrackDrag>().isFake = true;
                        temp.transform.parent = wireBar.transform.GetChild(wireBar.transform.childCount - 1).GetChild(0).transform;
                        temp.transform.localPosition += new Vector3(-1.17f, -0.73f, (-0.12f) + wireBar.transform.childCount * 0.01f);
                        temp.transform.parent = wireBar.transform;
                        settings.total += wireValue;
                    }
                }
                else //you go over the limit of track needed
                {
                    if (settings.popUp != null)
                        Destroy(settings.popUp);
                    settings.popUp = Instantiate(settings.textPopUp, new Vector3(0, 0, -4f), Quaternion.identity);
                    settings.popUp.GetComponent<TMPro.TextMeshPro>().text = "too much track";
                }

            }
            // The dragged original always returns home; only the copy stays on the bar.
            transform.position = startPos;
        }

        if (wireBar == null && !isFake)//this is a track, not on the barrier, send it back
        {
            transform.position = startPos;
        }

        if (wireBar != null && isFake)
        {
            transform.position = startPos;
        }

        if (wireBar == null && isFake)//this is a fake track, not on a barrier, destroy it
        {
            GameObject measurementTotal = transform.parent.gameObject;
            // Detaching before the loop keeps the removed piece out of the re-layout count.
            transform.parent = null;
            if (measurementTotal.transform.childCount > 0)
            {
                measurementTotal.transform.GetChild(0).transform.position = measurementTotal.transform.position + new Vector3(0, 0, -0.1f);
                for (int i = 1; i < measurementTotal.transform.childCount; i++)
                {
                    // Each remaining piece is placed at child 1 of the previous one, so removing a
                    // middle piece closes the gap.
                    measurementTotal.transform.GetChild(i).transform.position = measurementTotal.transform.GetChild(i - 1).GetChild(1).transform.position + new Vector3(0, 0f, -0.001f);
                }
            }
            settings.total -= wireValue;
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only a collider with exactly this object name counts as the bar; renaming it in the
        // scene stops every drop from registering.
        if (other.name == "tracks + objects_1 (12)")
            wireBar = other.gameObject;
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "tracks + objects_1 (12)")
            wireBar = null;
    }
}
