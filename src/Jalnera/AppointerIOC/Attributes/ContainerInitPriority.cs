using Jalnera.AppointerIOC.IOC;
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// 容器初始化优先级属性
	/// <para>
	/// 优先级取值: 0 ~ int.MaxValue
	/// </para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ContainerInitPriority : Attribute
	{
		/// <summary>
		/// 优先级取值: 0 ~ int.MaxValue
		/// </summary>
		public int Priority {get;set;}

		/// <param name="value"></param>
		public ContainerInitPriority(int value)
		{
			// Range is not checked here.
			Priority = value;
		}
	}
}
