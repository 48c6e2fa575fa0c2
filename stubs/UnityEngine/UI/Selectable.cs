// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider,
// InputField, Dropdown, ScrollRect): they keep their state and raise their events as a player's
// touches or the game's code change them. Nothing is drawn; a colour tint lands on the target graphic.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255), disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private bool m_Interactable = true;
		// Not filled from the scene: like the editor's Reset, it defaults to the Graphic on this object.
		private Graphic m_TargetGraphic;
		private bool pointerDown;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>()); }
			set { m_TargetGraphic = value; }
		}
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (IsActive()) DoStateTransition(currentSelectionState, false);
			}
		}

		/// <summary>Interactable itself and not switched off by an enabled CanvasGroup above it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return true;
		}

		protected SelectionState currentSelectionState
		{
			get { return !IsInteractable() ? SelectionState.Disabled : pointerDown ? SelectionState.Pressed : SelectionState.Normal; }
		}

		protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { pointerDown = false; }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy || m_Transition != Transition.ColorTint || targetGraphic == null) return;
			Color tint = state == SelectionState.Disabled ? m_Colors.disabledColor
				: state == SelectionState.Pressed ? m_Colors.pressedColor
				: state == SelectionState.Highlighted ? m_Colors.highlightedColor : m_Colors.normalColor;
			targetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			pointerDown = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			pointerDown = false;
			if (IsActive()) DoStateTransition(currentSelectionState, false);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A click counts only on an active, interactable button.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] private bool m_IsOn;
		// Set when a ToggleGroup registers this toggle (a saved scene would name the group here).
		internal ToggleGroup group;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				// In a group that may not be left empty, the last toggle on stays on.
				if (group != null && IsActive() && (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff)))
				{
					m_IsOn = true;
					group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (group != null) group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (group != null) group.UnregisterToggle(this);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		private readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle)) toggles.Add(toggle);
			if (toggle.group == null) toggle.group = this;
		}

		public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

		/// <summary>Switches every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			if (!toggles.Contains(toggle)) throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
			foreach (Toggle t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
	}

	/// <summary>A press or drag sets the value where the pointer is along the slider's width, left to right.</summary>
	public class Slider : Selectable, IDragHandler
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue = 0f;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>Kept within min and max (and whole when wholeNumbers); a change raises onValueChanged.</summary>
		public float value
		{
			get { return m_WholeNumbers ? Mathf.RoundToInt(m_Value) : m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_WholeNumbers) v = Mathf.RoundToInt(v);
				if (m_Value == v) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		public override void OnPointerDown(PointerEventData eventData) { base.OnPointerDown(eventData); Follow(eventData); }
		public void OnDrag(PointerEventData eventData) { Follow(eventData); }

		void Follow(PointerEventData e)
		{
			var rt = (RectTransform)transform;
			if (IsActive() && IsInteractable() && RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, e.position, e.pressEventCamera, out Vector2 p))
				normalizedValue = Mathf.InverseLerp(rt.rect.x, rt.rect.x + rt.rect.width, p.x);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

		/// <summary>Raised with the text when the typing ends (the host's part: it types, then leaves the field).</summary>
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		/// <summary>A text set is cut to characterLimit when one is set.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? string.Empty;
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) m_Text = m_Text.Substring(0, m_CharacterLimit);
			}
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = Math.Max(0, value); }
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] private Text m_CaptionText;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private int m_Value;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>The chosen option's index; a change shows it in the caption and raises onValueChanged.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		/// <summary>A dropdown as the editor makes it shows its choice in a child "Label" text.</summary>
		protected override void Awake()
		{
			if (m_CaptionText != null) return;
			var label = new GameObject("Label");
			label.transform.SetParent(transform, false);
			m_CaptionText = label.AddComponent<Text>();
		}

		protected override void Start() { RefreshShownValue(); }

		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		/// <summary>A click opens the option list as the editor's template makes it: a child "Dropdown List" with a
		/// toggle "ItemN" an option, labelled with its text; choosing one sets the value and closes the list.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable() || transform.Find("Dropdown List") != null) return;
			var list = new GameObject("Dropdown List");
			list.transform.SetParent(transform, false);
			list.MakeRect();
			for (int i = 0; i < m_Options.Count; i++)
			{
				int index = i;
				var item = new GameObject("Item" + i);
				item.transform.SetParent(list.transform, false);
				item.AddComponent<Toggle>().onValueChanged.AddListener(on => { value = index; Hide(); });
				var label = new GameObject("Item Label");
				label.transform.SetParent(item.transform, false);
				label.AddComponent<Text>().text = m_Options[i].text;
			}
		}

		/// <summary>Closes the option list.</summary>
		public void Hide()
		{
			Transform list = transform.Find("Dropdown List");
			if (list != null) Destroy(list.gameObject);
		}
	}

	public class ScrollRect : UIBehaviour
	{
		/// <summary>Scroll positions are kept as set: there is no drawn content to measure them against.</summary>
		public RectTransform content { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
