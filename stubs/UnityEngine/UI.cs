// Stand-in for Unity's UI, event and scene modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement). Not Unity's code: no layout or drawing, only the state the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float preferredWidth => sprite == null ? 0 : sprite.bounds.size.x * sprite.pixelsPerUnit;
		public float preferredHeight => sprite == null ? 0 : sprite.bounds.size.y * sprite.pixelsPerUnit;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Button : MonoBehaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : MonoBehaviour
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn = true;

		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}

	public class LayoutElement : MonoBehaviour { }

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	/// <summary>The host registers the build's scenes (Register); a load happens at the end of the frame.</summary>
	public static class SceneManager
	{
		static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();
		static Scene active = new Scene { buildIndex = -1 };
		static int pending = -1;

		/// <summary>Not part of Unity's API: the build settings' scene list, each built in code.</summary>
		public static void Register(string name, int buildIndex, Action build)
		{
			scenes.RemoveAll(s => s.scene.buildIndex == buildIndex);
			scenes.Add((new Scene { name = name, buildIndex = buildIndex }, build));
		}

		public static Scene GetActiveScene() => active;

		/// <summary>
		/// This stub accepts any index without checking it against the registered scenes. Unity
		/// instead logs an error for a build index that is not in the build settings.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

		public static void LoadScene(string sceneName)
		{
			int index = scenes.FindIndex(s => s.scene.name == sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else pending = scenes[index].scene.buildIndex;
		}

		internal static void LoadPending()
		{
			if (pending < 0) return;
			var (scene, build) = scenes.Find(s => s.scene.buildIndex == pending);
			pending = -1;
			Host.UnloadScene();
			active = scene;
			Host.Build(build);
		}

		internal static void Reset()
		{
			pending = -1;
			active = new Scene { buildIndex = -1 };
		}
	}
}
