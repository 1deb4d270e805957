// Stand-in for Unity's static services: time, input, screen, log, application, saved prefs, resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float timeScale = 1f;
		public static float time;
		public static int frameCount;

		public static float smoothDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// This stub gives the same value as deltaTime, while in Unity it ignores timeScale and
		/// deltaTime is scaled by it.
		/// </summary>
		public static float unscaledDeltaTime { get { return deltaTime; } }
	}

	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// Only button 0 is ever reported here, whereas Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		/// <summary>For the host: the finger or mouse button, held or not, for the next frame.</summary>
		public static void SetMouseButton(bool pressed)
		{
			down |= pressed && !held;
			up |= !pressed && held;
			held = pressed;
		}

		public static void PressKey(KeyCode key) { keys.Add(key); }

		internal static void EndFrame()
		{
			down = up = false;
			keys.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 540;
		public static int height = 960;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool quitRequested;

		/// <summary>GAME_DATA_DIR points it elsewhere, so a try or a test can start fresh.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fishgame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The language of the machine's culture, Unknown where it names none.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (culture.Parent.Name != string.Empty)
					culture = culture.Parent;
				SystemLanguage lang;
				return Enum.TryParse(culture.EnglishName, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static void Quit() { quitRequested = true; Debug.Log("[Application] quit"); }
		public static void OpenURL(string url) { Debug.Log("[Application] open URL " + url); }

		/// <summary>Writes a blank 1x1 PNG where the screenshot would go.</summary>
		public static void CaptureScreenshot(string fileName)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	/// <summary>Kept in a file under persistentDataPath, so the values survive a restart.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0)
							values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
			}
			return values;
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values)
				lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			return Values().TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values().TryGetValue(key, out s) ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		/// <summary>
		/// Each set writes the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			Save();
		}
	}

	/// <summary>The host registers a builder for each prefab path; sounds are silent placeholders.</summary>
	public static class Resources
	{
		static readonly List<KeyValuePair<string, Func<GameObject>>> builders = new List<KeyValuePair<string, Func<GameObject>>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static void Register(string path, Func<GameObject> build)
		{
			builders.Add(new KeyValuePair<string, Func<GameObject>>(path, build));
		}

		public static T Load<T>(string path) where T : Object
		{
			Object obj;
			if (!loaded.TryGetValue(path, out obj))
			{
				if (typeof(T) == typeof(AudioClip))
					obj = new AudioClip { name = path, length = 0.5f };
				else
					foreach (KeyValuePair<string, Func<GameObject>> b in builders)
						if (b.Key == path)
							obj = Engine.LoadPrefab(b.Value);
				if (obj == null)
					return null;
				loaded[path] = obj;
			}
			return obj as T;
		}

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			List<T> all = new List<T>();
			foreach (KeyValuePair<string, Func<GameObject>> b in builders)
				if (b.Key.StartsWith(folder + "/"))
					all.Add(Load<T>(b.Key));
			return all.ToArray();
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public enum KeyCode { None, Escape }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class WaitForSeconds
	{
		/// <summary>
		/// The seconds are dropped here, whereas in Unity a coroutine waits that long on it.
		/// </summary>
		public WaitForSeconds(float seconds) { }
	}

	/// <summary>Unity's bridge to Java: hands calls on to the stand-ins of the Java side.</summary>
	public class AndroidJavaObject
	{
		internal object target;

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)target.GetType().GetMethod(methodName).Invoke(target, args);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			if (!JavaSide.classes.TryGetValue(className, out type))
				throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = Invoke(methodName, args);
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject { target = result };
			return (T)result;
		}

		object Invoke(string methodName, object[] args)
		{
			System.Reflection.MethodInfo method = type.GetMethod(methodName);
			if (method == null)
				throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			try
			{
				return method.Invoke(null, args.Length == 0 ? null : args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}
