// Stand-in for the Unity engine's UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems:
// events really call their listeners, a Button's onClick is what the player's "tap" presses,
// an InputField holds what the player's "type" enters. Only the members src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a);
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);
	public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 a, T1 b, T2 c, T3 d);

	public abstract class UnityEventBase
	{
		/// <summary>Listeners set in a scene or prefab: target, method and the object or value it is given (none: the event's value).
		/// A copy of the object calls the target's copy.</summary>
		internal List<Tuple<UnityEngine.Object, string, object>> m_Persistent = new List<Tuple<UnityEngine.Object, string, object>>();
		public void AddPersistentListener(UnityEngine.Object target, string method, object argument = null) { m_Persistent.Add(Tuple.Create(target, method, argument)); }
		protected void invokePersistent(object arg)
		{
			foreach (var p in m_Persistent.ToArray())
			{
				var m = Engine.findMethod(p.Item1.GetType(), p.Item2);
				if (m != null) m.Invoke(p.Item1, m.GetParameters().Length == 0 ? null : new[] { (object)p.Item3 ?? arg });
			}
		}
		internal UnityEventBase copyFor(Dictionary<object, object> map)
		{
			var e = (UnityEventBase)Activator.CreateInstance(GetType());
			Func<object, object> to = o => o != null && map.TryGetValue(o, out object n) ? n : o;
			foreach (var p in m_Persistent) e.m_Persistent.Add(Tuple.Create((UnityEngine.Object)to(p.Item1), p.Item2, to(p.Item3)));
			return e;
		}
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction a) { m_Calls.Add(a); }
		public void RemoveListener(UnityAction a) { m_Calls.Remove(a); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		/// <summary>
		/// Always 0 here, even after AddPersistentListener; Unity's count reports the listeners set
		/// in the scene or prefab.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
		public int listenerCount { get { return m_Calls.Count; } }
		public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); invokePersistent(null); }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { m_Calls.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { m_Calls.Remove(a); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public int listenerCount { get { return m_Calls.Count; } }
		public void Invoke(T0 a) { foreach (var c in m_Calls.ToArray()) c(a); invokePersistent(a); }
	}
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> m_Calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> a) { m_Calls.Add(a); }
		public void RemoveListener(UnityAction<T0, T1> a) { m_Calls.Remove(a); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		/// <summary>
		/// This two-argument event never runs persistent listeners, while Unity's Invoke runs them
		/// as well as the ones added at runtime.
		/// </summary>
		public void Invoke(T0 a, T1 b) { foreach (var c in m_Calls.ToArray()) c(a, b); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int pointerId { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerEnter { get; set; }
		public int clickCount { get; set; } = 1;
	}
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
	public class EventTrigger : MonoBehaviour
	{
		[Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers { get; set; } = new List<Entry>();
		/// <summary>Runs the callbacks registered for the event type (what a touch would do).</summary>
		public void Raise(EventTriggerType type, BaseEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data); }
	}
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }
		/// <summary>
		/// Always false in this stub for any pointer; Unity raycasts the UI under the pointer to
		/// answer.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int id) { return false; }
	}
	public static class ExecuteEvents { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>
		/// Sets the alpha of color at once and ignores duration; Unity tweens the canvas renderer
		/// over the duration and leaves color as it is.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
		/// <summary>
		/// Likewise sets color at once and ignores duration and useAlpha, where Unity fades the
		/// canvas renderer.
		/// </summary>
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
		/// <summary>
		/// Empty here, so no mesh or material rebuild is queued, unlike Unity.
		/// </summary>
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public float lineSpacing { get; set; } = 1;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		/// <summary>
		/// A rough size: characters times font size here, and lines times font size times line
		/// spacing below; Unity measures the font's glyphs.
		/// </summary>
		public float preferredWidth { get { return (text ?? "").Length * fontSize; } }
		public float preferredHeight { get { return ((text ?? "").Split('\n').Length) * fontSize * lineSpacing; } }
	}
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get; set; } = 1;
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public bool preserveAspect { get; set; }
		public Texture mainTexture { get { return sprite?.texture; } }
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor, selectedColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1 }; } }
	}
	public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite, selectedSprite; }
	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public Transition transition { get; set; }
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public SpriteState spriteState { get; set; }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
		/// <summary>
		/// Only interactable is checked; Unity's answer is also false when a parent CanvasGroup
		/// blocks interaction.
		/// </summary>
		public bool IsInteractable() { return interactable; }
	}
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>What a tap does: runs onClick when the button is interactable.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool m_IsOn;
		ToggleGroup m_Group;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.notifyOn(this);
				onValueChanged.Invoke(value);
			}
		}
	}
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
		internal void notifyOn(Toggle t) { foreach (var o in UnityEngine.Object.FindObjectsOfType<Toggle>()) if (o != t && o.group == this) o.isOn = false; }
		public void SetAllTogglesOff() { foreach (var o in UnityEngine.Object.FindObjectsOfType<Toggle>()) if (o.group == this) o.isOn = false; }
		public bool AnyTogglesOn() { return UnityEngine.Object.FindObjectsOfType<Toggle>().Any(o => o.group == this && o.isOn); }
	}
	public class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum InputType { Standard, AutoCorrect, Password }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public LineType lineType { get; set; }
		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public bool readOnly { get; set; }
		public bool isFocused { get; private set; }
		public bool shouldHideMobileInput { get; set; }
		public OnValidateInput onValidateInput { get; set; }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		/// <summary>What typing does: each character goes through onValidateInput, then editing ends.</summary>
		public void Type(string input)
		{
			string t = "";
			foreach (char c in input ?? "")
			{
				char k = onValidateInput != null ? onValidateInput(t, t.Length, c) : c;
				if (k != '\0') t += k;
			}
			text = t;
			onEndEdit.Invoke(text);
		}
	}
	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float m_Value;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}
		public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + (maxValue - minValue) * value; } }
	}
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float m_Value;
		public float size { get; set; } = 0.2f;
		public int numberOfSteps { get; set; }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		/// <summary>
		/// numberOfSteps is ignored; Unity snaps the value to that many steps when it is above 1.
		/// </summary>
		public float value { get { return m_Value; } set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		Vector2 m_Position = new Vector2(0, 1);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public MovementType movementType { get; set; }
		public Vector2 velocity { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		/// <summary>
		/// Content is not moved, and the event fires at once on every set, even with the same
		/// value; Unity moves the content and reports a change from its LateUpdate.
		/// </summary>
		public Vector2 normalizedPosition { get { return m_Position; } set { m_Position = value; onValueChanged.Invoke(value); } }
		public float verticalNormalizedPosition { get { return m_Position.y; } set { normalizedPosition = new Vector2(m_Position.x, value); } }
		public float horizontalNormalizedPosition { get { return m_Position.x; } set { normalizedPosition = new Vector2(value, m_Position.y); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}
	public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
	public class RectMask2D : UIBehaviour { }
	public class Shadow : UIBehaviour { public Color effectColor { get; set; } public Vector2 effectDistance { get; set; } }
	public class Outline : Shadow { }
	public class LayoutElement : UIBehaviour { public float minWidth { get; set; } public float minHeight { get; set; } public float preferredWidth { get; set; } public float preferredHeight { get; set; } public float flexibleWidth { get; set; } public float flexibleHeight { get; set; } public bool ignoreLayout { get; set; } }
	public class LayoutGroup : UIBehaviour { public RectOffset padding { get; set; } = new RectOffset(); public TextAnchor childAlignment { get; set; } }
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize { get; set; } public Vector2 spacing { get; set; } public int constraintCount { get; set; } }
	public class ContentSizeFitter : UIBehaviour { }
	/// <summary>
	/// The default is 750 by 1334 here; Unity's CanvasScaler starts at 800 by 600.
	/// </summary>
	public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } = new Vector2(750, 1334); public float matchWidthOrHeight { get; set; } }
	public class GraphicRaycaster : UIBehaviour { }
	/// <summary>
	/// Both do nothing, so no layout is ever computed in this stub, while Unity positions and sizes
	/// the children.
	/// </summary>
	public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } public static void MarkLayoutForRebuild(RectTransform r) { } }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public class RectOffset { public int left, right, top, bottom; }
}
