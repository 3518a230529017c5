/*
 * Controls the level boxes of a world view. Each handler takes a string array whose first element
 * is parsed as an index into levelBoxes. Boxes open and close by toggling their active state.
 * PlayAudio stops every box and then plays a clip for that level in the language stored on the
 * FramingSave of the "Save Object" GameObject. Play hands the index to the GameScript on
 * "NotificationCam" and starts it. Start has to run before PlayAudio, because it fetches the save.
 */
using UnityEngine;

[System.Serializable]
public class WorldViewManager : MonoBehaviour
{
	public GameObject[] levelBoxes;


    //audio
    [AssetPath.Attribute(typeof(AudioClip))] public string[] EnglishAudio;
    [AssetPath.Attribute(typeof(AudioClip))] public string[] FrenchAudio;
    [AssetPath.Attribute(typeof(AudioClip))] public string[] DutchAudio;

    FramingSave save;

	void Start ()
	{
		save = GameObject.Find ("Save Object").GetComponent<FramingSave> ();
	}

	void OpenLevelBox (string[] level)
	{
		int noOfLevel = 0;
		// TryParse leaves 0 on failure, so text that is not a number targets box 0.
		int.TryParse (level[0], out noOfLevel);
        
		levelBoxes [noOfLevel].SetActive (true);
	}

	void CloseBox (string[] level)
	{
		int noOfLevel = 0;
		int.TryParse (level [0], out noOfLevel);
		// The clip is stopped before the box is deactivated.
		levelBoxes [noOfLevel].GetComponent<AudioSource> ().Stop ();
		levelBoxes [noOfLevel].SetActive (false);
	}

    void Close()
    {
        this.gameObject.SetActive(false);
    }

	void PlayAudio (string[] level)
	{
		// Stopping every box first means only the requested level is heard.
		for (int i = 0; i < levelBoxes.Length; i++) {
			levelBoxes [i].GetComponent<AudioSource>().Stop();
		}

		int noOfLevel = 0;
		int.TryParse (level [0], out noOfLevel);

       

        // The language is matched by exact string. Any other value keeps the box's current clip
        // and plays it again.
        if (save.languageSelected == "English")
        {
            // The previous clip is unloaded before it is replaced, so reloading a language does
            // not keep both clips in memory.
            if (levelBoxes[noOfLevel].GetComponent<AudioSource>().clip != null)
            {
                Resources.UnloadAsset(levelBoxes[noOfLevel].GetComponent<AudioSource>().clip);
            }
            levelBoxes[noOfLevel].GetComponent<AudioSource>().clip = Resources.Load<AudioClip>(AssetPath.ConvertToResourcesPath(EnglishAudio[noOfLevel]));
        }
        if (save.languageSelected == "French")
        {
            if (levelBoxes[noOfLevel].GetComponent<AudioSource>().clip != null)
            {
                Resources.UnloadAsset(levelBoxes[noOfLevel].GetComponent<AudioSource>().clip);
            }
            levelBoxes[noOfLevel].GetComponent<AudioSource>().clip = Resources.Load<AudioClip>(AssetPath.ConvertToResourcesPath(FrenchAudio[noOfLevel]));

        }
        if (save.languageSelected == "Dutch")
        {
            if (levelBoxes[noOfLevel].GetComponent<AudioSource>().clip != null)
            {
                Resources.UnloadAsset(levelBoxes[noOfLevel].GetComponent<AudioSource>().clip);
            }
            levelBoxes[noOfLevel].GetComponent<AudioSource>().clip = Resources.Load<AudioClip>(AssetPath.ConvertToResourcesPath(DutchAudio[noOfLevel]));
        }

        levelBoxes [noOfLevel].GetComponent<AudioSource> ().Play ();
    }

	void Play (string[] level)
	{
		int noOfLevel = 0;
		int.TryParse (level [0], out noOfLevel);

		// The level's audio is stopped before the game starts. The game index is set before Play
		// is called.
		levelBoxes [noOfLevel].GetComponent<AudioSource> ().Stop ();
		GameObject.Find ("NotificationCam").GetComponent<GameScript>().game = noOfLevel;
        GameObject.Find("NotificationCam").GetComponent<GameScript>().Play();
	}
}
