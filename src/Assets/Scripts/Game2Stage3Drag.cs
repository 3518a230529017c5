/*
 * Lets a letter piece follow the mouse or first touch. On release, if the last box it overlaps has
 * a name containing "92", the piece is handed to that box's CheckLetter before snapping back to
 * startPos.
 */
using UnityEngine;

public class Game2Stage3Drag : MonoBehaviour
{

	public Vector3 startPos;

	private Vector3 offset;
	private Camera cam;
	private GameObject box;

	void Start()
	{
		cam = Camera.main;

		startPos = transform.position;
	}

	void OnMouseDown()
	{
		float screenX = gameObject.transform.position.x;
		float screenY = gameObject.transform.position.y;

		if (Input.touchCount > 0)
		{
			screenX = Mathf.Clamp(Input.GetTouch(0).position.x, 0, Screen.width);
			screenY = Mathf.Clamp(Input.GetTouch(0).position.y, 0, Screen.height);
		}
		else
		{
			screenX = Mathf.Clamp(Input.mousePosition.x, 0, Screen.width);
			screenY = Mathf.Clamp(Input.mousePosition.y, 0, Screen.height);
		}

		// The offset between the piece and the pointer's world point keeps the grab point under
		// the finger while dragging.
		offset = gameObject.transform.position - cam.ScreenToWorldPoint(new Vector3(screenX, screenY, 20));
	}

	void OnMouseDrag()
	{
		float screenX = cam.ScreenToWorldPoint(gameObject.transform.position).x;
		float screenY = cam.ScreenToWorldPoint(gameObject.transform.position).y;

		if (Input.touchCount > 0)
		{
			screenX = cam.ScreenToWorldPoint(Input.GetTouch(0).position).x;
			screenY = cam.ScreenToWorldPoint(Input.GetTouch(0).position).y;
		}
		else
		{
			screenX = cam.ScreenToWorldPoint(Input.mousePosition).x;
			screenY = cam.ScreenToWorldPoint(Input.mousePosition).y;
		}

		Vector3 point = new Vector3(screenX, screenY, transform.position.z - offset.z);
		// Adding offset cancels the subtracted offset.z, so the piece keeps its depth.
		transform.position = point + offset;
	}

	void OnMouseUp()
	{
		if (box != null && box.name.Contains("92"))
		{
			box.GetComponent<Game2Stage3Box>().cha = gameObject;
			box.GetComponent<Game2Stage3Box>().CheckLetter();
		}

		transform.position = startPos;
	}

	void OnTriggerEnter(Collider other)
	{
		box = other.gameObject;
	}

	/// <summary>
	/// Clearing only when leaving the remembered box keeps the most recently entered box when
	/// triggers overlap.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject == box)
			box = null;
	}
}
