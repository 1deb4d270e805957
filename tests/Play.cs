/*
 * Runs the game inside the test process. Fresh puts static fields back to their start-up values,
 * clears PlayerPrefs unless asked to keep them, sends Console output to a buffer, seeds Random,
 * and loads a scene through Host and Engine. The other helpers send commands and frames through
 * Commands and check the printed text or Engine.errors. Parallel tests are turned off because all
 * of this state belongs to the whole process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in this process as the example host does. Each test starts as a fresh program
/// would: static state as at start-up, fresh saved data (unless a restart keeps it) and a fixed seed.
/// </summary>
public static class Play
{
	/// <summary>
	/// Filled on the first ResetStatics call with each static field and a copy of its start-up
	/// value.
	/// </summary>
	static List<KeyValuePair<FieldInfo, object>> initial;
	/// <summary>
	/// One folder per process, passed to the game through GAME_DATA_DIR before Host.Setup runs.
	/// </summary>
	static readonly string dataDir = Path.Combine(Path.GetTempPath(), "fishgame-tests-" + Environment.ProcessId);
	public static StringWriter output;

	public static void Fresh(string scene = Host.firstScene, bool keepSavedData = false, int seed = 1)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// The invariant culture has an empty name, so JavaLocale reports "en" in every test.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		ResetStatics();
		if (!keepSavedData)
			PlayerPrefs.DeleteAll();
		output = new StringWriter();
		Console.SetOut(output);
		UnityEngine.Random.InitState(seed);
		Host.Setup();
		Engine.LoadScene(scene);
	}

	/// <summary>As after a restart of the program: saved data stays.</summary>
	public static void Restart() { Fresh(Host.firstScene, true); }

	static void ResetStatics()
	{
		bool first = initial == null;
		if (first)
			initial = new List<KeyValuePair<FieldInfo, object>>();
		if (first)
			foreach (Type anchor in new[] { typeof(GameHandler), typeof(Engine), typeof(Host) })
				foreach (Type type in anchor.Assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
						continue;
					// Runs each static constructor so that the snapshot reads initialised values,
					// not defaults.
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral)
							initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				}
		foreach (KeyValuePair<FieldInfo, object> kv in initial)
		{
			object now = kv.Key.GetValue(null);
			// Collections are refilled in place, so readonly fields such as JavaSide.classes also
			// get reset. HashSets are only cleared, and other readonly fields keep their current
			// value.
			if (now is IList list && kv.Value is IList)
			{
				list.Clear();
				foreach (object o in (IList)kv.Value)
					list.Add(o);
			}
			else if (now is IDictionary map && kv.Value is IDictionary)
			{
				map.Clear();
				foreach (DictionaryEntry e in (IDictionary)kv.Value)
					map.Add(e.Key, e.Value);
			}
			else if (now != null && now.GetType().IsGenericType && now.GetType().GetGenericTypeDefinition() == typeof(HashSet<>))
				now.GetType().GetMethod("Clear").Invoke(now, null);
			else if (!kv.Key.IsInitOnly)
				kv.Key.SetValue(null, kv.Value);
		}
	}

	/// <summary>
	/// Takes a shallow copy, so later changes to the live list or dictionary leave the snapshot as
	/// it was.
	/// </summary>
	static object Copy(object value)
	{
		if (value is IList list)
			return new ArrayList(list);
		if (value is IDictionary map)
			return new Hashtable(map);
		return value;
	}

	public static void Frames(int count) { Commands.Frames(count); }
	public static void Do(string command) { Commands.Run(command); }

	public static T Find<T>(string name) where T : Component
	{
		GameObject go = Commands.Find(name);
		return go == null ? null : go.GetComponent<T>();
	}

	public static bool Printed(string text) { return output.ToString().Contains(text); }

	/// <summary>Taps in the middle until the round is lost, passing the tutorial on the way.</summary>
	public static void LoseRound()
	{
		Do("tap");
		// Stops after 200 passes of 30 frames, which is 6000 frames, and then the assert reports
		// the failure.
		for (int i = 0; i < 200 && GameOver.instance == null; i++)
		{
			Frames(30);
			Do("tap");
		}
		Assert.NotNull(GameOver.instance);
	}

	public static void NoErrors()
	{
		Assert.Empty(Engine.errors);
	}
}
