// Stands in for the Unity engine: UnityEngine.TextAsset (a text or binary file asset).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
