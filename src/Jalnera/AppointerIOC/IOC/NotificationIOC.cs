/*
 * Connects notice handlers to the NoticeManager according to the RegisterNotification attributes
 * on their methods. OnAddNotice reflects over a handler's method, registers it once per attribute
 * and records one attribute holder per notice id in a map keyed by the delegate. OnRemoveNotice
 * unregisters one id and drops its holders. Around delivery, CheckAttributesBeforeInvoke and
 * CheckAttributesAfterInvoke walk the notice's invocation list and apply each handler's matching
 * attribute: one-shot handlers are unregistered and invoked, and store-back handlers return the
 * notice to the IOC store. Holders removed during a walk are pooled only when the walk ends.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;

namespace Jalnera.AppointerIOC.IOC
{
	[ContainerInitPriority(15)]
	public class NotificationIOC : ContainerIOC, INotificationIOC
	{
		/// <summary>
		/// Holders queued by RemoveNoticeByAttribute during a walk. WalkAttributes pools them and
		/// clears this list after its loop, so no holder is reused while the walk is still reading
		/// the map.
		/// </summary>
		private List<NoticeAttributeHolder>                      mWillDeleted       = new List<NoticeAttributeHolder>();
		/// <summary>
		/// For each handler delegate, one holder per RegisterNotification attribute on its method,
		/// pairing that attribute with the delegate.
		/// </summary>
		private KeyValueList<NoticeDelegate, List<NoticeAttributeHolder>> mDelegateAttributeHoldersMap = new KeyValueList<NoticeDelegate, List<NoticeAttributeHolder>>();
		private Type                                             mRegisterNotificationType;
		private NoticeManager                                    mNoticeManager;

		public NotificationIOC():base()
		{
			mRegisterNotificationType = typeof(Jalnera.AppointerIOC.Attributes.RegisterNotification);
			mNoticeManager = Singletons<NoticeManager>.Instance;
		}

		protected override void Purge()
		{
			base.Purge();
			// After a purge these fields are null, and the null checks in OnRemoveNotice and
			// WalkAttributes test for that.
			Utils.Reclaim(ref mWillDeleted, true, false);
			Utils.Reclaim(ref mDelegateAttributeHoldersMap, true, false);
			mRegisterNotificationType = null;
			mNoticeManager = null;
		}

		public override void Start()
		{
			base.Start();
			// 注册解析类型
			Register<Notice, INotice>("Notice", Pooling<Notice>.Instance);
			Register<NoticeDelegateHolder, INoticeDelegateHolder>("NoticeDelegateHolder", Pooling<NoticeDelegateHolder>.Instance);
		}

		public override void Finish()
		{
			base.Finish();
			// The container is published before the handlers are bound. The four SetAppoint calls
			// attach the add and remove handlers for INoticeDelegateHolder and two send handlers
			// for INotice.
			Singletons<IOCManager>.Instance.NotificationContainer = this;

			SetAppoint<INoticeDelegateHolder>(this, OnAddNotice<INoticeDelegateHolder>);
			SetAppoint<INoticeDelegateHolder>(this, OnRemoveNotice<INoticeDelegateHolder>);
			SetAppoint<INotice>(this, OnSendNotice<INotice>);
			SetAppoint<INotice>(this, OnSendCommonNotice<INotice>);
		}


		/// <summary>
		/// 监听消息
		/// </summary>
		/// <param name="iOCDelegate"></param>
		public void AddNotices(NoticeDelegate iOCDelegate)
		{
			// No NoticeName is filled in here, because OnAddNotice takes the ids from the method's
			// attributes rather than from the holder.
			INoticeDelegateHolder holder = Resolve<INoticeDelegateHolder>("NoticeDelegateHolder");
			holder.NoticeMethod = iOCDelegate;
			holder.IsRegister   = true;
			holder.Commit();
			IOCManager.Store<INoticeDelegateHolder>("NoticeDelegateHolder", holder as IPoolItem);
		}

		/// <summary>
		/// 取消监听消息
		/// </summary>
		/// <param name="noticeName"></param>
		/// <param name="iOCDelegate"></param>
		public void RemoveNotice(int noticeName, NoticeDelegate iOCDelegate)
		{
			INoticeDelegateHolder holder = Resolve<INoticeDelegateHolder>("NoticeDelegateHolder");
			if (holder != null)
			{
				// Removal targets one id, so a method with several attributes stays registered for
				// the others.
				holder.NoticeName   = noticeName;
				holder.NoticeMethod = iOCDelegate;
				holder.IsRegister   = false;
				holder.Commit();
				IOCManager.Store<INoticeDelegateHolder>("NoticeDelegateHolder", holder as IPoolItem);
			}
		}

		/// <summary>
		/// IOC取消注册消息
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="target"></param>
		private void OnRemoveNotice<T>(ref T target)
		{
			T                 tempT   = target;
			INoticeDelegateHolder holder                   = tempT as INoticeDelegateHolder;
			// 注销消息监听器
			Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 6, holder.NoticeName.ToString());
			// Only one id is unregistered. For example, a handler with attributes for notices 3
			// and 5 keeps its holder for 5, and its map entry stays until the last holder goes.
			if (mNoticeManager != null)
			{
				mNoticeManager.Unregister(holder.NoticeName, holder.NoticeMethod);
			}
			if (mDelegateAttributeHoldersMap != null && mDelegateAttributeHoldersMap.IsContainsKey(holder.NoticeMethod))
			{
				List<NoticeAttributeHolder> attributeHolderList = mDelegateAttributeHoldersMap[holder.NoticeMethod];
				// Walks backward so RemoveAt does not shift items not yet visited.
				for (int i = attributeHolderList.Count - 1; i >= 0; i--)
				{
					NoticeAttributeHolder attributeHolder = attributeHolderList[i];
					if (attributeHolder.attribute.NoticeName == holder.NoticeName)
					{
						attributeHolderList.RemoveAt(i);
						// Holders already queued are returned to the pool by WalkAttributes.
						if (mWillDeleted == null || !mWillDeleted.Contains(attributeHolder))
						{
							Pooling<NoticeAttributeHolder>.To(attributeHolder);
						}
					}
				}
				if (attributeHolderList.Count == 0)
				{
					mDelegateAttributeHoldersMap.Remove(holder.NoticeMethod);
				}
			}
		}

		/// <summary>
		/// IOC注册消息
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="target"></param>
		private void OnAddNotice<T>(ref T target)
		{
			// 消息监听器
			NoticeDelegate                   noticeDelegate  = (target as INoticeDelegateHolder).NoticeMethod;
			// Attributes are read from the delegate's method without inheritance, so a method with
			// none registers nothing. Adding the same delegate twice gives it two holders per id
			// and a second Register call.
			object[]                 noticeAttributes = noticeDelegate.Method.GetCustomAttributes(mRegisterNotificationType, false);
			Jalnera.AppointerIOC.Attributes.RegisterNotification attribute;
			List<NoticeAttributeHolder>             attributeHolderList;
			int                         noticeName;
			int length = noticeAttributes.Length;
			NoticeAttributeHolder attributeHolder = null;
			for (int i = 0; i < length; i++)
			{
				attribute              = noticeAttributes[i] as Jalnera.AppointerIOC.Attributes.RegisterNotification;
				noticeName              = attribute.NoticeName;
				// 创建注册包装器
				attributeHolder            = Pooling<NoticeAttributeHolder>.From();
				attributeHolder.attribute         = attribute;
				attributeHolder.noticeDelegate      = noticeDelegate;
				// 获取注册包装器列表，不存在则新建一个
				if (!mDelegateAttributeHoldersMap.IsContainsKey(noticeDelegate))
				{
					mDelegateAttributeHoldersMap[noticeDelegate] = new List<NoticeAttributeHolder>();
				}
				attributeHolderList = mDelegateAttributeHoldersMap[noticeDelegate];
				// 添加包装器到包装器列表中
				attributeHolderList.Add(attributeHolder);
				// 注册消息
				mNoticeManager.Register(noticeName, noticeDelegate);
			}
		}

		/// <summary>
		/// 回调前属性检查
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="noticeDelegate"></param>
		public void CheckAttributesBeforeInvoke<T>(ref INotice notice, NoticeDelegate noticeDelegate, bool checkAutoInvaids = true)
		{
			// Passing false for checkAutoInvaids turns off the one-shot handling in the before
			// check.
			WalkAttributes<T>(ref notice, noticeDelegate, OnCheckAttributesBeforeInvoke<T>, checkAutoInvaids);
		}

		/// <summary>
		/// 回调后属性检查
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="noticeDelegate"></param>
		public void CheckAttributesAfterInvoke<T>(ref INotice notice, NoticeDelegate noticeDelegate, bool checkAutoInvaids = true)
		{
			WalkAttributes<T>(ref notice, noticeDelegate, OnCheckAttributesAfterInvoke<T>, checkAutoInvaids);
		}

		/// <summary>
		/// 遍历属性
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="noticeDelegate"></param>
		/// <param name="onChecker"></param>
		private void WalkAttributes<T>(ref INotice notice, NoticeDelegate noticeDelegate, NoticeHandlerAttributeWalker<T> onChecker, bool checkAutoInvaids = true)
		{
			// Each handler in the multicast chain is checked on its own. Only the first of its
			// holders whose id equals the notice's name is passed to the checker.
			if (noticeDelegate == null)
			{
				return;
			}
#region 检查属性合法性
			System.Delegate[]                  multicastDelegateArray = noticeDelegate.GetInvocationList();
			int                               length;
			NoticeAttributeHolder                   attributeHolder;
			Jalnera.AppointerIOC.Attributes.RegisterNotification attribute;
			NoticeDelegate                      invokeDelegate;
			List<NoticeAttributeHolder>             attributeHolderList;
			int count = multicastDelegateArray.Length;
			int i     = 0;
			for (; i < count; i++)
			{
				attribute   = null;
				invokeDelegate = multicastDelegateArray[i] as NoticeDelegate;
				if (mDelegateAttributeHoldersMap != null && mDelegateAttributeHoldersMap.IsContainsKey(invokeDelegate))
				{
					attributeHolderList = mDelegateAttributeHoldersMap[invokeDelegate];
					length          = attributeHolderList.Count;
					for (int j = 0; j < length; j++)
					{
						attributeHolder = attributeHolderList[j];
						attribute      = attributeHolder.attribute;
						if (attribute.NoticeName == notice.Name)
						{
							onChecker(ref notice, ref invokeDelegate, ref attribute, ref attributeHolder, ref attributeHolderList, checkAutoInvaids);
							break;
						}
					}
				}
			}
#endregion
			// 清除回收失效属性
			if (mWillDeleted != null)
			{
				count = mWillDeleted.Count;
				if (count > 0)
				{
					for (int j = 0; j < count; j++)
					{
						Pooling<NoticeAttributeHolder>.To(mWillDeleted[j]);
					}
					mWillDeleted.Clear();
				}
			}
		}

		/// <summary>
		/// 从消息管理器中移除队列中属性对应的消息
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="delegateItem"></param>
		/// <param name="attributeHolder"></param>
		/// <param name="attributeHolderList"></param>
		private void RemoveNoticeByAttribute(ref INotice notice, ref NoticeDelegate delegateItem,
			ref NoticeAttributeHolder attributeHolder, ref List<NoticeAttributeHolder> attributeHolderList)
		{
			// The holder is queued rather than pooled, and willDeleteFrom records the list it
			// belongs to. Only this delegate is unregistered for this notice id.
			mWillDeleted.Add(attributeHolder);
			attributeHolder.willDeleteFrom = attributeHolderList;
			mNoticeManager.Unregister(notice.Name, delegateItem);
			Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 7, notice.Name.ToString(),
				notice.ToString());
		}

		/// <summary>
		/// 执行前属性检查
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="delegateItem"></param>
		/// <param name="attribute"></param>
		private void OnCheckAttributesBeforeInvoke<T>(
			ref INotice notice, ref NoticeDelegate delegateItem, ref Jalnera.AppointerIOC.Attributes.RegisterNotification attribute,
			ref NoticeAttributeHolder attributeHolder, ref List<NoticeAttributeHolder> attributeHolderList, bool checkAutoInvaids)
		{
			// Only one-shot handlers act here. The attribute is marked Invalid and the handler is
			// unregistered from the manager, and then this check itself invokes the handler.
			if (checkAutoInvaids)
			{
				if (attribute.OnlyOnce)
				{
					attribute.Invalid = true;
					RemoveNoticeByAttribute(ref notice, ref delegateItem, ref attributeHolder, ref attributeHolderList);
					delegateItem.Invoke(ref notice);
				}
			}
		}

		/// <summary>
		/// 执行后属性检查
		/// </summary>
		/// <param name="notice"></param>
		/// <param name="delegateItem"></param>
		/// <param name="attribute"></param>
		private void OnCheckAttributesAfterInvoke<T>(
			ref INotice notice, ref NoticeDelegate delegateItem, ref Jalnera.AppointerIOC.Attributes.RegisterNotification attribute,
			ref NoticeAttributeHolder attributeHolder, ref List<NoticeAttributeHolder> attributeHolderList, bool checkAutoInvaids)
		{
			// With IsCheckRevert set, the notice goes back to the IOC store under the attribute's
			// alias as type T. The log entry is written only when the store succeeds.
			if (attribute.IsCheckRevert)
			{
				IPoolItem poolItem = notice as IPoolItem;
				if (IOCManager.Store<T>(attribute.Alias, poolItem))
				{
					Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 8, notice.Name.ToString());
				}
			}
		}

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="target"></param>
		private void OnSendNotice<T>(ref T target)
		{
			// Delivery is left to NoticeManager; OnSendCommonNotice below does the same through
			// its common-notice call.
			mNoticeManager.SendNoticeIOC<T>(ref target);
		}

		/// <summary>
		/// 发送普通消息
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="target"></param>
		private void OnSendCommonNotice<T>(ref T target)
		{
			mNoticeManager.SendCommonNoticeIOC<T>(ref target);
		}
	}
}
