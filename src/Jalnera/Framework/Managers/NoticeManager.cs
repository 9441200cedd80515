using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Managers
{
	/// <summary>
	/// Notice handler; the notice is passed by ref, so a handler may replace the notice that later
	/// handlers receive.
	/// </summary>
	public delegate void NoticeDelegate(ref INotice param);
}
