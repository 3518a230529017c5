using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script is a component of the "fuse" projectile prefab in Game 1. G1Questions also is a component of an question object.
/// </summary>
public class G1Fuse : MonoBehaviour
{
    [HideInInspector]
    public int qNum;
    public G1Questions question;

    // Use this for initialization
    void Start()
    {
        Debug.Log(transform.parent.GetComponent<LineRenderer>().positionCount);
        StartCoroutine("Fuse");
    }

    private void Update()
    {
        // Destroying the fuse also stops its Fuse coroutine, so WireCheck is never reached once
        // the question is completed.
        if (question.completed)
            Destroy(gameObject);
    }

    IEnumerator Fuse()
    {
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < transform.parent.GetComponent<LineRenderer>().positionCount; i++)
        {
            // MoveTowards lands exactly on the target once within 0.2 * deltaTime, so this exact
            // comparison ends; a 1-unit segment takes about five seconds.
            while (transform.position != transform.parent.GetComponent<LineRenderer>().GetPosition(i))
            {
                transform.position = Vector3.MoveTowards(transform.position, transform.parent.GetComponent<LineRenderer>().GetPosition(i), 0.2f * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        question.WireCheck(qNum);
        Destroy(gameObject);
    }
}
