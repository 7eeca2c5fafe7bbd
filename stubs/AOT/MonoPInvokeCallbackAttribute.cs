// Stand-in for Unity's Mono runtime attribute AOT.MonoPInvokeCallbackAttribute (marks native callbacks; no effect here)
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
