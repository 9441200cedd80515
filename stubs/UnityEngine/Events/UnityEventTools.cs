// Stand-in for Unity's editor API UnityEditor.Events.UnityEventTools (Unity is not on this machine): what a prefab or scene
// holds when a button is wired to a handler in the editor, a persistent listener of the event (UnityEventBase).
using UnityEngine.Events;

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		/// <summary>Wires the event to a method of a UnityEngine.Object (call's target), as the editor's event list does.</summary>
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistentCall(call);
	}
}
