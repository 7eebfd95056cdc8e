/*
 * A plain stand-in for the Unity engine, which no registry serves: only the members that the
 * project calls. Engine.Frame() does the host's part of a frame and Engine.NewScene() clears the
 * scene. No rendering, physics, navigation or sound output: art and sound are blank placeholders,
 * and an AudioSource only keeps the names of the clips that it played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sObjects = new List<GameObject>();

		private static List<Routine> sRoutines = new List<Routine>();

		private class Routine
		{
			public MonoBehaviour mOwner;
			public IEnumerator mRoutine;
			public float mWakeAt;

			public void Step()
			{
				if (!mRoutine.MoveNext())
				{
					sRoutines.Remove(this);
					return;
				}
				WaitForSeconds wait = mRoutine.Current as WaitForSeconds;
				mWakeAt = Time.time + (wait != null ? wait.mSeconds : 0);
			}
		}

		// Update of every active behaviour, then the coroutines that are due, as one frame.
		public static void Frame()
		{
			// Each frame here lasts exactly 1/targetFrameRate seconds, or 1/60 when none is set,
			// unlike Unity, which measures real time between frames.
			Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.time += Time.deltaTime;
			// Only activeSelf is checked, so children of an inactive parent still update, unlike
			// Unity; no Start or LateUpdate is called.
			foreach (GameObject go in sObjects.FindAll(o => o.activeSelf))
			{
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
					{
						Send(c, "Update", null);
					}
				}
			}
			foreach (Routine routine in sRoutines.ToArray())
			{
				GameObject go = routine.mOwner.gameObject;
				if (!sObjects.Contains(go) || !go.activeSelf)
				{
					sRoutines.Remove(routine);
				}
				else if (Time.time > routine.mWakeAt)
				{
					routine.Step();
				}
			}
		}

		public static void NewScene()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				Object.Destroy(go);
			}
		}

		internal static void Start(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { mOwner = owner, mRoutine = routine };
			sRoutines.Add(r);
			r.Step();
		}

		// Calls a method by name, private ones too, with no argument or one, as Unity's messages do.
		internal static void Send(object target, string method, object arg)
		{
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name == method && m.GetParameters().Length <= 1)
				{
					m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
					return;
				}
			}
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Destroys at once, unlike Unity, which waits until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				Engine.sObjects.Remove(go);
				foreach (Transform child in go.transform.mChildren.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (Component c in go.mComponents)
				{
					Engine.Send(c, "OnDestroy", null);
				}
			}
			else if (component != null)
			{
				component.gameObject.mComponents.Remove(component);
				Engine.Send(component, "OnDestroy", null);
			}
		}

		// Copies a blank placeholder, which has nothing but its name.
		public static Object Instantiate(Object original)
		{
			return new GameObject(original.name + "(Clone)");
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";

		public Transform transform;

		internal List<Component> mComponents = new List<Component>();

		private bool mActive = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.sObjects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf
		{
			get { return mActive; }
		}

		public void SetActive(bool value)
		{
			mActive = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			mComponents.Add(component);
			Engine.Send(component, "Awake", null);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)mComponents.Find(c => c is T);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Inactive children are included, unlike Unity's default, which skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in mComponents)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			foreach (Transform child in transform.mChildren)
			{
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		/// <summary>
		/// A missing receiver is ignored here, unlike Unity's default, which logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Engine.Send(c, methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Start(this, routine);
		}
	}

	// Positions without rotation or scale: a child's position is its parent's plus its own.
	public class Transform : Component
	{
		public Vector3 localPosition;

		internal List<Transform> mChildren = new List<Transform>();

		private Transform mParent;

		private Vector3 mForward = new Vector3(0, 0, 1);

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Vector3 forward
		{
			get { return mForward; }
			set { mForward = value.normalized; }
		}

		// Keeps the world position, as Unity does.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				if (mParent != null)
				{
					mParent.mChildren.Remove(this);
				}
				mParent = value;
				if (value != null)
				{
					value.mChildren.Add(this);
				}
				position = world;
			}
		}

		/// <summary>
		/// Matches direct children by exact name only, unlike Unity, which also takes a slash path.
		/// </summary>
		public Transform FindChild(string name)
		{
			return mChildren.Find(c => c.gameObject.name == name);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3 normalized
		{
			get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; }
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return a * d;
		}

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
	}

	public static class Random
	{
		private static System.Random sRandom = new System.Random();

		public static float Range(float min, float max)
		{
			return min + (float)sRandom.NextDouble() * (max - min);
		}
	}

	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public AnimationClip clip;

		public float speed = 1;
	}

	// Plays no frames: it keeps which clip plays, and Play of a missing clip changes nothing.
	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		private string mPlaying;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			mStates[newName] = new AnimationState { clip = clip };
		}

		public AnimationClip GetClip(string name)
		{
			return mStates.ContainsKey(name) ? mStates[name].clip : null;
		}

		public AnimationState this[string name]
		{
			get { return mStates.ContainsKey(name) ? mStates[name] : null; }
		}

		public bool Play(string animation)
		{
			if (!mStates.ContainsKey(animation))
			{
				return false;
			}
			mPlaying = animation;
			return true;
		}

		/// <summary>
		/// A clip counts as playing until another clip is played, unlike Unity, where a clip that
		/// does not loop stops at its end.
		/// </summary>
		public bool IsPlaying(string name)
		{
			return mPlaying == name;
		}
	}

	public class Material : Object
	{
		private Dictionary<string, float> mFloats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			mFloats[name] = value;
		}

		public float GetFloat(string name)
		{
			// A name that was never set throws here, unlike Unity, which does not throw.
			return mFloats[name];
		}
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material material = new Material();
	}

	public class Collider : Component
	{
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;

		public bool isStopped;

		public void Stop()
		{
			isStopped = true;
		}
	}

	// No particles are drawn, so there are none to clear or play.
	public class ParticleSystem : Component
	{
		public void Clear()
		{
		}

		public void Play()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public List<string> played = new List<string>();

		public void PlayOneShot(AudioClip clip)
		{
			played.Add(clip.name);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object, new()
		{
			// Gives a new blank object for any path, never null and never the same object twice,
			// unlike Unity.
			return new T { name = path };
		}
	}

	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle { name = path };
		}

		public Object LoadAsset(string name)
		{
			// Makes a new object in the scene on each call, unlike Unity, which loads the bundle's
			// asset.
			return new GameObject(name);
		}
	}
}
