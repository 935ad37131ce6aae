// Stand-in for Unity's UnityEngine.UI (Text, Image, Button, Toggle, InputField, Scrollbar, ScrollRect, layout groups) (Unity is not on this machine); only what the game's scripts call, plus host presses.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Does nothing in this stub, unlike Unity, where SetNativeSize resizes the RectTransform to
    /// the sprite's pixel size.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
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

    public class Toggle : Selectable
    {
        public bool isOn;

        /// <summary>
        /// Flips isOn and raises no event, while Unity's Toggle raises onValueChanged whenever isOn
        /// changes. This stub Toggle has no such event.
        /// </summary>
        public void Press()
        {
            if (Usable)
            {
                isOn = !isOn;
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField]
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public void SubmitText(string value)
        {
            if (Usable)
            {
                text = value;
                onEndEdit.Invoke(m_Text);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField]
        float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }
}
