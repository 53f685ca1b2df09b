// Stand-in for Unity's UnityEngine.UI layout types (not the real engine): the layout groups and ScrollRect
// the scripts use. Children are not arranged; GridLayoutGroup keeps its cell size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    public class ScrollRect : UIBehaviour
    {
    }
}
