/*
 * Serializable record of one question: text, answers and a step array.
 */
using UnityEngine;

[System.Serializable]
public class BombGameQuestion  {



    public string[] typenumberstep;
	public string questionText;
	public string[] answers;
	

}
