// Stand-in for TextMesh Pro: text components that hold their text, colour, alignment and font
// settings, and lay the visible characters out in a plain monospace grid (rich-text tags skipped),
// in the text's local space, for the code that measures or points into text.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] string text_ = "";
        public Color color = Color.white;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Center;
        public float fontSize = 10;
        public float fontSizeMax;
        public Material fontMaterial;

        public string text { get { return text_; } set { text_ = value ?? ""; } }

        // Each character is 0.05 x fontSize wide and 0.1 x fontSize high; lines wrap at the rect's width
        public TMP_TextInfo textInfo
        {
            get
            {
                // Uses fontSizeMax whenever it is above zero; in TextMesh Pro that value only
                // bounds auto-sizing, and the text is laid out at fontSize unless auto-sizing is
                // on.
                float size = fontSizeMax > 0 ? fontSizeMax : fontSize, w = 0.05f * size, h = 0.1f * size;
                float maxWidth = GetComponent<RectTransform>() is RectTransform r && r.sizeDelta.x > 0 ? r.sizeDelta.x : float.MaxValue;
                int perLine = System.Math.Max(1, (int)(maxWidth / w));
                List<string> lines = new List<string>();
                // Every <...> span is removed before layout, whereas TextMesh Pro shows a tag it
                // does not recognise as plain text.
                foreach (string line in Regex.Replace(text_, "<[^>]*>", "").Split('\n'))
                    for (int i = 0; i == 0 || i < line.Length; i += perLine) lines.Add(line.Substring(i, System.Math.Min(perLine, line.Length - i)));
                List<TMP_CharacterInfo> chars = new List<TMP_CharacterInfo>();
                for (int l = 0; l < lines.Count; l++)
                {
                    float lineWidth = lines[l].Length * w, top = lines.Count * h / 2 - l * h;
                    float left = alignment == TextAlignmentOptions.Left || alignment == TextAlignmentOptions.TopLeft || alignment == TextAlignmentOptions.BottomLeft ? -System.Math.Min(maxWidth, lineWidth) / 2
                        : alignment == TextAlignmentOptions.Right || alignment == TextAlignmentOptions.TopRight || alignment == TextAlignmentOptions.BottomRight ? System.Math.Min(maxWidth, lineWidth) / 2 - lineWidth : -lineWidth / 2;
                    for (int i = 0; i < lines[l].Length; i++)
                    {
                        float x = left + i * w;
                        chars.Add(new TMP_CharacterInfo
                        {
                            character = lines[l][i], isVisible = !char.IsWhiteSpace(lines[l][i]),
                            bottomLeft = new Vector3(x, top - h), topLeft = new Vector3(x, top), topRight = new Vector3(x + w, top), bottomRight = new Vector3(x + w, top - h)
                        });
                    }
                }
                // like TextMesh Pro, room for a few more characters than are shown
                while (chars.Count < 8) chars.Add(new TMP_CharacterInfo());
                return new TMP_TextInfo { characterInfo = chars.ToArray() };
            }
        }
    }

    public class TextMeshPro : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // The index of the character nearest to a screen position
        public static int FindNearestCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly)
        {
            Vector3 world = camera.ScreenToWorldPoint(position), scale = text.transform.lossyScale;
            Vector3 local = world - text.transform.position;
            local = new Vector3(scale.x == 0 ? 0 : local.x / scale.x, scale.y == 0 ? 0 : local.y / scale.y, 0);
            TMP_CharacterInfo[] chars = text.textInfo.characterInfo;
            int nearest = 0;
            float best = float.MaxValue;
            for (int i = 0; i < chars.Length; i++)
            {
                if (visibleOnly && !chars[i].isVisible) continue;
                float d = Vector3.Distance(local, (chars[i].bottomLeft + chars[i].topRight) / 2);
                if (d < best) { best = d; nearest = i; }
            }
            return nearest;
        }
    }
}
