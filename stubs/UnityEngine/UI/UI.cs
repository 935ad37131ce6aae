// Stand-in for Unity's UnityEngine.UI (Text, Image, Button, Toggle, InputField, Scrollbar, ScrollRect, layout groups) (Unity is not on this machine); only what the game's scripts call, plus host presses.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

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
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField]
        float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        internal bool Usable
        {
            get { return this && enabled && interactable && gameObject.activeInHierarchy; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void Press()
        {
            if (Usable)
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField]
        bool m_IsOn;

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
                if (value && group != null)
                {
                    foreach (Toggle t in FindObjectsOfType<Toggle>())
                    {
                        if (t != this && t.group == group)
                        {
                            t.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public void Press()
        {
            if (Usable && !(m_IsOn && group != null && !group.allowSwitchOff))
            {
                isOn = !m_IsOn;
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        public Text textComponent;
        [SerializeField]
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                if (Set(value))
                {
                    onValueChanged.Invoke(m_Text);
                }
            }
        }

        bool Set(string value)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            bool changed = value != m_Text;
            m_Text = value;
            if (textComponent != null)
            {
                textComponent.text = value;
            }
            return changed;
        }

        public void SubmitText(string value)
        {
            if (Usable)
            {
                Set(value);
                onValueChanged.Invoke(m_Text);
                onEndEdit.Invoke(m_Text);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        public float size = 0.2f;
        public ScrollEvent onValueChanged = new ScrollEvent();
        [SerializeField]
        float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (value != m_Value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
