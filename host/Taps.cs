// The player's taps for the start program: each tap names the handler to call, as a scene's
// button would, e.g. "LoadGame.AcceptOk", "TextEffect.Next(LoadGame.panelStory)" or
// "UpdateGameInfo.panel.SetActive(false)"; an "@condition" (a member path that is true or set,
// "!" before it for false or unset) says when it is reached, e.g.
// "TextEffect.Next(LoadGame.panelStory)@TextEffect.button.activeSelf". Without a condition a
// tap is done when its object is active (or its type static) and the game has been quiet for a
// while. "Type[2]" is the third object of the type, "Type[Name]" the one whose object has that
// name, and "list[2]" an element of a list or array. Where the finger itself is needed, the
// taps of Finger below point at the world or drag an inventory item. A tap of StandIn.Billing
// is refused: only a test's own call makes a purchase pay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Taps
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	public static float quietSeconds = 1.5f;
	public static float lastLog;

	/// <summary>Runs frames, doing each tap when it is reached, until the taps are done and the
	/// game has been quiet for a while (it waits for the player), or the time limit passes; with
	/// whole, until the time limit passes. Time here is real (unscaled) time, so that a paused
	/// game still ends.</summary>
	public static void Run(IList<string> taps, float seconds, bool whole = false)
	{
		Action<string, LogType> output = Engine.Output;
		Engine.Output = (text, type) => { lastLog = Time.unscaledTime; output(text, type); };
		float end = Time.unscaledTime + seconds;
		int next = 0;
		while (Time.unscaledTime < end && !Application.quitRequested)
		{
			Engine.Frame();
			if (next < taps.Count)
			{
				try
				{
					if (!Reached(taps[next])) continue;
					Debug.Log("[host] tap " + taps[next]);
					Do(Expression(taps[next]));
				}
				catch (UnauthorizedAccessException e) { Debug.Log("[host] refused " + taps[next] + ": " + e.Message); }
				// As Unity's event system does, a handler that throws is logged and the run goes on.
				catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
				lastLog = Time.unscaledTime;
				next++;
			}
			else if (!whole && Time.unscaledTime - lastLog > 5f)
			{
				break;
			}
		}
		Engine.Output = output;
		if (next < taps.Count) Debug.Log("[host] not reached: " + string.Join(" ", taps.Skip(next)));
	}

	/// <summary>The place of the first separator outside quotes, parentheses and brackets.</summary>
	static int Outside(string text, char separator, int from = 0)
	{
		int depth = 0;
		char quote = '\0';
		for (int i = from; i < text.Length; i++)
		{
			char c = text[i];
			if (quote != '\0') { if (c == quote) quote = '\0'; }
			else if (c == '\'' || c == '"') quote = c;
			else if (c == '(' || c == '[') depth++;
			else if (c == ')' || c == ']') depth--;
			else if (c == separator && depth == 0) return i;
		}
		return -1;
	}

	static string Expression(string tap)
	{
		int at = Outside(tap, '@');
		return at < 0 ? tap : tap.Substring(0, at);
	}

	static bool Reached(string tap)
	{
		int at = Outside(tap, '@');
		if (at >= 0)
		{
			string condition = tap.Substring(at + 1);
			bool not = condition.StartsWith("!");
			try
			{
				object value = Evaluate(condition.TrimStart('!'));
				bool holds = value is bool b ? b : value is Object o ? o != null : value != null;
				return holds != not;
			}
			catch (Exception) { return false; }
		}
		object target = Pick(tap.Split('.', '(')[0], out Type type);
		return (target is Behaviour be && be.isActiveAndEnabled || type.IsAbstract && type.IsSealed) && Time.unscaledTime - lastLog > quietSeconds;
	}

	/// <summary>Does one tap at once.</summary>
	public static object Do(string expression) { return Evaluate(expression); }

	static Dictionary<string, Type> types = new Dictionary<string, Type>();

	/// <summary>The type of this short name, the game's and the engine's before the others.</summary>
	static Type FindType(string name)
	{
		if (types.TryGetValue(name, out Type found)) return found;
		foreach (Assembly a in new[] { typeof(LoadGame).Assembly, typeof(Object).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
		{
			Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsNested);
			if (t != null) return types[name] = t;
		}
		throw new ArgumentException("No type " + name);
	}

	/// <summary>The "[which]" of a name ("Type[2]", "Type[Name]", "list[2]"), taken off it.</summary>
	static string Which(ref string name)
	{
		int open = name.IndexOf('[');
		if (open < 0 || !name.EndsWith("]")) return null;
		string which = name.Substring(open + 1, name.Length - open - 2).Trim('\'', '"');
		name = name.Substring(0, open);
		return which;
	}

	/// <summary>The object that the head of a path names: "Type", "Type[2]" or "Type[Name]".</summary>
	static object Pick(string head, out Type type)
	{
		string which = Which(ref head);
		type = FindType(head);
		if (type == typeof(Billing)) throw new UnauthorizedAccessException("only a test's own call makes a purchase pay");
		return Instance(type, which);
	}

	/// <summary>An object of the type: the first active one (else the first), the one of that
	/// object name, or the one at that place in the order the objects were made.</summary>
	static object Instance(Type t, string which = null)
	{
		bool byPlace = int.TryParse(which, out int place);
		object found = null;
		foreach (GameObject go in Engine.Objects())
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!t.IsInstanceOfType(c) || which != null && !byPlace && go.name != which) continue;
				if (byPlace ? place-- == 0 : go.activeInHierarchy) return c;
				if (found == null && !byPlace) found = c;
			}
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
		object target = Pick(path[0], out Type type);
		for (int i = 1; i < path.Length; i++)
		{
			Type t = target?.GetType() ?? type;
			bool last = i == path.Length - 1;
			string name = path[i], which = Which(ref name);
			if (last && args != null || last && t.GetMethods(All).Any(m => m.Name == name) && t.GetField(name, All) == null && t.GetProperty(name, All) == null)
				return Call(target, t, name, args);
			FieldInfo f = t.GetField(name, All);
			PropertyInfo p = f == null ? t.GetProperty(name, All) : null;
			if (f == null && p == null) throw new ArgumentException("No member " + name + " on " + t.Name);
			target = f != null ? f.GetValue(target) : p.GetValue(target);
			type = f != null ? f.FieldType : p.PropertyType;
			if (which != null) target = ((IList)target)[int.Parse(which)];
		}
		return target;
	}

	static object Call(object target, Type t, string name, string args)
	{
		List<string> given = new List<string>();
		for (int from = 0, at; !string.IsNullOrWhiteSpace(args) && from <= args.Length; from = at + 1)
		{
			at = Outside(args, ',', from);
			if (at < 0) at = args.Length;
			given.Add(args.Substring(from, at - from));
		}
		foreach (MethodInfo m in t.GetMethods(All).Where(m => m.Name == name))
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length < given.Count || ps.Skip(given.Count).Any(p => !p.HasDefaultValue)) continue;
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				values[i] = i < given.Count ? Argument(given[i].Trim(), ps[i].ParameterType) : ps[i].DefaultValue;
			return m.Invoke(m.IsStatic ? null : target, values);
		}
		throw new ArgumentException("No method " + name + "(" + args + ") on " + t.Name);
	}

	static object Argument(string text, Type type)
	{
		if (type == typeof(Vector3) && text.StartsWith("'"))
		{
			float[] xyz = text.Trim('\'').Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(xyz[0], xyz[1], xyz[2]);
		}
		if (text.StartsWith("'") || text.StartsWith("\"")) return text.Substring(1, text.Length - 2);
		if (type == typeof(bool)) return bool.Parse(text);
		if (type.IsEnum) return Enum.Parse(type, text.Split('.').Last());
		if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		if (type == typeof(string)) return text;
		object value = Evaluate(text);
		if (value is Component c && type == typeof(GameObject)) return c.gameObject;
		if (value is Component at && type == typeof(Vector3)) return at.transform.position;
		if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
		return value;
	}
}

