// Stand-in for Unity's text enums FontStyle and TextAnchor (Unity is not on this machine).
namespace UnityEngine
{
	public enum FontStyle { Normal = 0,  }

	public enum TextAnchor
	{
		UpperLeft = 0, MiddleCenter = 4
	}
}
