// Stand-in for Unity's UnityEngine.UI.Selectable (Unity is not on this machine): base of the controls. Keeps interactable,
// transition, targetGraphic (the Graphic on the same object unless set, as when Unity adds the component) and spriteState,
// and whether the pointer is down on it. IsInteractable also asks the CanvasGroups above it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { ColorTint = 1, SpriteSwap = 2 }

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] SpriteState m_SpriteState;

		protected bool isPointerDown { get; private set; }

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Transition transition { get => m_Transition; set => m_Transition = value; }
		public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }

		public Graphic targetGraphic
		{
			get { if (m_TargetGraphic == null && gameObject != null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
			set => m_TargetGraphic = value;
		}

		public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled)
				{
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }

		protected override void OnDisable() { isPointerDown = false; base.OnDisable(); }
	}
}
