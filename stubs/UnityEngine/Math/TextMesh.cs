// Stand-in for Unity's UnityEngine.TextMesh (not the real engine): only the members the scripts call.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;

        internal override string ShowInfo()
        {
            return "TextMesh \"" + text + "\"";
        }
    }
}
