// Stand-in for Unity's UnityEngine.CanvasGroup (Unity is not on this machine): alpha, interactable and blocksRaycasts for a
// UI subtree. blocksRaycasts is honoured by EventSystem.RaycastAll, interactable by Selectable.IsInteractable.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		float m_Alpha = 1f;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
	}
}
