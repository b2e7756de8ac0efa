// Stand-in for the Unity engine (headless): TextAsset, the text of an asset file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get { return Decode(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }

        internal static string Decode(byte[] bytes)
        {
            string s = Encoding.UTF8.GetString(bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }
    }
}
