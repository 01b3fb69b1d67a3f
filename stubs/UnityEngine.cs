// A plain stand-in for the Unity engine (Unity 4.6's API): only the members that src/ and the
// start call, and the player loop that the start drives. The state is static, as in one player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The player's loop: loaded objects, the scenes that LoadLevel builds, game time, coroutines.
	public static class Player
	{
		public static readonly List<GameObject> loaded = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		public static bool running = true;
		private static float time;
		private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Lets game time pass, resumes the due coroutines, then calls Start once on each active script.
		public static void Run(float seconds)
		{
			time += seconds;
			foreach ((MonoBehaviour owner, IEnumerator routine, float wake) r in routines.ToArray())
			{
				if (r.wake <= time && routines.Remove(r) && loaded.Contains(r.owner.gameObject))
				{
					Resume(r.owner, r.routine);
				}
			}
			foreach (GameObject g in loaded.Where(o => o.activeInHierarchy).ToArray())
			{
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(s => !s.started))
				{
					m.started = true;
					Call(m, "Start");
				}
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				routines.Add((owner, routine, time + (wait == null ? 0 : wait.seconds)));
			}
		}

		internal static void Call(object target, string method)
		{
			MethodInfo info = target.GetType().GetMethod(method, Methods, Type.EmptyTypes);
			if (info != null)
			{
				info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}

	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Object
		{
			return Player.loaded.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Takes only a GameObject here and throws InvalidCastException for a component. Unity
		/// accepts either and keeps the component's game object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		public readonly GameObject parent;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		private readonly List<GameObject> children = new List<GameObject>();

		public GameObject(string name, GameObject parent = null)
		{
			this.name = name;
			this.parent = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			Player.loaded.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (parent == null || parent.activeInHierarchy); }
		}

		internal bool Kept
		{
			get { return kept || (parent != null && parent.Kept); }
		}

		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		private Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(c => required.type.IsInstanceOfType(c)))
				{
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Tree().SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour>())
			{
				Player.Call(script, methodName);
			}
		}

		// This object first, then its children depth first, active ones only.
		private IEnumerable<GameObject> Tree()
		{
			return activeInHierarchy ? new[] { this }.Concat(children.SelectMany(c => c.Tree())) : Enumerable.Empty<GameObject>();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// Runs the routine up to its first yield, as Unity does.
		public void StartCoroutine(IEnumerator routine)
		{
			Player.Resume(this, routine);
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Player.loaded.RemoveAll(g => !g.Kept);
			Player.scenes[name]();
		}

		/// <summary>
		/// Only clears the flag Program.Main checks before reading the next line. Unity closes the
		/// player, and ignores the call in the editor.
		/// </summary>
		public static void Quit()
		{
			Player.running = false;
		}
	}

	public static class Debug
	{
		// The player's log, apart from what is on the screen.
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Mathf
	{
		public static int Clamp(int value, int min, int max)
		{
			return Math.Min(Math.Max(value, min), max);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public struct Color
	{
		public static readonly Color green = new Color { g = 1, a = 1 };
		public static readonly Color red = new Color { r = 1, a = 1 };
		public static readonly Color white = new Color { r = 1, g = 1, b = 1, a = 1 };
		public float r, g, b, a;

		/// <summary>
		/// Prints each channel with default float formatting, e.g. RGBA(1, 0, 0, 1). Unity prints
		/// three decimals, RGBA(1.000, 0.000, 0.000, 1.000).
		/// </summary>
		public override string ToString()
		{
			return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}

	// A blank stand-in for the sound device: nothing is heard.
	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}

	public class SerializeField : Attribute
	{
	}

	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Color color = Color.white;
	}

	public class Button : Component
	{
		// The Image on the same object, which the button tints.
		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Slider : Component
	{
		/// <summary>
		/// Plain fields with no clamping, all starting at 0. Unity's Slider clamps value into
		/// minValue..maxValue and starts with maxValue 1.
		/// </summary>
		public float minValue, maxValue, value;
	}
}
