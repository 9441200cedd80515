/*
 * Marks a method as a handler for a notice id. NotificationIOC reads these attributes when the
 * method's delegate is added, applies OnlyOnce, IsCheckRevert and Alias around each invocation,
 * and sets Invalid on one-shot handlers.
 */
using Jalnera.AppointerIOC.IOC;
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 
	/// 表示该方法为回调方法
	/// 
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	public class RegisterNotification : AppointIOCAttribute
	{
		public int NoticeName{get;set;}
		public bool OnlyOnce{get;set;}
		public bool IsCheckRevert{get;set;}
		public int Opportunity{get;set;}
		public bool Invalid{get;set;}

		public RegisterNotification(int noticeName, bool onlyOnce = false, int opportunity = 4, bool isCheckRevert = false):base(typeof(NotificationIOC))
		{
			NoticeName = noticeName;
			OnlyOnce = onlyOnce;
			IsCheckRevert = isCheckRevert;
			Opportunity = opportunity;
			Invalid = false;
		}

		/// <summary>
		/// Alias form: Key is empty and the handler is never one-shot.
		/// </summary>
		public RegisterNotification(int noticeName, string alias, bool isCheckRevert, int opportunity = 4):base(typeof(NotificationIOC), string.Empty, alias)
		{
			NoticeName = noticeName;
			OnlyOnce = false;
			IsCheckRevert = isCheckRevert;
			Opportunity = opportunity;
			Invalid = false;
		}
	}
}
