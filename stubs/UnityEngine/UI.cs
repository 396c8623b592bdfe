// Stand-in written for this project: the engine's UI components (UnityEngine.UI) as the game's
// scripts use them. Nothing is drawn; the components hold what is set on them, and the state
// the game logic depends on is real: Text.text, InputField.text kept in step with its text
// component, Button.onClick, Toggle.isOn, Slider.value with their change events, and
// Selectable.interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the UI components that draw. Inert: holds its colour and material.</summary>
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;

        Color m_Color = new Color(1f, 1f, 1f, 1f);
        Material m_Material;
        bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The assigned material, else a default UI material shared by all graphics (as in the engine).</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>Inert: the engine fades the drawn alpha, which the stand-in does not draw; color is unchanged, as in the engine.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = string.Empty;

        /// <summary>Never null: setting null stores an empty string, as in the engine.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>Tints of a Selectable's states. A value type: read, change and assign back.</summary>
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        Color m_NormalColor;
        Color m_HighlightedColor;
        Color m_PressedColor;
        Color m_DisabledColor;
        float m_ColorMultiplier;
        float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                var block = new ColorBlock();
                block.m_NormalColor = new Color(1f, 1f, 1f, 1f);
                block.m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                block.m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                block.m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                block.m_ColorMultiplier = 1f;
                block.m_FadeDuration = 0.1f;
                return block;
            }
        }

        public bool Equals(ColorBlock other)
        {
            return m_NormalColor.Equals(other.m_NormalColor)
                && m_HighlightedColor.Equals(other.m_HighlightedColor)
                && m_PressedColor.Equals(other.m_PressedColor)
                && m_DisabledColor.Equals(other.m_DisabledColor)
                && m_ColorMultiplier == other.m_ColorMultiplier
                && m_FadeDuration == other.m_FadeDuration;
        }

        public override bool Equals(object obj)
        {
            return obj is ColorBlock && Equals((ColorBlock)obj);
        }

        public override int GetHashCode()
        {
            return m_NormalColor.GetHashCode() ^ (m_DisabledColor.GetHashCode() << 2) ^ m_ColorMultiplier.GetHashCode();
        }

        public static bool operator ==(ColorBlock a, ColorBlock b) { return a.Equals(b); }
        public static bool operator !=(ColorBlock a, ColorBlock b) { return !a.Equals(b); }
    }

    /// <summary>Base of the interactive UI components.</summary>
    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        /// <summary>Makes this the event system's selected object.</summary>
        public virtual void Select()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null) return;
            eventSystem.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.Claim(ref m_OnClick, this); }
            set { m_OnClick = value; if (value != null) value.owner = this; }
        }

        /// <summary>A left click on an active, interactable button raises onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return UnityEventBase.Claim(ref m_OnValueChanged, this); }
            set { m_OnValueChanged = value; if (value != null) value.owner = this; }
        }

        /// <summary>Setting a different value raises onValueChanged with it.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A left click on an active, interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;
        float m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return UnityEventBase.Claim(ref m_OnValueChanged, this); }
            set { m_OnValueChanged = value; if (value != null) value.owner = this; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { if (m_MinValue == value) return; m_MinValue = value; SetValue(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { if (m_MaxValue == value) return; m_MaxValue = value; SetValue(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; SetValue(m_Value); }
        }

        /// <summary>Clamped to [minValue, maxValue] (rounded with wholeNumbers); a change raises onValueChanged.</summary>
        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { SetValue(value); }
        }

        public float normalizedValue
        {
            get
            {
                if (m_MaxValue == m_MinValue) return 0f;
                return Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue));
            }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Clamp01(value); }
        }

        void SetValue(float input)
        {
            float low = Math.Min(m_MinValue, m_MaxValue);
            float high = Math.Max(m_MinValue, m_MaxValue);
            float newValue = Math.Max(low, Math.Min(high, input));
            if (m_WholeNumbers) newValue = (float)Math.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }

        static float Clamp01(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float m_Value;
        float m_Size = 0.2f;
        ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return UnityEventBase.Claim(ref m_OnValueChanged, this); }
            set { m_OnValueChanged = value; if (value != null) value.owner = this; }
        }

        /// <summary>Clamped to [0, 1]; a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = value < 0f ? 0f : (value > 1f ? 1f : value);
                if (m_Value == newValue) return;
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    /// <summary>
    /// A text entry field. Setting text to a different value stores it, shows it on textComponent
    /// (and the placeholder only while it is empty) and raises onValueChanged with the new text.
    /// The start types into the selected field by setting text a character at a time.
    /// </summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        /// <summary>A click selects the field and focuses it for typing.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            Select();
            ActivateInputField();
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = string.Empty;
        Text m_TextComponent;
        Graphic m_Placeholder;
        bool m_IsFocused;
        bool m_SelectAll;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return UnityEventBase.Claim(ref m_OnValueChanged, this); }
            set { m_OnValueChanged = value; if (value != null) value.owner = this; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText) return;
                m_Text = newText;
                onValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        /// <summary>The Text that shows the field's text.</summary>
        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        /// <summary>Shown (enabled) only while the field is empty.</summary>
        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        public bool isFocused
        {
            get { return m_IsFocused; }
        }

        /// <summary>Starts taking typed text (immediately; the engine waits for the next frame).</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_IsFocused = true;
            m_SelectAll = true;
        }

        /// <summary>A key typed into the field: it replaces the text that focusing the field
        /// selected, else it is added at the end.</summary>
        public void TypeCharacter(char c)
        {
            text = (m_SelectAll ? string.Empty : m_Text) + c;
            m_SelectAll = false;
        }

        public void DeactivateInputField()
        {
            m_IsFocused = false;
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }
    }
}
