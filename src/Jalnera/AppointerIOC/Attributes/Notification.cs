/*
 * Attribute that, after an appoint, stamps its notice id onto the target. It then appoints the
 * target again under the key OnSendNotice, which is the name of NotificationIOC's send handler.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 
	/// 
	/// 表示发送一个消息
	/// 
	/// 
	/// 消息大体分为应用级消息和游戏消息
	///		应用级消息:
	///			该类消息一般与应用的整个生命周期相关, 与游戏玩法无直接关联
	///			用户是否开机/关机, 应用是否从其他应用跳转而来
	///			微信分享, 支付等
	///		游戏级消息：
	///			玩家点击按钮/选择关卡 等与游戏玩法直接相关的请求
	/// 通知器(正式使用)使用情况：
	///		View处发送一个消息Notice, Controller和Model监听该消息，如果是需要发送命令时，注入命令IOC，
	///		之后Controller发送Response消息，View监听该消息
	/// 
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	public class Notification : AppointIOCAttribute
	{
		public int NoticeName{get;set;}
		public int Opportunity {get;set;}

		public Notification(int noticeName, int opportunity = 4):base(typeof(NotificationIOC), "OnSendNotice", string.Empty)
		{
			NoticeName = noticeName;
			Opportunity = opportunity;
		}

		public override void AttrisAfterAppoint<T>(ref T target)
		{
			// The base hook does nothing. The target must implement INotice for the name to be
			// set.
			base.AttrisAfterAppoint(ref target);
			(target as INotice).SetNoticeName(NoticeName);
			IOCManager.Appoint(Key, target, Alias);
		}
	}
}
