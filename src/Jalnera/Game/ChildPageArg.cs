/*
 * Pooled open-argument for the child page that names its page and bundle. Create(childId, userId)
 * defaults to create mode. The IDs have private setters, so only that overload and Revert change
 * them. Revert puts an instance back to edit mode with empty IDs before reuse.
 */
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using System;
using Jalnera.Applications;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
	public class ChildPageArg : IUIEventArg, IPoolItem
	{
		public static ChildPageArg Create(string childId, string userId, bool isCreate = true)
		{
			var arg = Pooling<ChildPageArg>.From();
			arg.IsCreate = isCreate;
			arg.ClientChildID = childId;
			arg.UserID = userId;
			return arg;
		}

		public static ChildPageArg Create()
		{
			return Pooling<ChildPageArg>.From();
		}

		public void Clean()
		{
			Pooling<ChildPageArg>.To(this);
		}

		public void Revert()
		{
			IsCreate = false;
			ClientChildID = string.Empty;
			UserID = string.Empty;
		}
		public bool IsCreate { get; set; }

		public string UINameOverride { get; set; }
		public string UIName
		{
			get
			{
				return "ChildPage";
			}
			set { }
		}
		public string UIABName
		{
			get
			{
				return Consts.GetUIABName("ui_children_page");
			}
			set { }
		}

		public string ClientChildID {
			get;
			private set;
		}

		public string UserID {
			get;
			private set;
		}
		public Action<INotice> LoadedCallBack
		{ get; set; }
	}
}
