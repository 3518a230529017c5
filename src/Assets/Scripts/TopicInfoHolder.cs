/// <summary>
/// The results of one topic in a stage, as they are saved to the Framing server.
/// </summary>
[System.Serializable]
public class TopicInfoHolder
{
    public string topic_key;
    public string game_key;
    public int num_asked;
    public int num_correct;
    public float average_ans_time;
}
