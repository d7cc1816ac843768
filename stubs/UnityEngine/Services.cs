// Stand-in for the Unity engine (UnityEngine): time, the save (PlayerPrefs, in memory), the log,
// the application, keyboard and mouse input, and the inspector's Header attribute.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float unscaledDeltaTime { get; internal set; }
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : "";
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}

	public static class Application
	{
		/// <summary>
		/// This stub only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Open URL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Quit");
			EngineHost.Quitting = true;
		}

		public static void LoadLevel(string name)
		{
			SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Single);
		}
	}

	public enum KeyCode
	{
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51
	}

	// Keys and mouse buttons are handed in by EngineHost; a press is "down" for one frame.
	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseHeld, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			// Only button 0 ever reports here; Unity also reports buttons 1 and 2.
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : System.Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
