// Stand-in for Unity's UI: Selectable and the controls (Button, Toggle, Slider, Scrollbar, ScrollRect,
// InputField) as plain state driven by pointer events.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        private Graphic targetGraphicField;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return targetGraphicField != null ? targetGraphicField : GetComponent<Graphic>(); } set { targetGraphicField = value; } }

        // Not interactable when a parent CanvasGroup says so.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Any pointer button selects here, while Unity reacts only to the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable()) Select();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// Any pointer button clicks here, while Unity's Button and Toggle ignore clicks that are
        /// not from the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// No ToggleGroup is consulted here, so turning one toggle on never turns its siblings off
        /// as a group does in Unity.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;

        public float value { get { return m_Value; } set { Set(value); } }

        /// <summary>
        /// No change event is raised here, while Unity's Slider invokes onValueChanged when the
        /// value changes.
        /// </summary>
        private void Set(float v)
        {
            v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            m_Value = v;
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public bool horizontal = true;
        public bool vertical = true;
        private Vector2 position = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        // Kept as plain state (0..1 on each axis); no layout is computed.
        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                if (position == value) return;
                position = value;
            }
        }
        public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
        public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        public Color selectionColor = new Color(0.65882355f, 0.807843149f, 1f, 0.752941191f);
        public bool shouldHideMobileInput;
        private Text textComponentField;

        public Text textComponent
        {
            get { return textComponentField != null ? textComponentField : GetComponentsInChildren<Text>(true).FirstOrDefault(); }
            set { textComponentField = value; }
        }

        public string text
        {
            get { return m_Text; }
            // No change event is raised here, while Unity's InputField invokes onValueChanged when
            // its text changes.
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
            }
        }

        // No keyboard or caret here: focusing and caret moves change nothing.
        public void ActivateInputField() { }
        public void DeactivateInputField() { }
        public void MoveTextStart(bool shift) { }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }
    }
}
