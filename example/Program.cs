using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: registers the scenes, loads "loading", then reads one command a line
/// from standard input until its end, quit or Application.Quit.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.Load("loading");
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			List<string> a = Commands.Split(line);
			if (a.Count == 0) continue;
			if (a[0] == "quit") break;
			try
			{
				string shown = Commands.Run(a);
				if (shown != null) Console.WriteLine(shown);
			}
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}
}

public static class Commands
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	// Words split at spaces; a name with spaces goes in double quotes.
	public static List<string> Split(string line)
	{
		var words = new List<string>();
		foreach (string part in line.Trim().Split('"').Select((p, i) => i % 2 == 1 ? "\"" + p : p))
			if (part.StartsWith("\"")) words.Add(part.Substring(1));
			else words.AddRange(part.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		return words;
	}

	// What a command printed, or null for a command that prints nothing.
	public static string Run(List<string> a)
	{
		switch (a[0])
		{
			case "frames": Host.Frames(int.Parse(a[1])); return null;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); return null;
			case "axis": Input.SetAxis(a[1], float.Parse(a[2], Inv)); return null;
			case "tilt": Input.acceleration = new Vector3(float.Parse(a[1], Inv), float.Parse(a[2], Inv), float.Parse(a[3], Inv)); return null;
			case "pause": Host.Pause(bool.Parse(a[1])); return null;
			case "device": SystemInfo.deviceType = a[1] == "handheld" ? DeviceType.Handheld : DeviceType.Desktop; return null;
			case "call": Call(a[1], a[2], a.Count > 3 ? a[3] : null); return null;
			case "set": Set(a[1], a[2], a[3]); return null;
			case "show": return Show(a[1]);
			case "pref": return Pref(a[1]);
			default: return "unknown command: " + a[0];
		}
	}

	static object Convert(string value, Type type)
	{
		if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(value).GetComponent(type);
		return System.Convert.ChangeType(value, type, Inv);
	}

	static GameObject Find(string name)
	{
		GameObject g = GameObject.Find(name);
		if (g == null) throw new ArgumentException("no active object " + name);
		return g;
	}

	// What a button, slider or toggle event does: METHOD on the object's component that has it.
	public static void Call(string objectName, string method, string argument = null)
	{
		foreach (Component c in Find(objectName).GetComponents<Component>())
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null) continue;
			ParameterInfo[] p = m.GetParameters();
			m.Invoke(c, p.Length == 0 ? null : new[] { Convert(argument, p[0].ParameterType) });
			return;
		}
		throw new ArgumentException(objectName + " has no " + method);
	}

	public static void Set(string objectName, string member, string value)
	{
		foreach (Component c in Find(objectName).GetComponents<Component>())
		{
			FieldInfo f = c.GetType().GetField(member);
			PropertyInfo p = c.GetType().GetProperty(member);
			if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
			if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType)); return; }
		}
		throw new ArgumentException(objectName + " has no " + member);
	}

	// Text, fill, value, isOn, interactable, active, the animator's "show" and the position.
	public static string Show(string objectName)
	{
		GameObject g = Host.FindAny(objectName);
		if (g == null) return "no object " + objectName;
		var s = new StringBuilder(objectName + ":");
		Text text = g.GetComponent<Text>();
		if (text != null) s.Append(" text=\"" + text.text + "\"");
		Image image = g.GetComponent<Image>();
		if (image != null) s.Append(" fill=" + image.fillAmount.ToString(Inv));
		Slider slider = g.GetComponent<Slider>();
		if (slider != null) s.Append(" value=" + slider.value.ToString(Inv));
		Toggle toggle = g.GetComponent<Toggle>();
		if (toggle != null) s.Append(" isOn=" + toggle.isOn);
		Selectable selectable = g.GetComponent<Selectable>();
		if (selectable != null) s.Append(" interactable=" + selectable.interactable);
		s.Append(" active=" + g.activeInHierarchy);
		Animator animator = g.GetComponent<Animator>();
		if (animator != null) s.Append(" show=" + animator.GetBool("show"));
		return s.Append(" position=" + g.transform.position).ToString();
	}

	public static string Pref(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return key + " is not set";
		string text = PlayerPrefs.GetString(key, null);
		float f = PlayerPrefs.GetFloat(key, float.NaN);
		return key + " = " + (text ?? (float.IsNaN(f) ? PlayerPrefs.GetInt(key).ToString(Inv) : f.ToString(Inv)));
	}
}
