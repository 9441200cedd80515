/*
 * Base attribute naming the IOC container type, key and alias a method is bound with. Subclasses
 * override the before- and after-appoint hooks.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Interfaces;
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	/// <summary>
	/// IOC属性类, 用于表示IOC容器的设置方式
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class AppointIOCAttribute : Attribute, IAppointAttribute
	{
		/// <summary>
		/// 对应IOC容器类型
		/// </summary>
		public Type ContainerType
		{
			get;
			set;
		}

		/// <summary>
		/// 回调函数
		/// </summary>
		public string Key
		{
			get;
			set;
		}

		/// <summary>
		/// 别名
		/// </summary>
		public string Alias
		{
			get;
			set;
		}

		public AppointIOCAttribute(Type containerType, string key = "", string alias = "")
		{
			ContainerType = containerType;
			Key = key;
			Alias = alias;
		}

		/// <summary>
		/// No-op here; CommandSender and Notification override these hooks.
		/// </summary>
		public virtual void AttrisAfterAppoint<T>(ref T target)
		{
		}

		public virtual void AttrisBeforeAppoint<T>(ref T target)
		{
		}
	}
}