/// <summary>The player's finger, for the taps that point rather than call a handler: a tap at a
/// point of the world (an object stands for its position, "'x y z'" for a point), a drag from one
/// point to another, a two-finger twist, a press on an element of the screen, and an inventory
/// drag from one cell to another. The
/// tests use the same.</summary>
public static class Finger
{
	/// <summary>Turns the camera to look at a point and waits until it is there.</summary>
	public static void Look(Vector3 point)
	{
		FallowCamera.instance.SetMoveCamera(point - new Vector3(0, 0, 2));
		Engine.Run(1.5f);
	}

	static PointerEventData Pointer(Vector3 world)
	{
		Look(world);
		Device.mousePosition = Camera.main.WorldToScreenPoint(world);
		return new PointerEventData(null) { position = Device.mousePosition, pressPosition = Device.mousePosition };
	}

	/// <summary>A tap on the touch panel at a point of the world.</summary>
	public static void Tap(Vector3 world)
	{
		PointerEventData tap = Pointer(world);
		TouchPanel.instance.OnPointerDown(tap);
		Engine.Frame();
		TouchPanel.instance.OnPointerUp(tap);
		Engine.Frame();
	}

	/// <summary>A press on one point of the world, held while the finger moves to another in six
	/// even steps, one a frame; the touch panel under it gets the press, each move and the release.</summary>
	public static void Drag(Vector3 from, Vector3 to)
	{
		PointerEventData finger = Pointer(from);
		Vector2 start = finger.position, end = Camera.main.WorldToScreenPoint(to);
		Device.mouseDown[0] = Device.mouseHeld[0] = true;
		TouchPanel.instance.OnPointerDown(finger);
		Engine.Frame();
		for (int i = 1; i <= 6; i++)
		{
			Vector2 at = Vector2.Lerp(start, end, i / 6f);
			finger.delta = at - finger.position;
			finger.position = Device.mousePosition = at;
			TouchPanel.instance.OnDrag(finger);
			Engine.Frame();
		}
		Device.mouseHeld[0] = false;
		Device.mouseUp[0] = true;
		TouchPanel.instance.OnEndDrag(finger);
		TouchPanel.instance.OnPointerUp(finger);
		Engine.Frame();
	}

