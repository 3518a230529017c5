/*
 * Serializable container for a list of question strings, initially empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class G6GeneratedQuestions  {

    public List<string> questions = new List<string>();
	
}
