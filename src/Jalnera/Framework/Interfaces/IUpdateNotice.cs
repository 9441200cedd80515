/*
 * Notice that carries its IUpdate target and can be disposed.
 */
namespace Jalnera.Framework.Interfaces
{
	public interface IUpdateNotice : INotice,IDispose
	{
		IUpdate Target { get; set; }
	}
}
