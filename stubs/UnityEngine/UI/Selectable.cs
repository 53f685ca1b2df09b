// Stand-in for Unity's UnityEngine.UI controls (not the real engine): Selectable, Button, Toggle,
// InputField and Slider with the members the scripts call. A pointer click on an interactable Button
// invokes onClick and on a Toggle flips isOn; setting a value fires onValueChanged only when it changes.
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only the interactable flag is checked here; Unity's Button also refuses the click
            // when an enclosing CanvasGroup blocks interaction, which this stub does not model.
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !interactable)
            {
                return;
            }
            onClick.Invoke();
        }

        internal override string ShowInfo()
        {
            return interactable ? null : "Button interactable=false";
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As in the Button stub, a CanvasGroup that blocks interaction does not stop this
            // toggle, unlike Unity.
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !interactable)
            {
                return;
            }
            isOn = !isOn;
        }

        internal override string ShowInfo()
        {
            return "Toggle " + (isOn ? "on" : "off");
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override string ShowInfo()
        {
            return "InputField \"" + text + "\"";
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override string ShowInfo()
        {
            return "Slider " + value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
