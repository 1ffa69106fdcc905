// Stands in for Unity UI (UnityEngine.UI) and CanvasGroup: graphics keep their state, controls raise their events, layout groups place children.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Controls here draw nothing, and buttons and toggles have no pointer-click or submit
    /// handlers: a click is a direct call to Press. Graphics run their rebuild callback on the next
    /// frame rather than in Unity's canvas update of the same frame, and layout groups re-place
    /// their children in every LateUpdate instead of only when marked dirty.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [System.NonSerialized] bool layoutPending;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? transform as RectTransform;

        protected override void OnEnable() { base.OnEnable(); SetLayoutDirty(); }

        // The canvas rebuild: LayoutComplete runs once at the start of the next frame after a change.
        public virtual void SetLayoutDirty()
        {
            if (layoutPending) return;
            layoutPending = true;
            Host.NextFrame(() => { layoutPending = false; if (this != null && IsActive()) LayoutComplete(); });
        }
        public virtual void LayoutComplete() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        static Font defaultFont;
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
        [System.NonSerialized] TextGenerator generator;

        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                SetLayoutDirty();
            }
        }
        // A scene's Text always carries a font; one built in code gets the shared default.
        public Font font { get => m_Font ??= defaultFont ??= new Font(); set { m_Font = value; SetLayoutDirty(); } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize == value) return; m_FontSize = value; SetLayoutDirty(); } }
        // The generator reports the size best fit would use: the largest that fits the rect (lines a font size high, wrapped by glyph advance).
        public TextGenerator cachedTextGenerator
        {
            get
            {
                generator ??= new TextGenerator();
                generator.fontSizeUsedForBestFit = resizeTextForBestFit ? BestFit() : m_FontSize;
                return generator;
            }
        }
        /// <summary>
        /// Lines break at any character rather than at word boundaries, and a line's height is
        /// taken as the font size, so the result can differ from the size Unity's generator would
        /// pick.
        /// </summary>
        int BestFit()
        {
            Rect r = rectTransform.rect;
            for (int size = resizeTextMaxSize; size > resizeTextMinSize; size--)
            {
                int lines = 1; float x = 0;
                foreach (char c in m_Text)
                {
                    if (c == '\n') { lines++; x = 0; continue; }
                    font.GetCharacterInfo(c, out CharacterInfo ci, size);
                    if (x > 0 && x + ci.advance > r.width) { lines++; x = 0; }
                    x += ci.advance;
                }
                if (x <= r.width && lines * size <= r.height) return size;
            }
            return resizeTextMinSize;
        }
        public override string ToString() => name + " (Text: " + m_Text + ")";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] SpriteState m_SpriteState;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        // As the editor does when the control is added: the graphic on the same object is the target.
        protected override void Awake() { base.Awake(); if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }

        // Interactable, and no enclosing CanvasGroup forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // What a click on the button does: nothing unless it is active and interactable.
        public void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group { get => m_Group; set { m_Group = value; SetToggleGroup(value, true); } }

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        // As Unity does: in a group, turning the last one off (switch-off not allowed) keeps it on,
        // and the listeners still hear the (unchanged) state.
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        // What a click on the toggle does.
        public void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [System.NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        /// <summary>
        /// There is no start-up check: Unity's group, when switch-off is not allowed, turns on a
        /// registered toggle if none is on and turns off all but one if several are; here toggles
        /// keep whatever state they were given.
        /// </summary>
        internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) => m_Toggles.Remove(t);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // A toggle outside the group is accepted and still turns the members off, where Unity
            // throws an ArgumentException.
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray())
                t.isOn = false;
            m_AllowSwitchOff = old;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public Direction direction;
        public RectTransform fillRect;
        [SerializeField] float m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;

        /// <summary>
        /// There is no minimum: the range is always 0 to maxValue, where Unity's slider also has
        /// minValue.
        /// </summary>
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => Mathf.Approximately(0, m_MaxValue) ? 0 : Mathf.InverseLerp(0, m_MaxValue, value);
            set => this.value = Mathf.Lerp(0, m_MaxValue, value);
        }

        float Clamp(float v) { v = Mathf.Clamp(v, 0, m_MaxValue); return m_WholeNumbers ? Mathf.Round(v) : v; }

        /// <summary>
        /// Only the stored value changes; the fill rect's anchors are not updated as Unity does
        /// when the value changes.
        /// </summary>
        protected virtual void Set(float input)
        {
            float v = Clamp(input);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        // Moves the value to where the pointer is along the slider (its fill area if set, else itself).
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            // Unity prefers the handle's container rect and uses the fill area only when there is
            // no handle; this slider has no handle rect.
            RectTransform area = fillRect != null && fillRect.parent is RectTransform p ? p : GetComponent<RectTransform>() ?? transform as RectTransform;
            if (area == null) return;
            Rect r = area.rect;
            Vector3 local = area.InverseTransformPoint(eventData.position);   // UI world space is screen space here
            bool vertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
            float size = vertical ? r.height : r.width;
            if (size <= 0) return;
            float t = Mathf.Clamp01(vertical ? (local.y - r.y) / size : (local.x - r.x) / size);
            normalizedValue = direction == Direction.RightToLeft || direction == Direction.TopToBottom ? 1 - t : t;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        public float decelerationRate = 0.135f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [System.NonSerialized] Vector2 m_Velocity, lastPointer;
        [System.NonSerialized] bool dragging;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        RectTransform View => viewport != null ? viewport : GetComponent<RectTransform>() ?? transform as RectTransform;

        // Content and view edges along an axis, in the view's local space.
        void Bounds(int axis, out float cMin, out float cSize, out float vMin, out float vSize)
        {
            RectTransform v = View;
            Rect cr = content.rect, vr = v.rect;
            Vector3 lo = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.x, cr.y))), hi = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.xMax, cr.yMax)));
            cMin = axis == 0 ? lo.x : lo.y;
            cSize = axis == 0 ? hi.x - lo.x : hi.y - lo.y;
            vMin = axis == 0 ? vr.x : vr.y;
            vSize = axis == 0 ? vr.width : vr.height;
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            Bounds(axis, out float cMin, out float cSize, out float vMin, out float vSize);
            if (cSize <= vSize) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / (cSize - vSize);
        }

        void SetNormalized(int axis, float value)
        {
            if (content == null) return;
            Bounds(axis, out float cMin, out float cSize, out float vMin, out float vSize);
            float newMin = vMin - value * (cSize - vSize);
            Move(axis, newMin - cMin);
        }

        void Move(int axis, float delta)
        {
            if (Mathf.Abs(delta) < 1e-4f) return;
            RectTransform v = View;
            content.position += v.TransformPoint(axis == 0 ? new Vector3(delta, 0) : new Vector3(0, delta)) - v.TransformPoint(Vector3.zero);
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(1, value); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        // Moves the content by delta where the axis allows, kept within the view (clamped movement).
        void Scroll(Vector2 delta)
        {
            // Unity's default movement type is Elastic, letting content overshoot and spring back;
            // here every move is clamped.
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                Bounds(axis, out float cMin, out float cSize, out float vMin, out float vSize);
                float d = axis == 0 ? delta.x : delta.y;
                if (cSize <= vSize) continue;
                float c = Mathf.Clamp(d, vMin + vSize - cSize - cMin, vMin - cMin);   // the content keeps covering the view
                if (c != d) { if (axis == 0) m_Velocity.x = 0; else m_Velocity.y = 0; }
                Move(axis, c);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            dragging = true;
            lastPointer = eventData.position;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || content == null) return;
            Vector2 d = eventData.position - lastPointer;
            lastPointer = eventData.position;
            Scroll(d);
            // Unity takes velocity in LateUpdate from the content's actual movement, smoothed
            // toward it each frame; here it is the last pointer delta over the frame time.
            if (Time.deltaTime > 0) m_Velocity = d / Time.deltaTime;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        protected virtual void LateUpdate()
        {
            if (dragging || content == null || !inertia || m_Velocity == Vector2.zero) { if (!inertia && !dragging) m_Velocity = Vector2.zero; return; }
            float dt = Time.deltaTime;
            Scroll(m_Velocity * dt);
            m_Velocity *= Mathf.Pow(decelerationRate, dt);
            if (m_Velocity.magnitude < 1) m_Velocity = Vector2.zero;
        }
    }

    public interface ILayoutElement { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1;
        public virtual bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
        public virtual float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public virtual float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
        public virtual float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public virtual float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }

        // The active children that take part in layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                Transform t = transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    var c = t.GetChild(i) as RectTransform;
                    if (c == null || !c.gameObject.activeInHierarchy) continue;
                    var ig = c.GetComponent<LayoutElement>();
                    if (ig != null && ig.enabled && ig.ignoreLayout) continue;
                    list.Add(c);
                }
                return list;
            }
        }

        public abstract void SetLayout();
        // The canvas rebuild, every frame after the scripts' updates.
        protected virtual void LateUpdate() => SetLayout();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }

        // Places children one after another from the top-left corner, each at least its LayoutElement's min/preferred size.
        protected void Arrange(int axis)
        {
            // There is no child alignment, control-size or force-expand setting: children always
            // start at the upper-left padding corner and are only ever enlarged, never shrunk, to
            // their LayoutElement sizes.
            float pos = axis == 0 ? m_Padding.left : m_Padding.top;
            foreach (var c in rectChildren)
            {
                Vector2 size = c.rect.size;
                var le = c.GetComponent<LayoutElement>();
                if (le != null && le.enabled)
                {
                    size.x = Mathf.Max(size.x, Mathf.Max(le.minWidth, le.preferredWidth));
                    size.y = Mathf.Max(size.y, Mathf.Max(le.minHeight, le.preferredHeight));
                }
                var top = new Vector2(0, 1);
                if (c.anchorMin != top || c.anchorMax != top) { c.anchorMin = top; c.anchorMax = top; }
                if (c.sizeDelta != size) c.sizeDelta = size;
                Vector2 pivot = c.pivot;
                float x = axis == 0 ? pos : m_Padding.left, y = axis == 0 ? m_Padding.top : pos;
                var p = new Vector2(x + size.x * pivot.x, -(y + size.y * (1 - pivot.y)));
                if (c.anchoredPosition != p) c.anchoredPosition = p;
                pos += (axis == 0 ? size.x : size.y) + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayout() => Arrange(0);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayout() => Arrange(1);
    }
}
