using System;
using System.Collections.Generic;

namespace VisualDebug
{
	/// <summary>
	/// Marks a guard-brain method whose runs VDebug records.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Visual : Attribute
	{
	}

	/// <summary>
	/// Records, for each object, which marked methods ran and how often: a debugging aid read
	/// in the debugger.
	/// </summary>
	public static class VDebug
	{
		public static Dictionary<int, Dictionary<string, int>> runs = new Dictionary<int, Dictionary<string, int>>();

		public static void Succes(int instanceId, object data)
		{
			string method = new System.Diagnostics.StackFrame(1).GetMethod().Name;
			Dictionary<string, int> methods;
			if (!runs.TryGetValue(instanceId, out methods))
			{
				runs[instanceId] = methods = new Dictionary<string, int>();
			}
			int count;
			methods.TryGetValue(method, out count);
			methods[method] = count + 1;
		}
	}
}
