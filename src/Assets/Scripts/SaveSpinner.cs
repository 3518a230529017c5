/*
 * Spins the saving icon at 360 degrees per second of unscaled time while FramingSave reports
 * isSaving, for at most about one second of scaled time, then destroys itself; it survives scene
 * loads meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveSpinner : MonoBehaviour
{
    private FramingSave save;

    public Transform saving;
    
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        save = GameObject.Find("Save Object").GetComponent<FramingSave>();
        StartCoroutine(Saving());
    }

    private IEnumerator Saving()
    {
        float time = 0;
        while(save.isSaving && time < 1)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            saving.rotation = Quaternion.Euler(0, 0, saving.rotation.eulerAngles.z - 360 * Time.unscaledDeltaTime);
        }
        Destroy(gameObject);
    }
}
