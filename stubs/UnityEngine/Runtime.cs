// Stand-in for the Unity engine's runtime services (Time, Debug, PlayerPrefs, Application, SystemInfo,
// Screen, Input, Resources and the script attributes). Not Unity's code; the host sets what a device
// would give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	/// <summary>Writes to the error stream, and hands each message to Application.logMessageReceived.</summary>
	public static class Debug
	{
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogException(Exception exception) => Write(exception, LogType.Exception);

		static void Write(object message, LogType type)
		{
			Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			// The stack trace passed to logMessageReceived is always empty; Unity normally passes
			// a stack trace for errors and exceptions.
			Application.RaiseLog(Convert.ToString(message), type);
		}
	}

	/// <summary>Kept in the file PlayerPrefs.txt under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Read() =>
			File.Exists(FilePath)
				? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
				: new Dictionary<string, string>();

		public static bool HasKey(string key) => Read().ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) =>
			Read().TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public static class Application
	{
		static string dataPath;

		/// <summary>Set by the host; LinuxPlayer unless it says otherwise.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// A fixed string; Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version => "1.0";

		/// <summary>The setting UNITY_PERSISTENT_DATA_PATH, else a folder in the user's local data; the host may set it.</summary>
		public static string persistentDataPath
		{
			get
			{
				dataPath ??= Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string path && path != string.Empty
					? path : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set => dataPath = value;
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string message, LogType type) => logMessageReceived?.Invoke(message, string.Empty, type);
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? DeviceType.Handheld : DeviceType.Desktop;
		/// <summary>
		/// Reports the processor architecture and core count; Unity's deviceModel names the
		/// hardware model.
		/// </summary>
		public static string deviceModel => RuntimeInformation.OSArchitecture + " " + Environment.ProcessorCount + " cores";
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	/// <summary>Set by the host; 1080×1920 unless it says otherwise.</summary>
	public static class Screen
	{
		/// <summary>
		/// Settable here; Unity's Screen.width and height are read-only and report the real
		/// display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public float altitudeAngle { get; set; }
		public float azimuthAngle { get; set; }
		public float radius { get; set; }
		public float radiusVariance { get; set; }
	}

	/// <summary>The host sets the pointer and the touches frame by frame (SetMouseButton, SetTouches).</summary>
	public static class Input
	{
		static readonly bool[] buttons = new bool[3], previous = new bool[3];
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static void SetMouseButton(int button, bool pressed) => buttons[button] = pressed;
		/// <summary>
		/// Touches stay as set until the next call, and EndFrame does not age them; in Unity a
		/// Began phase lasts one frame, so here GetMouseButtonDown stays true until the host
		/// replaces a Began touch.
		/// </summary>
		public static void SetTouches(params Touch[] value) => touches = value;

		// As on a phone, the first finger also drives mouse button 0.
		static bool Finger(Func<TouchPhase, bool> phase) => touches.Length > 0 && phase(touches[0].phase);

		public static bool GetMouseButtonDown(int button) => (buttons[button] && !previous[button]) || (button == 0 && Finger(p => p == TouchPhase.Began));
		public static bool GetMouseButtonUp(int button) =>
			(!buttons[button] && previous[button]) || (button == 0 && Finger(p => p == TouchPhase.Ended || p == TouchPhase.Canceled));

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		internal static void EndFrame() => Array.Copy(buttons, previous, buttons.Length);

		internal static void Reset()
		{
			Array.Clear(buttons, 0, 3);
			Array.Clear(previous, 0, 3);
			touches = new Touch[0];
		}
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.json beside the program once, as a template for Instantiate.</summary>
		public static Object Load(string path) => Serialization.LoadPrefab(path);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are discarded; Unity's RangeAttribute keeps them in its min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
