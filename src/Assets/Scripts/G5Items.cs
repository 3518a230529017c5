/*
 * Makes a scene object act either as a potion ingredient or as the draggable cauldron, and reports
 * clicks and pours to the G5Stage1Settings component on the main camera. While settings allow
 * clicks, clicking an ingredient may spawn a copy of spawnItem under settings.extraItems, then
 * passes the object's name to CheckItem. An object with cauldron set follows the pointer. During a
 * POUR step its trigger remembers an overlapping vial, and releasing the cauldron there calls
 * CompletePotion.
 */
using UnityEngine;

public class G5Items : MonoBehaviour
{
	private G5Stage1Settings settings;

	public Vector3 startPos;
	private Vector3 offset;
	private Camera cam;

	public bool cauldron;
	public bool vial;

	private GameObject touchedVial;
	public GameObject spawnItem;
	public Vector3 spawnPos;

	void Start()
	{
		settings = Camera.main.GetComponent<G5Stage1Settings>();

		startPos = transform.position;

		cam = Camera.main;
	}

	void OnMouseUp()
	{
		if (settings.itemsCanBeClicked)
		{
			if (!cauldron && !vial)
			{
				if (gameObject.name.Contains("cauldron") || gameObject.name.Contains("vial"))
				{
					// The spawn check must come before CheckItem below, because a right answer
					// there advances recipeStep and this comparison would then read the next step.
					if (gameObject.name == settings.recipes[settings.recipeNO].questionType[settings.recipeStep][1])
					{
						GameObject obj;

						obj = Instantiate(spawnItem, spawnPos, Quaternion.identity);
						// The copy is placed at the spawnPos stored on the spawned object itself,
						// and its startPos is set to match.
						obj.transform.position = obj.GetComponent<G5Items>().spawnPos;
						obj.GetComponent<G5Items>().startPos = obj.transform.position;

						obj.transform.parent = settings.extraItems.transform;
					}
				}
			}

			settings.CheckItem(gameObject.name);
		}

		// touchedVial is only set while canDragCauldron is on, so only a cauldron released over a
		// vial during a POUR step finishes the potion.
		if (cauldron && touchedVial != null)
		{
			settings.CompletePotion();
		}
	}

	void OnMouseDown()
	{
		if (cauldron)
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

			offset = gameObject.transform.position - cam.ScreenToWorldPoint(new Vector3(screenX, screenY, 20));
		}
	}

	void OnMouseDrag()
	{
		if (cauldron)
		{
			float worldX = cam.ScreenToWorldPoint(gameObject.transform.position).x;
			float worldY = cam.ScreenToWorldPoint(gameObject.transform.position).y;

			if (Input.touchCount > 0)
			{
				worldX = cam.ScreenToWorldPoint(Input.GetTouch(0).position).x;
				worldY = cam.ScreenToWorldPoint(Input.GetTouch(0).position).y;
			}
			else
			{
				worldX = cam.ScreenToWorldPoint(Input.mousePosition).x;
				worldY = cam.ScreenToWorldPoint(Input.mousePosition).y;
			}

			// Subtracting offset.z and then adding offset leaves z unchanged, so only x and y
			// follow the pointer, shifted by the grab offset.
			transform.position = new Vector3(worldX, worldY, transform.position.z - offset.z) + offset;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (settings.canDragCauldron)
		{
			if (cauldron && other.GetComponent<G5Items>() != null && other.GetComponent<G5Items>().vial)
			{
				touchedVial = other.gameObject;
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (settings.canDragCauldron)
		{
			if (cauldron && other.GetComponent<G5Items>() != null && other.GetComponent<G5Items>().vial)
			{
				touchedVial = null;
			}
		}
	}
}
