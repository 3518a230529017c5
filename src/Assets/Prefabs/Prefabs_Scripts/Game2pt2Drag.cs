/*
 * Lets the player drag an item with mouse or touch and drop it onto a target. OnMouseDown records
 * the offset between the item and the pointer, and OnMouseDrag keeps that offset while following
 * the pointer. Trigger events track the single target currently overlapped. On release the item is
 * offered to that target and then snapped back to its start position.
 */
using UnityEngine;
using TMPro;

public class Game2pt2Drag : MonoBehaviour
{
    public Vector3 startPos;
    private Vector3 offset;
    private Camera cam;
    private GameObject box;

    public int itemNum;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
        startPos = transform.position;
    }

    void OnMouseDown()
    {
        float x = gameObject.transform.position.x;
        float y = gameObject.transform.position.y;
        if (Input.touchCount > 0)
        {
            // The pointer position is clamped to the screen and converted at depth 20 to get the
            // grab offset.
            x = Mathf.Clamp(Input.GetTouch(0).position.x, 0, Screen.width);
            y = Mathf.Clamp(Input.GetTouch(0).position.y, 0, Screen.height);
        }
        else
        {
            x = Mathf.Clamp(Input.mousePosition.x, 0, Screen.width);
            y = Mathf.Clamp(Input.mousePosition.y, 0, Screen.height);
        }
        offset = gameObject.transform.position - cam.ScreenToWorldPoint(new Vector3(x, y, 20));
    }

    void OnMouseDrag()
    {
        float x = cam.ScreenToWorldPoint(gameObject.transform.position).x;
        float y = cam.ScreenToWorldPoint(gameObject.transform.position).y;

        if(Input.touchCount > 0)
        {
            x = cam.ScreenToWorldPoint(Input.GetTouch(0).position).x;
            y = cam.ScreenToWorldPoint(Input.GetTouch(0).position).y;
        }
        else
        {
            x = cam.ScreenToWorldPoint(Input.mousePosition).x;
            y = cam.ScreenToWorldPoint(Input.mousePosition).y;
        }

        // Subtracting offset.z here and adding it back leaves the item's z unchanged, so only x
        // and y follow the pointer.
        Vector3 point = new Vector3(x, y, transform.position.z - offset.z);
        transform.position = point + offset;
    }

    private void OnMouseUp()
    {
        if(box != null)
        {
            // Only objects whose name contains "107" are treated as targets.
            if (box.name.Contains("107"))
            {
                box.GetComponent<Game2pt2Box>().box = gameObject;

                box.GetComponent<Game2pt2Box>().FillBox();
            }
        }
        
        // This also runs after a successful fill, where the item has just been destroyed, so the
        // snap back only matters when the item stays.
        transform.position = startPos;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Each new overlap replaces the stored target, so the most recently entered object is the
        // one offered on release.
        box = other.gameObject;
    }

    private void OnTriggerExit(Collider other)
    {
        // The target is cleared only when the stored object is left, so exiting an older overlap
        // does not forget a newer one.
        if (other.gameObject == box)
            box = null;
    }
}
