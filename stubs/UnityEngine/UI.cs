// Part of a plain headless stand-in for the Unity engine (not the real engine): the UI components. Nothing is drawn; they hold their state and take clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A UI root; its sortingOrder puts its graphics above or below other canvases'.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        internal Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        /// <summary>Whether the pointer's world point lies inside this graphic's rectangle.</summary>
        internal bool Contains(Vector2 worldPoint)
        {
            var rt = rectTransform;
            if (rt == null || rt.lossyScale.x == 0 || rt.lossyScale.y == 0) return false;   // scaled to nothing: no area to hit
            var local = rt.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, rt.position.z));
            var r = rt.rect;
            return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fill; } set { m_fill = Mathf.Clamp01(value); } }
        private float m_fill = 1f;

        /// <summary>Sizes the rectangle to the sprite's pixels (at 100 px per unit, one screen pixel a sprite pixel).</summary>
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            float k = 100f / sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(sprite.textureRect.width * k, sprite.textureRect.height * k);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        private string m_text = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group { get; set; }
        private bool m_isOn;

        /// <summary>Setting a new value tells the group (turning the others off) and then onValueChanged. In a group that
        /// does not allow all off, the last toggle on stays on.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                if (group != null && group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    if (m_isOn || (!group.allowSwitchOff && !group.AnyTogglesOn()))
                    {
                        m_isOn = true;
                        group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_isOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>The active, enabled toggles whose group is this one.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff { get; set; }

        private IEnumerable<Toggle> Toggles()
        {
            return Engine.AllActiveInOrder().SelectMany(go => go.GetComponents<Toggle>())
                .Where(t => t.enabled && t.group == this).ToList();
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Toggles()) if (t != toggle) t.isOn = false;
        }

        internal bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            try { foreach (var t in Toggles()) t.isOn = false; }
            finally { allowSwitchOff = keep; }
        }
    }
}
