using UnityEngine;

public class GenericAudios : MonoBehaviour {
    [AssetPath.Attribute(typeof(AudioClip))]
	public string[] audios;
	FramingSave save;
	DialogueReader reader;
	// Use this for initialization
	void Start () {
		save = GameObject.Find ("Save Object").GetComponent <FramingSave>();
		reader = GameObject.Find ("Dialogue Camera").GetComponent <DialogueReader>();
		if(save.languageSelected == gameObject.name){
			reader.audioGO = gameObject;
			reader.lineNumber = 0;
		}
	}

}
