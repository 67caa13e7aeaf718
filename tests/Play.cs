// Drives the game as the host does: the host's scenes, the engine stand-in's frame step, taps and
// alert answers. Each test starts from fresh statics and its own saved-data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Play
{
	public static string dataPath;

	/// <summary>A first launch with no saved data.</summary>
	public static void Fresh()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Launch();
	}

	/// <summary>Starts the game again on the same saved data, as a new process would.</summary>
	public static void Launch()
	{
		ResetStatics();
		Host.Start(dataPath);
		Run(0.1f);
	}

	/// <summary>A launch that reaches the main menu: the age gate and the intro are behind.</summary>
	public static void ToMainMenu()
	{
		Fresh();
		Run(8);
		Answer("25");
		Run(12);
		Launch();
		Run(10);
	}

	public static void Run(float seconds)
	{
		Engine.Run(seconds);
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			throw new Exception("not on screen: " + path + "\n" + Host.Screen());
		}
		return go;
	}

	/// <summary>A tap as the host passes it on: refused when an alert or a newer popup covers path.</summary>
	public static void Tap(string path)
	{
		string refusal;
		GameObject go = Host.Reach(path, out refusal);
		if (go == null)
		{
			throw new Exception(refusal + "\n" + Host.Screen());
		}
		UICamera.Tap(go);
		Run(Host.secondsPerCommand);
	}

	public static void Answer(string text)
	{
		NativeBridge.Answer(text);
		Run(Host.secondsPerCommand);
	}

	public static string Screen()
	{
		return Host.Screen();
	}

	static Dictionary<FieldInfo, object> _firstValues;

	/// <summary>Every static of the game and the stand-ins back to its first value (collections
	/// copied, so a test's changes don't stay); the engine resets its own.</summary>
	static void ResetStatics()
	{
		Engine.Reset();
		if (_firstValues == null)
		{
			_firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in new[] { typeof(sbMainController), typeof(NativeBridge) }.SelectMany(t => t.Assembly.GetTypes()))
			{
				if (!type.IsGenericTypeDefinition && type.Namespace != "UnityEngine")
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (!field.IsLiteral)
						{
							_firstValues[field] = Copy(field.GetValue(null));
						}
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in _firstValues)
		{
			if (!first.Key.IsInitOnly)
			{
				first.Key.SetValue(null, Copy(first.Value));
			}
			else if (first.Value is IList list && !(list is Array))
			{
				IList now = (IList)first.Key.GetValue(null);
				now.Clear();
				foreach (object item in list)
				{
					now.Add(item);
				}
			}
		}
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is IList || value is IDictionary)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}
}
