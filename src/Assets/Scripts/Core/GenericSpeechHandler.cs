/*
 * Holds a message and reads it aloud through RTVoice, silencing any current speech first. On
 * Windows it uses the voice at the shared static speaker index; on other platforms it passes no
 * voice.
 */
using UnityEngine;

public class GenericSpeechHandler : MonoBehaviour {
    public static int speaker = 0;
    public string messageToRead;

    public void SetMessage(string newMessage) {
        messageToRead = newMessage;
    }

    public void StopReading() {
        Crosstales.RTVoice.Speaker.Silence();
    }

    public void ReadMessage() {
        Crosstales.RTVoice.Speaker.Silence();
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
            Crosstales.RTVoice.Speaker.Speak(messageToRead, null, Crosstales.RTVoice.Speaker.Voices[speaker], true, 1F, 1F, 1F, string.Empty, true);
        } else {
            Crosstales.RTVoice.Speaker.Speak(messageToRead, null, null, true, 1F, 1F, 1F, string.Empty, true);
        }
    }
}
