// Stand-in for Unity's UnityEngine.TextEditor and GUIUtility (not the real engine): the clipboard is
// kept in GUIUtility.systemCopyBuffer.
namespace UnityEngine
{
    public class TextEditor
    {
        int selectStart;
        int selectEnd;

        public string text { get; set; } = "";

        public string SelectedText
        {
            get
            {
                int a = Mathf.Clamp(Mathf.Min(selectStart, selectEnd), 0, text.Length);
                int b = Mathf.Clamp(Mathf.Max(selectStart, selectEnd), 0, text.Length);
                return text.Substring(a, b - a);
            }
        }

        // As Unity: gaining focus selects the whole text.
        public void OnFocus()
        {
            SelectAll();
        }

        public void SelectAll()
        {
            selectStart = 0;
            selectEnd = text.Length;
        }

        public void Copy()
        {
            if (selectStart != selectEnd)
            {
                GUIUtility.systemCopyBuffer = SelectedText;
            }
        }
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
