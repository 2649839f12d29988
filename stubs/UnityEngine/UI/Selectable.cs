// Stands in for uGUI's controls: Selectable, Button, Toggle, ToggleGroup, Slider, ScrollRect and InputField.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Image m_Image;
        public bool interactable = true;

        public Image image
        {
            get { return m_Image != null ? m_Image : GetComponent<Image>(); }
            set { m_Image = value; }
        }

        // Interactable, and no CanvasGroup above it turns interaction off.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        /// <summary>
        /// These are empty in this stub, while Unity's Selectable changes its selection state and
        /// transition on press and release.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { }
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // This stub refuses every switching off while the group disallows it, while Unity
                // refuses only when no other toggle of the group is on.
                if (!value && m_Group != null && !m_Group.allowSwitchOff) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (value == null) return;
                value.m_Toggles.Add(this);
                if (m_IsOn) value.NotifyToggleOn(this);
            }
        }

        internal void SwitchOff()
        {
            m_IsOn = false;
            onValueChanged.Invoke(false);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff;

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray())
                if (t != on && t.isOn) t.SwitchOff();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_Value;
        public float minValue;
        public float maxValue = 1f;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                // This stub only clamps the value, while Unity's Slider also rounds it under
                // wholeNumbers.
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        /// <summary>
        /// This is a plain field, so setting it raises no event, unlike Unity's setter, which
        /// invokes onValueChanged.
        /// </summary>
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}
