using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 属性-方法IOC: 通过给方法设置属性, 然后进行IOC注入
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class MethodINJ : Attribute
	{
		/// <summary>
		/// 命令执行前先触发的命令
		/// </summary>
		public string BeforeAppointName{get;set;}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="beforeAppoint"></param>
		public MethodINJ(string beforeAppoint = "")
		{
			// Empty string means no preceding appoint.
			BeforeAppointName = beforeAppoint;
		}
	}
}
