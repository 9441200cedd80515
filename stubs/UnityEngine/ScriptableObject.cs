// Stand-in for Unity's UnityEngine.ScriptableObject (Unity is not on this machine): a data object outside scenes.
// CreateInstance makes one and calls its Awake and OnEnable, as Unity does.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateRaw(type);
			StandInWorld.Message(so, "Awake");
			StandInWorld.Message(so, "OnEnable");
			return so;
		}

		internal static ScriptableObject CreateRaw(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.m_Name = "";
			return so;
		}

	}
}