	/// <summary>A two-finger twist of 20 degrees for one frame.</summary>
	public static void Twist()
	{
		Vector2 a = new Vector2(500, 300), b = new Vector2(700, 300), turned = a + (Vector2)(Quaternion.Euler(0, 0, 20) * (b - a));
		Device.touches.Add(new Touch { fingerId = 0, position = a, phase = TouchPhase.Stationary });
		Device.touches.Add(new Touch { fingerId = 1, position = turned, deltaPosition = turned - b, phase = TouchPhase.Moved });
		Engine.Frame();
		Device.touches.Clear();
		Engine.Frame();
	}

	/// <summary>A press and release of the finger on an element of the screen.</summary>
	public static void Press(Component target)
	{
		PointerEventData finger = new PointerEventData(null) { position = target.transform.position, pressPosition = target.transform.position };
		foreach (IPointerDownHandler down in target.GetComponents<IPointerDownHandler>()) down.OnPointerDown(finger);
		Engine.Frame();
		foreach (IPointerUpHandler up in target.GetComponents<IPointerUpHandler>()) up.OnPointerUp(finger);
		Engine.Frame();
	}

	/// <summary>Picks up the inventory item of one cell and drops it on another (or the same, a
	/// tap on the item).</summary>
	public static void Drop(Transform from, Transform to)
	{
		InventaryItem item = from.GetComponentInChildren<InventaryItem>(true);
		PointerEventData finger = new PointerEventData(null) { position = to.position };
		item.OnPointerDown(finger);
		item.OnDrag(finger);
		item.OnPointerUp(finger);
		Engine.Frame();
	}
}
