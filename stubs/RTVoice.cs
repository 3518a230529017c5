// Stand-in for the RT-Voice asset's Speaker: no sound; it keeps what is being said until Silence.
using System.Collections.Generic;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public class Voice
    {
        public string name;
    }

    public static class Speaker
    {
        public static List<Voice> Voices { get; } = new List<Voice> { new Voice { name = "Default" } };

        // What is being said, or empty
        public static string Speaking { get; private set; } = "";

        /// <summary>
        /// Every argument but text is ignored.
        /// </summary>
        public static string Speak(string text, AudioSource source, Voice voice, bool speakImmediately, float rate, float pitch, float volume, string outputFile, bool forceSSML)
        {
            Speaking = text;
            return System.Guid.NewGuid().ToString();
        }

        public static void Silence() => Speaking = "";
    }
}
