// Stand-in for Unity's UnityEngine.UI graphics (not the real engine): Graphic, MaskableGraphic, Text,
// Image and RawImage with the members the scripts call. Nothing is drawn; ShowInfo tells what a screen
// would show.
using System.Globalization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        internal override string ShowInfo()
        {
            return "Text \"" + text + "\"";
        }
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the RectTransform to the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null)
            {
                return;
            }
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }

        internal override string ShowInfo()
        {
            return "Image sprite=" + (sprite == null ? "none" : sprite.name) + " fill=" + fillAmount.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        internal override string ShowInfo()
        {
            return "RawImage tex=" + (texture == null ? "none" : texture.width + "x" + texture.height);
        }
    }
}
