/*
 * Logs a user in and saves topic results to the server through HTTP form posts. FramingLogin posts
 * the username and password to /login and keeps the pending request in a field, so that
 * CancelLogin can drop it. On success it stores the participant ID and tells the LoginManager;
 * otherwise the LoginManager gets an error message. DoSave shows a spinner, then posts the
 * participant ID and the topics as JSON to /save, with isSaving true until the reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Logs the pupil in to the Framing server and saves each stage's results there. Kept across scenes.
/// </summary>
public class FramingSave : MonoBehaviour
{
    //The address of the Framing server
    public string server;
    public string languageSelected = "English";
    public bool loggedIn;
    public bool isSaving;
    public string participantID;
    public List<TopicInfoHolder> topics = new List<TopicInfoHolder>();
    public GameObject saveSpinner;

    private UnityWebRequest login;

    [System.Serializable]
    private class Reply
    {
        public string participant_id;
        public string error;
    }

    [System.Serializable]
    private class Results
    {
        public List<TopicInfoHolder> topics;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator FramingLogin(string user, string password)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", user);
        form.AddField("password", password);
        using UnityWebRequest request = UnityWebRequest.Post(server + "/login", form);
        // The field marks this request as the one in flight. CancelLogin sets it to null, so the
        // check after the send exits without changing the login state or calling the LoginManager.
        login = request;
        yield return request.SendWebRequest();

        //Cancelled while waiting
        if (login != request)
        {
            yield break;
        }
        login = null;

        Reply reply = Read(request);
        if (request.result == UnityWebRequest.Result.Success)
        {
            participantID = reply.participant_id;
            loggedIn = true;
            FindObjectOfType<LoginManager>().Success();
        }
        else
        {
            // The server's own error text is preferred, and the request's error is the fallback.
            // Once the request has finished without success, the result cast to int is never 0, so
            // CancelLogin always shows the message.
            CancelLogin(string.IsNullOrEmpty(reply.error) ? request.error : reply.error, (int)request.result);
        }
    }

    //Stops the login; a code other than 0 shows the message
    public void CancelLogin(string message, int code)
    {
        login = null;
        if (code != 0)
        {
            FindObjectOfType<LoginManager>().Error(message);
        }
    }

    public void LogOut()
    {
        loggedIn = false;
        participantID = null;
        SceneManager.LoadScene("App/Menu");
    }

    public void DoSave()
    {
        isSaving = true;
        Instantiate(saveSpinner);
        StartCoroutine(Save());
    }

    private IEnumerator Save()
    {
        WWWForm form = new WWWForm();
        // A save before login sends an empty participant ID instead of a null one.
        form.AddField("participant_id", participantID ?? string.Empty);
        form.AddField("topics", JsonUtility.ToJson(new Results { topics = topics }));
        using UnityWebRequest request = UnityWebRequest.Post(server + "/save", form);
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("Save failed: " + Read(request).error);
        }
        // This runs whether or not the save succeeded.
        isSaving = false;
    }

    private static Reply Read(UnityWebRequest request)
    {
        string text = request.downloadHandler.text;
        // A body that doesn't start with "{", such as an empty one, isn't parsed. The reply then
        // carries only the request's error, and its participant_id stays null.
        return text.StartsWith("{") ? JsonUtility.FromJson<Reply>(text) : new Reply { error = request.error };
    }
}
