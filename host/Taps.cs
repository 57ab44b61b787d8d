// The player's taps for the start program: each tap names the handler to call, as a scene's
// button would, e.g. "LoadGame.AcceptOk", "TextEffect.Next(LoadGame.panelStory)" or
// "UpdateGameInfo.panel.SetActive(false)"; an "@condition" (a member path that is true or set,
// "!" before it for false or unset) says when it is reached, e.g.
// "TextEffect.Next(LoadGame.panelStory)@TextEffect.button.activeSelf". Without a condition a
// tap is done when its object is active and the game has been quiet for a while.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Taps
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	public static float quietSeconds = 1.5f;
	public static float lastLog;

	/// <summary>Runs frames, doing each tap when it is reached, until the taps are done and the
	/// game has been quiet for a while (it waits for the player), or the time limit passes.</summary>
	public static void Run(IList<string> taps, float seconds)
	{
		Action<string, LogType> output = Engine.Output;
		Engine.Output = (text, type) => { lastLog = Time.time; output(text, type); };
		float end = Time.time + seconds;
		int next = 0;
		while (Time.time < end && !Application.quitRequested)
		{
			Engine.Frame();
			if (next < taps.Count)
			{
				if (Reached(taps[next]))
				{
					Debug.Log("[host] tap " + taps[next]);
					Do(taps[next].Split('@')[0]);
					lastLog = Time.time;
					next++;
				}
			}
			else if (Time.time - lastLog > 5f)
			{
				break;
			}
		}
		Engine.Output = output;
		if (next < taps.Count) Debug.Log("[host] not reached: " + string.Join(" ", taps.Skip(next)));
	}

	static bool Reached(string tap)
	{
		string[] parts = tap.Split('@');
		if (parts.Length > 1)
		{
			bool not = parts[1].StartsWith("!");
			try
			{
				object value = Evaluate(parts[1].TrimStart('!'));
				bool holds = value is bool b ? b : value is Object o ? o != null : value != null;
				return holds != not;
			}
			catch (Exception) { return false; }
		}
		string typeName = parts[0].Split('.', '(')[0];
		object target = Instance(FindType(typeName));
		return target is Behaviour be && be.isActiveAndEnabled && Time.time - lastLog > quietSeconds;
	}

	/// <summary>Does one tap at once.</summary>
	public static object Do(string expression) { return Evaluate(expression); }

	static Dictionary<string, Type> types = new Dictionary<string, Type>();

	static Type FindType(string name)
	{
		if (types.TryGetValue(name, out Type found)) return found;
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsNested);
			if (t != null) return types[name] = t;
		}
		throw new ArgumentException("No type " + name);
	}

	static object Instance(Type t)
	{
		object found = null;
		foreach (GameObject go in Engine.Objects())
			foreach (Component c in go.GetComponents<Component>())
				if (t.IsInstanceOfType(c) && go.activeInHierarchy) return c;
				else if (t.IsInstanceOfType(c) && found == null) found = c;
		return found;
	}

	static object Evaluate(string expression)
	{
		expression = expression.Trim();
		string args = null;
		if (expression.EndsWith(")"))
		{
			int open = expression.IndexOf('(');
			args = expression.Substring(open + 1, expression.Length - open - 2);
			expression = expression.Substring(0, open);
		}
		string[] path = expression.Split('.');
		Type type = FindType(path[0]);
		object target = Instance(type);
		for (int i = 1; i < path.Length; i++)
		{
			Type t = target?.GetType() ?? type;
			bool last = i == path.Length - 1;
			if (last && args != null || last && t.GetMethods(All).Any(m => m.Name == path[i]) && t.GetField(path[i], All) == null && t.GetProperty(path[i], All) == null)
				return Call(target, t, path[i], args);
			// A list or array member may be indexed: itemList[1].
			string[] part = path[i].Split('[', ']');
			FieldInfo f = t.GetField(part[0], All);
			PropertyInfo p = f == null ? t.GetProperty(part[0], All) : null;
			if (f == null && p == null) throw new ArgumentException("No member " + path[i] + " on " + t.Name);
			target = f != null ? f.GetValue(target) : p.GetValue(target);
			type = f != null ? f.FieldType : p.PropertyType;
			if (part.Length > 1) type = (target = ((System.Collections.IList)target)[int.Parse(part[1])]).GetType();
		}
		return target;
	}

	static object Call(object target, Type t, string name, string args)
	{
		string[] given = string.IsNullOrWhiteSpace(args) ? new string[0] : args.Split(',');
		foreach (MethodInfo m in t.GetMethods(All).Where(m => m.Name == name))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length < given.Length || ps.Skip(given.Length).Any(p => !p.HasDefaultValue)) continue;
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				values[i] = i < given.Length ? Argument(given[i].Trim(), ps[i].ParameterType) : ps[i].DefaultValue;
			return m.Invoke(m.IsStatic ? null : target, values);
		}
		throw new ArgumentException("No method " + name + "(" + args + ") on " + t.Name);
	}

	static object Argument(string text, Type type)
	{
		if (text.StartsWith("'") || text.StartsWith("\"")) return text.Substring(1, text.Length - 2);
		if (type == typeof(bool)) return bool.Parse(text);
		if (type.IsEnum) return Enum.Parse(type, text.Split('.').Last());
		if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		if (type == typeof(string)) return text;
		object value = Evaluate(text);
		if (value is Component c && type == typeof(GameObject)) return c.gameObject;
		return value;
	}
}
