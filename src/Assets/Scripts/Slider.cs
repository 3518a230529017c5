/*
 * A draggable handle that either reports a 0–1 value to another object (Slider mode) or scrolls a
 * content transform (ScrollBar mode). Start records default positions, turns the inspector limits
 * into world coordinates by adding the parent's position, and computes `max`, the furthest the
 * content can travel. Dragging clamps the handle between the limits and derives `value` from where
 * it sits. In ScrollBar mode that value goes to Scroll, which moves the content. Swiped, the mouse
 * wheel in Update and JumpTo work the other way: they move the content first, then place the
 * handle from the resulting value. SetHeight recomputes `max` and the limits when the content's
 * child count changes.
 */
using UnityEngine;

public class Slider : MonoBehaviour {
	public enum Mode {
		Slider,
		ScrollBar,
		Off
	}
	/// <summary>
	/// Set as offsets from the parent; Start, OnMouseDown, Swiped and SetHeight replace them with
	/// world positions, while initLimit1/initLimit2 keep the inspector values for SetHeight to
	/// rebuild from.
	/// </summary>
	public Vector2 limit1 = new Vector2(0,0), limit2 = new Vector2(0,0);
	Vector2 initLimit1, initLimit2;
	private Vector3 offset = new Vector3();
	protected bool isGrabbed = false, isLetGo = false, transition = false;
	public Camera cam;
	float left, right, topPosY;
	public float value;
	public Mode mode;
	public GameObject reciver;
	public string function;
	public bool horizontal = true, vertical = true;
	Vector2 startLimit1, startLimit2;
	public Transform scroll;
	float max;
	Vector3 scrollStart;
	public int width;
	public float height, visibleHeight, scrollSpeed = 10;
	bool runonce = true;
	Vector3 defaultBarPos, defaultScrollObjectPos;
	public bool active = true;
	public void Reset(){
		Debug.Log("is reset");
		transform.localPosition = defaultBarPos;
		scroll.position= defaultScrollObjectPos;
	}
	public void Start(){
		defaultBarPos = transform.localPosition;
		if (scroll != null){
			defaultScrollObjectPos = scroll.position;
		}
		initLimit1 = limit1;
		initLimit2 = limit2;
		startLimit1 = new Vector2(limit1.x, limit1.y);
		startLimit2 = new Vector2(limit2.x, limit2.y);
		limit1 = new Vector2 (startLimit1.x + transform.parent.position.x, startLimit1.y + transform.parent.position.y);
		limit2 = new Vector2(startLimit2.x + transform.parent.position.x, startLimit2.y + transform.parent.position.y);
		if(mode == Mode.ScrollBar) {
			// When all rows fit, the bar's parent is hidden; for example, 10 children at width 3
			// give 3.33 rows, which fit in a visibleHeight of 4.
			if((float)scroll.childCount/width <= visibleHeight){
				transform.parent.gameObject.SetActive(false);
			}
			// Scroll range is the hidden rows times the row height; for example, 20 children at
			// width 3 give ceil(6.67) = 7 rows, and with visibleHeight 4 and height 1.5 this gives
			// max 4.5.
			max = (Mathf.CeilToInt ((float)scroll.childCount / width) - visibleHeight) * height;
		} else {
			max = limit2.x - limit1.x;
		}
		if(cam == null) {
			cam = Camera.main;
		}
	}
	public void OnEnable () {
		// runonce limits this setup to the first enable, so later re-enables keep the values from
		// then.
		if(runonce){ 
			if(mode == Mode.Slider) {
				left = -startLimit1.x;
				right = transform.parent.position.x + startLimit2.x;
				topPosY = transform.position.x - transform.parent.position.x + (transform.parent.GetComponent<BoxCollider>().bounds.size.x/2);
			} else if(mode == Mode.ScrollBar) {
				topPosY = transform.position.y - transform.parent.position.y + (transform.parent.GetComponent<BoxCollider>().bounds.size.y/2);
				left = -startLimit1.y;
				right = transform.parent.position.y + startLimit2.y;
			}
			runonce = false;
		}
	}
	public void OnMouseDown() {
		isGrabbed = true;
		StopAllCoroutines();
		float x = gameObject.transform.position.x;
		float y =  gameObject.transform.position.y;
		if(Input.touchCount > 0) {
			if(horizontal) {
				x = Mathf.Clamp (Input.GetTouch(0).position.x, 0, Screen.width);
			}
			if(vertical) {
				y = Mathf.Clamp (Input.GetTouch(0).position.y, 0, Screen.height);
			}
		} else {
			if(horizontal) {
				x = Mathf.Clamp (Input.mousePosition.x, 0, Screen.width);
			}
			if(vertical) {
				y = Mathf.Clamp (Input.mousePosition.y, 0, Screen.height);
			}
		}
		isLetGo = false;
		if(mode == Mode.ScrollBar) {
			// World limits are rebuilt on every grab so they follow the parent if it has moved
			// since Start.
			limit1 = new Vector2(startLimit1.x + transform.parent.position.x, startLimit1.y + transform.parent.position.y);
			limit2 = new Vector2(startLimit2.x + transform.parent.position.x, startLimit2.y + transform.parent.position.y);
			left = -limit1.y;
			right = transform.parent.position.y + limit2.y;
			topPosY = transform.position.y - transform.parent.position.y + (transform.parent.GetComponent<BoxCollider>().bounds.size.y/2);
			offset = new Vector3();
		} 
	}
	public void OnMouseDrag() {
		if(!transition) {
			isGrabbed = true;
			float x = gameObject.transform.position.x;
			float y =  gameObject.transform.position.y;
			if(Input.touchCount > 0) {
				if(horizontal) {
					x = cam.ScreenToWorldPoint(Input.GetTouch(0).position).x;
				} else {
					x -= offset.x;
				}
				if (vertical) {
					y = cam.ScreenToWorldPoint(Input.GetTouch(0).position).y;
				} else {
					y -= offset.y;
				}
			} else {
				if(horizontal) {
					x = cam.ScreenToWorldPoint(Input.mousePosition).x;
				} else {
					x -= offset.x;
				}
				if (vertical) {
					y = cam.ScreenToWorldPoint(Input.mousePosition).y;
				} else {
					y -= offset.y;
				}
			}
			// Clamping on an axis is skipped when either limit on that axis is exactly 0.
			if(horizontal && limit1.x != 0 && limit2.x != 0) {
				if(x + offset.x < limit1.x) {
					x = limit1.x - offset.x;
				}
				if(x + offset.x > limit2.x) {
					x = limit2.x - offset.x;
				}
			}
			if(vertical && limit1.y != 0 && limit2.y != 0) {
				if (y < limit1.y) {
					y = limit1.y;
				}
				if (y > limit2.y) {
					y = limit2.y;
				}
			}
			Vector3 pos = new Vector3 (x, y, gameObject.transform.position.z - offset.z);
			transform.position = pos + offset;
			if(mode == Mode.Slider) {
				topPosY = transform.position.x - transform.parent.position.x  + (transform.parent.GetComponent<BoxCollider>().bounds.size.x/2);
				// Fraction of the way from limit1.x to limit2.x; with limits 0 and 4 and the
				// handle at 1 the value is 0.25. SendMessage with DontRequireReceiver raises no
				// error if `reciver` has no method named `function`.
				value = Mathf.Abs((gameObject.transform.position.x - limit1.x) / (limit1.x - limit2.x));
				reciver.SendMessage(function, value,SendMessageOptions.DontRequireReceiver);
			} else if (mode == Mode.ScrollBar) {
				float topPosY = transform.parent.GetComponent<SpriteRenderer>().bounds.size.y/4;
				// Inverted so the top limit gives 0 and the bottom gives 1; with limits -2 and 2
				// and the handle at 1 the value is 1 - 3/4 = 0.25.
				value = 1 - Mathf.Abs((gameObject.transform.position.y - limit1.y) / (limit1.y - limit2.y));
				Scroll(value);
			}
		}
	}
	/// <summary>
	/// Places the handle at the given fraction along x without notifying the receiver or moving the
	/// content.
	/// </summary>
	public void SetSlide(float slider){
		value = slider;
		transform.position = new Vector3( limit1.x + slider * (limit2.x - limit1.x) , transform.position.y, transform.position.z);
	}
	/// <summary>
	/// Adds the enabled axes of `change` to the content, clamps its y to 0..max, derives value =
	/// y/max and moves the handle that fraction down from limit2.y; for example, with max 4.5 and y
	/// 2.25 the value is 0.5 and the handle sits halfway.
	/// </summary>
	public void Swiped(Vector3 change) {
		if (mode != Mode.Off) {
			if (mode == Mode.ScrollBar) {
				limit1 = new Vector2 (startLimit1.x + transform.parent.position.x, startLimit1.y + transform.parent.position.y);
				limit2 = new Vector2 (startLimit2.x + transform.parent.position.x, startLimit2.y + transform.parent.position.y);
			}
			Vector3 pos = new Vector3 ();
			if(horizontal) {
				pos = pos +  new Vector3 (change.x, 0, 0);
			}
			if(vertical) {
				pos = pos +  new Vector3 (0, change.y, 0);
			}
			pos = pos + scroll.localPosition;
			scroll.localPosition = new Vector3 (pos.x, Mathf.Clamp(pos.y, 0, max), pos.z);
			value = scroll.localPosition.y/max;
			float topPosY = GetComponent<SpriteRenderer> ().bounds.size.y / 2;
			float offset = (limit2.y - limit1.y) * value;
			transform.position = new Vector3 (transform.position.x, limit2.y - offset,transform.position.z);
		}
	}
	public void Scroll(float fraction){
		// Skips the move when the product is NaN, such as when `fraction` came from 0/0 because
		// the two limits are equal.
		if (!float.IsNaN(max * fraction)) {
			if(mode == Mode.ScrollBar) scroll.localPosition = new Vector3(0, max * fraction, 0);
			else if (mode == Mode.Slider) scroll.localPosition = new Vector3((max * fraction)+ startLimit1.x, 0, 0);
		}
	}
	void Update () {
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if(active) {
			// Slider mode ignores the wheel; the sign is flipped so that wheel-forward lowers the
			// content's y toward 0.
			if(wheel != 0f && mode != Mode.Slider) Swiped(new Vector3(0, -wheel * scrollSpeed, 0));
		}
	}
	/// <summary>
	/// Applies the same visibility test and `max` formula as Start for a new child count, rebuilds
	/// the world limits from the inspector values, then scrolls back to 0.
	/// </summary>
	public void SetHeight(int childCount) {
		if((float)childCount / width <= visibleHeight){
			transform.parent.gameObject.SetActive(false);
		} else {
			transform.parent.gameObject.SetActive(true);
		}
		max = (Mathf.CeilToInt ((float)childCount / width) - visibleHeight) * height;
		startLimit1 = new Vector2(initLimit1.x, initLimit1.y);
		startLimit2 = new Vector2(initLimit2.x, initLimit2.y);
		limit1 = new Vector2 (startLimit1.x + transform.parent.position.x, startLimit1.y + transform.parent.position.y);
		limit2 = new Vector2(startLimit2.x + transform.parent.position.x, startLimit2.y + transform.parent.position.y);
		value = 0;
		Scroll(value);
	}
	public void JumpTo(int row){
		// For example, 7 rows with visibleHeight 4 give maxRow 3, so row 2 maps to a value of
		// 0.667 and the content moves to 0.667 × max.
		float maxRow = Mathf.CeilToInt ((float)scroll.childCount / width) - visibleHeight;
		value = Mathf.Clamp(1f/maxRow * row, 0, 1); 
		scroll.localPosition = new Vector3 (0, Mathf.Clamp(value * this.max, 0,this.max), 0);
		float topPosY = GetComponent<SpriteRenderer> ().bounds.size.y / 2;
		float offset = (limit2.y - limit1.y) * value;
		transform.position = new Vector3 (transform.position.x, limit2.y - offset,transform.position.z);
	}
	/// <summary>
	/// Moves only the content back to its origin; the handle and `value` stay as they are.
	/// </summary>
	public void Deactivate(){
		scroll.localPosition = new Vector3 (0,0,0);
	}
}
