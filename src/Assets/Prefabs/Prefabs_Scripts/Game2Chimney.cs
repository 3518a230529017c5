using UnityEngine;

public class Game2Chimney : MonoBehaviour
{
    public float wireValue;
    public bool isFake;

    // Update is called once per frame
    void Update()
    {
        // Chimneys that have fallen off the level are removed here.
        if(transform.position.y < -100)
        {
            Destroy(gameObject);
        }
    }
}
