// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (Unity is not on this machine): base of the UI components,
// whose lifecycle methods are virtual so that subclasses override them; the stand-in world calls them by name.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() => isActiveAndEnabled;
	}
}
