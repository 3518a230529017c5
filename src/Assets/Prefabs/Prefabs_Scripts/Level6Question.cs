/*
 * Wall block whose question moves forward one step per DamageWall call. Each step shows that
 * step's sprite and asks Level6GameSettings for the next step. Once step equals the number of
 * questions for questionType, the wall at pos is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Level6Question : MonoBehaviour
{
    public Sprite[] questionSprites;
    public int questionType;
    public int questionNumber;
    public int step;
    private Level6GameSettings settings;
    public Vector2 pos;

    // Start is called before the first frame update
    void Start()
    {
        settings = Camera.main.GetComponent<Level6GameSettings>();
    }

    public void DamageWall()
    {
        step += 1;
        if (settings.questionsCreated[questionType].questions.Count == step)
        {
            settings.DestroyQuestionWall(pos);
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = questionSprites[step];
            settings.GenerateNextStep(questionType, questionNumber, step);
        }
        
    }
}
