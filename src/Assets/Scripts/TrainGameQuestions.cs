using UnityEngine;

//This class holds a question relating to the game and its answers
[System.Serializable]
public class TrainGameQuestions {
    //What question is asked
    public string questionText;
    //What answers are there
    public string[] answers;
}
