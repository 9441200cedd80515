using System.Collections.Generic;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
	/// <summary>
	/// Notice handler; the notice is passed by ref, so a handler may replace the notice that later
	/// handlers receive.
	/// </summary>
	public delegate void NoticeDelegate(ref INotice param);

	/// <summary>
	/// 通知管理：按int名称登记处理方法，发送时按登记顺序把通知交给它们；命令交给ControllerManager。
	/// </summary>
	public class NoticeManager : Singletons<NoticeManager>
	{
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
			if (param != null)
			{
				param.SetControllerName(controllerName);
				param.SetCommandName(commandName);
			}
			Singletons<ControllerManager>.Instance.SendCommand(controllerName, commandName, ref param);
		}

		/// <summary>
		/// 由IOC发送通知：调用前后交给通知容器检查处理方法的RegisterNotification属性（只调用一次等）
		/// </summary>
		public void SendNoticeIOC<T>(ref T target)
		{
			INotice notice = target as INotice;
			if (notice == null)
			{
				return;
			}
			var container = Singletons<IOCManager>.Instance.NotificationContainer as NotificationIOC;
			NoticeDelegate handlers;
			if (container == null || !mHandlers.TryGetValue(notice.Name, out handlers))
			{
				Dispatch(ref notice);
			}
			else
			{
				// One-time handlers run and unregister inside the before-check, so the handlers are
				// looked up again for the normal call.
				container.CheckAttributesBeforeInvoke<T>(ref notice, handlers);
				if (mHandlers.TryGetValue(notice.Name, out handlers))
				{
					notice.IsRecivedNotice = true;
					handlers(ref notice);
					container.CheckAttributesAfterInvoke<T>(ref notice, handlers);
				}
			}
			if (notice is T)
			{
				target = (T)notice;
			}
		}

		/// <summary>
		/// 由IOC发送普通通知，不检查处理方法的属性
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

		private void Dispatch(ref INotice notice)
		{
			NoticeDelegate handlers;
			if (!mHandlers.TryGetValue(notice.Name, out handlers))
			{
				return;
			}
			notice.IsRecivedNotice = true;
			handlers(ref notice);
		}

		public override void Dispose()
		{
			base.Dispose();
			// The table is emptied but kept, so code that cached this instance keeps working.
			mHandlers.Clear();
		}
	}
}
