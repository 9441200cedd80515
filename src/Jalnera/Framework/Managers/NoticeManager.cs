/*
 * Dispatches integer-named notices to multicast handler delegates held in one table on this
 * singleton. Register and Unregister combine and remove delegates. Every SendNotice and IOC send
 * goes through Dispatch, which marks the notice received, lets the IOC notification container act
 * first, then invokes the handlers by ref. The IOC sends write a replaced notice back to the
 * caller's target, and SendNoticeIOC also runs the container's after-invoke check. SendCommand
 * skips the table and goes straight to ControllerManager.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
	/// <summary>
	/// Handlers get the notice by ref, so one may replace it, and the handlers after it and the
	/// sender then see the replacement.
	/// </summary>
	public delegate void NoticeDelegate(ref INotice param);

	/// <summary>
	/// 通知管理：按int名称登记处理方法，发送时按登记顺序把通知交给它们；命令交给ControllerManager。
	/// </summary>
	public class NoticeManager : Singletons<NoticeManager>
	{
		/// <summary>
		/// Only non-null delegates are stored; a name whose last handler is removed is deleted, so
		/// HasNotice means at least one handler.
		/// </summary>
		private readonly Dictionary<int, NoticeDelegate> mHandlers = new Dictionary<int, NoticeDelegate>();

		/// <summary>
		/// 登记处理方法；同一方法登记两次会被调用两次
		/// </summary>
		public void Register(int name, NoticeDelegate handler)
		{
			if (handler == null)
			{
				return;
			}
			NoticeDelegate current;
			// A missing name leaves current null, and null plus handler is just handler.
			mHandlers.TryGetValue(name, out current);
			mHandlers[name] = current + handler;
		}

		/// <summary>
		/// 注销处理方法，每次移除最后登记的一个
		/// </summary>
		public void Unregister(int name, NoticeDelegate handler)
		{
			NoticeDelegate current;
			if (handler == null || !mHandlers.TryGetValue(name, out current))
			{
				return;
			}
			// Removing a handler that was never registered leaves current unchanged.
			current -= handler;
			if (current == null)
			{
				mHandlers.Remove(name);
			}
			else
			{
				mHandlers[name] = current;
			}
		}

		public bool HasNotice(int name)
		{
			return mHandlers.ContainsKey(name);
		}

		/// <summary>
		/// 发送无参数的通知；处理方法收到的是池中的Notice，调用结束后即还回，不要保留它
		/// </summary>
		public void SendNotice(int name)
		{
			if (!HasNotice(name))
			{
				return;
			}
			Notice notice = Pooling<Notice>.From();
			notice.SetNoticeName(name);
			INotice param = notice;
			Dispatch(ref param);
			Pooling<Notice>.To(notice);
		}

		/// <summary>
		/// 按通知的Name发送
		/// </summary>
		public void SendNotice(INotice notice)
		{
			if (notice != null)
			{
				Dispatch(ref notice);
			}
		}

		/// <summary>
		/// 向控制器发送命令；param带上控制器与命令名称后交给ControllerManager
		/// </summary>
		public void SendCommand(int controllerName, int commandName, ICommandParam param = null)
		{
			// With a null param the names are not set and null is passed on.
			if (param != null)
			{
				param.SetControllerName(controllerName);
				param.SetCommandName(commandName);
			}
			Singletons<ControllerManager>.Instance.SendCommand(controllerName, commandName, ref param);
		}

		/// <summary>
		/// 由IOC发送通知：调用后再交给通知容器检查处理方法的RegisterNotification属性（还回通知等）
		/// </summary>
		public void SendNoticeIOC<T>(ref T target)
		{
			// A target that is not an INotice is ignored and nothing is sent.
			INotice notice = target as INotice;
			if (notice == null)
			{
				return;
			}
			// A null result means no handler ran, so the after-invoke check is skipped.
			NoticeDelegate handlers = Dispatch(ref notice);
			var container = Singletons<IOCManager>.Instance.NotificationContainer as NotificationIOC;
			if (container != null && handlers != null)
			{
				container.CheckAttributesAfterInvoke<T>(ref notice, handlers);
			}
			// If a handler swapped in a notice that is not a T, target keeps its original value.
			if (notice is T)
			{
				target = (T)notice;
			}
		}

		/// <summary>
		/// 由IOC发送普通通知，调用后不再检查处理方法的属性
		/// </summary>
		public void SendCommonNoticeIOC<T>(ref T target)
		{
			INotice notice = target as INotice;
			if (notice == null)
			{
				return;
			}
			Dispatch(ref notice);
			if (notice is T)
			{
				target = (T)notice;
			}
		}

		/// <summary>
		/// 把通知交给登记的处理方法，返回调用了的方法。IOC登记的只调用一次的方法先由通知容器调用并注销，
		/// 其余的方法随后重新查找再调用，这样它们在这次发送中新登记的方法（如切换到的状态的）也能收到
		/// </summary>
		private NoticeDelegate Dispatch(ref INotice notice)
		{
			NoticeDelegate handlers;
			// Names with no handlers return here, leaving IsRecivedNotice unset.
			if (!mHandlers.TryGetValue(notice.Name, out handlers))
			{
				return null;
			}
			notice.IsRecivedNotice = true;
			var container = Singletons<IOCManager>.Instance.NotificationContainer as NotificationIOC;
			if (container != null)
			{
				container.CheckAttributesBeforeInvoke<INotice>(ref notice, handlers);
				if (!mHandlers.TryGetValue(notice.Name, out handlers))
				{
					// The container may have removed every handler for this name; then nothing
					// more is invoked and null is returned.
					return null;
				}
			}
			handlers(ref notice);
			// The delegate returned is the one just invoked, which SendNoticeIOC passes to the
			// after-invoke check.
			return handlers;
		}

		public override void Dispose()
		{
			base.Dispose();
			// The table is emptied but kept, so code that cached this instance keeps working.
			mHandlers.Clear();
		}
	}
}
