/*
 * Marker attribute for classes; it carries no data.
 */
using System;

namespace Jalnera.AppointerIOC.Attributes
{
	[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ClassINJ : Attribute
	{
		public ClassINJ()
		{
		}
	}
}
