// Stand-in for Unity UI (UnityEngine.UI.Selectable, Navigation, ColorBlock, SpriteState): interactable state, selection states with their transitions, navigation.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp;
		[SerializeField] Selectable m_SelectOnDown;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
		public static Navigation defaultNavigation { get { Navigation n = new Navigation(); n.m_Mode = Mode.Automatic; return n; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor;
		[SerializeField] Color m_HighlightedColor;
		[SerializeField] Color m_PressedColor;
		[SerializeField] Color m_DisabledColor;
		[SerializeField] float m_ColorMultiplier;
		[SerializeField] float m_FadeDuration;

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
				ColorBlock c = new ColorBlock();
				c.m_NormalColor = new Color(1f, 1f, 1f, 1f);
				c.m_HighlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				c.m_PressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
				c.m_DisabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f);
				c.m_ColorMultiplier = 1f;
				c.m_FadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite;
		[SerializeField] Sprite m_PressedSprite;
		[SerializeField] Sprite m_DisabledSprite;

		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	[DisallowMultipleComponent]
	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		static readonly List<Selectable> s_List = new List<Selectable>();
		static Selectable() { UnityHost.Resetting += () => s_List.Clear(); }
		public static List<Selectable> allSelectables { get { return s_List; } }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		SelectionState m_CurrentSelectionState;
		bool isPointerInside, isPointerDown, hasSelection;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}

		// False when this or an enabled CanvasGroup above it (up to one that ignores its parents) is not interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			return true;
		}

		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
			m_CurrentSelectionState = hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
			InternalEvaluateAndTransitionToSelectionState(true);
		}
		protected override void OnDisable()
		{
			s_List.Remove(this);
			InstantClearState();
			base.OnDisable();
		}

		void OnSetProperty() { InternalEvaluateAndTransitionToSelectionState(false); }

		protected virtual void InstantClearState()
		{
			isPointerInside = isPointerDown = hasSelection = false;
			if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
			else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(null);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			Color tint; Sprite sprite;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
				default: tint = m_Colors.normalColor; sprite = null; break;
			}
			if (!gameObject.activeInHierarchy) return;
			if (m_Transition == Transition.ColorTint) StartColorTween(tint * m_Colors.colorMultiplier, instant);
			else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(sprite);
		}
		void StartColorTween(Color target, bool instant) { if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true); }
		void DoSpriteSwap(Sprite newSprite) { if (image != null) image.overrideSprite = newSprite; }

		protected bool IsPressed() { return IsActive() && isPointerInside && isPointerDown; }
		protected bool IsHighlighted(BaseEventData eventData)
		{
			if (!IsActive() || IsPressed()) return false;
			bool selected = hasSelection;
			PointerEventData p = eventData as PointerEventData;
			if (p != null)
				selected |= (isPointerDown && !isPointerInside && p.pointerPress == gameObject) || (!isPointerDown && isPointerInside && (p.pointerPress == gameObject || p.pointerPress == null));
			else selected |= isPointerInside;
			return selected;
		}
		protected void UpdateSelectionState(BaseEventData eventData)
		{
			if (IsPressed()) m_CurrentSelectionState = SelectionState.Pressed;
			else m_CurrentSelectionState = IsHighlighted(eventData) ? SelectionState.Highlighted : SelectionState.Normal;
		}
		void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			UpdateSelectionState(eventData);
			InternalEvaluateAndTransitionToSelectionState(false);
		}
		void InternalEvaluateAndTransitionToSelectionState(bool instant)
		{
			SelectionState s = IsActive() && !IsInteractable() ? SelectionState.Disabled : m_CurrentSelectionState;
			DoStateTransition(s, instant);
		}

		// Automatic navigation: the interactable selectable in that direction that scores best on alignment over squared distance.
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
			Vector3 pos = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, new Vector2(localDir.x, localDir.y)));
			float best = float.NegativeInfinity;
			Selectable pick = null;
			foreach (Selectable sel in s_List)
			{
				if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
				RectTransform r = sel.transform as RectTransform;
				Vector3 centre = r != null ? new Vector3(r.rect.center.x, r.rect.center.y, 0f) : Vector3.zero;
				Vector3 v = sel.transform.TransformPoint(centre) - pos;
				float dot = Vector3.Dot(dir, v);
				if (dot <= 0f) continue;
				float score = dot / v.sqrMagnitude;
				if (score > best) { best = score; pick = sel; }
			}
			return pick;
		}
		static Vector3 PointOnRectEdge(RectTransform rect, Vector2 dir)
		{
			if (rect == null) return Vector3.zero;
			if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
			Rect r = rect.rect;
			return new Vector3(r.center.x + r.width * dir.x * 0.5f, r.center.y + r.height * dir.y * 0.5f, 0f);
		}
		Selectable FindOn(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			return (m_Navigation.mode & axis) != 0 ? FindSelectable(transform.rotation * dir) : null;
		}
		public virtual Selectable FindSelectableOnLeft() { return FindOn(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return FindOn(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return FindOn(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return FindOn(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable target = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Right: target = FindSelectableOnRight(); break;
				case MoveDirection.Up: target = FindSelectableOnUp(); break;
				case MoveDirection.Left: target = FindSelectableOnLeft(); break;
				case MoveDirection.Down: target = FindSelectableOnDown(); break;
			}
			if (target != null && target.IsActive()) eventData.selectedObject = target.gameObject;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
			EvaluateAndTransitionToSelectionState(eventData);
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
			EvaluateAndTransitionToSelectionState(eventData);
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; EvaluateAndTransitionToSelectionState(eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; EvaluateAndTransitionToSelectionState(eventData); }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(eventData); }

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		// Stand-in only: a left mouse click on this object as an input module delivers it (down, up, then click to the handler above).
		public void Click()
		{
			PointerEventData d = new PointerEventData(EventSystem.current);
			d.button = PointerEventData.InputButton.Left;
			d.position = d.pressPosition = RectTransformUtility.WorldToScreenPoint(null, transform.position);
			d.eligibleForClick = true;
			d.clickCount = 1;
			d.rawPointerPress = gameObject;
			GameObject press = ExecuteEvents.ExecuteHierarchy(gameObject, d, ExecuteEvents.pointerDownHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(gameObject);
			d.pointerPress = press != null ? press : clickHandler;
			ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
			if (d.pointerPress != null && d.pointerPress == clickHandler) ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
			d.eligibleForClick = false;
			d.pointerPress = null;
			d.rawPointerPress = null;
		}
	}
}
