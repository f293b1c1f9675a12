// Stand-in for the Unity engine (not rebuilt here): TextMesh Pro text, links parsed from <link=ID> tags, FindIntersectingLink, input field.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;
    }

    public struct TMP_LinkInfo
    {
        internal string id;
        internal int firstLine;
        internal int lastLine;

        public string GetLinkID() => id;
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";

        public VertexGradient colorGradient { get; set; }

        // The links of the text in order, each with the lines (split on '\n') its tags span.
        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                string s = text ?? "";
                for (int at = s.IndexOf("<link="); at >= 0; at = s.IndexOf("<link=", at + 1))
                {
                    int close = s.IndexOf('>', at);
                    if (close < 0)
                    {
                        break;
                    }
                    int end = s.IndexOf("</link>", close);
                    links.Add(new TMP_LinkInfo
                    {
                        id = s.Substring(at + 6, close - at - 6).Trim('"', '\''),
                        firstLine = LineOf(s, at),
                        lastLine = LineOf(s, end < 0 ? close : end),
                    });
                }
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }

        private static int LineOf(string s, int index) => s.Take(index).Count(ch => ch == '\n');
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public static class TMP_TextUtilities
    {
        // Lines lie Engine.LineHeight apart going down from the text's screen point: line k spans
        // y in (p.y - (k+1)*h, p.y - k*h]. The first link on the line under position, else -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            Vector3 p = Engine.ScreenPoint(text.transform);
            if (position.y > p.y)
            {
                return -1;
            }
            int line = (int)System.Math.Floor((p.y - position.y) / Engine.LineHeight);
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
            {
                if (links[i].firstLine <= line && line <= links[i].lastLine)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
