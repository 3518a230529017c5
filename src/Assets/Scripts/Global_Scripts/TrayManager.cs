/*
 * Slides this tray between a closed and an open position while rotating its first child between 60
 * and 0 degrees about z, over 0.25 s. Slide starts the coroutine only when no animation is
 * running. The open flag flips at the start of each animation, so each call toggles the direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrayManager : MonoBehaviour
{
    bool open = false;
    Vector3 openPos = new Vector3(-14.0f, 4.1f, -1.0f);
    Vector3 closedPos = new Vector3(-16.9f, 4.1f, -1.0f);
    bool animating = false;
    Transform arrow;

    void Start()
    {
        // The first child is the part that rotates, so the tray needs at least one child.
        arrow = transform.GetChild(0);
    }

    void Slide()
    {
        if (!animating)
        {
            StartCoroutine(Animate());
        }
    }

    IEnumerator Animate()
    {
        animating = true;
        Vector3 start = openPos;
        Vector3 end = closedPos;
        float animationTime = 0.25f;

        float startRot = 0f;
        float endRot = 60f;
        if (!open)
        {
            start = closedPos;
            end = openPos;
            startRot = 60f;
            endRot = 0f;
        }
        // Flipped before the loop, so open already names the state the tray is moving toward.
        open = !open;
        float timer = 0;

        while (timer < animationTime)
        {
            // timer / animationTime runs from 0 toward 1. Example: after 0.125 s the tray is
            // halfway and the arrow is at 30 degrees.
            transform.position = Vector3.Lerp(start, end, timer / animationTime);
            arrow.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(startRot, endRot, timer / animationTime));
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The last loop step stops short of a fraction of 1, so the final pose is set exactly
        // here.
        transform.position = end;
        arrow.rotation = Quaternion.Euler(0, 0, endRot);

        animating = false;
    }
}
