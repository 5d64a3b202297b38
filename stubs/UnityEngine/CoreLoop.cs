// Stand-in for Unity's player loop: frames at a fixed time step, the MonoBehaviour messages, coroutines,
// Invoke, delayed Destroy, and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<Object, float> destroyAt = new Dictionary<Object, float>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static AsyncOperation pendingLoad;

		// Objects of the loaded scene that are active in the hierarchy.
		internal static IEnumerable<GameObject> Scene()
		{
			return GameObject.all.Where(go => go.activeInHierarchy).ToList();
		}

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			return Scene().SelectMany(go => go.components.OfType<T>()).ToList();
		}

		static List<MonoBehaviour> Running()
		{
			return Active<MonoBehaviour>().Where(b => b.isEnabled).ToList();
		}

		static void Send(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.Runs)
					behaviour.Message(message);
		}

		public static void Frame()
		{
			// While a request is on the way, game time keeps pace with real time, so its timeout means what it says.
			if (coroutines.Any(c => c.wait is WWW && !((WWW)c.wait).isDone))
				Thread.Sleep((int)(Time.step * 1000));
			Time.Advance();
			List<MonoBehaviour> behaviours = Running();
			foreach (MonoBehaviour behaviour in behaviours)
				if (!behaviour.started && behaviour.Runs)
				{
					behaviour.started = true;
					behaviour.Message("Start");
				}
			// Sent once every frame, even at timeScale 0; Unity runs FixedUpdate zero or more
			// times a frame by scaled time, and never while time is stopped.
			Send(behaviours, "FixedUpdate");
			Physics.Triggers();
			Resume(c => c.wait is WaitForFixedUpdate);
			Send(behaviours, "Update");
			RunInvocations();
			// A coroutine that yields null during this frame's Update resumes here in the same
			// frame; Unity resumes it only after the next frame's Update.
			Resume(c => c.Ready());
			Send(behaviours, "LateUpdate");
			// Once a frame here; Unity calls OnGUI at least twice a frame, for layout and repaint,
			// and again for each input event.
			Send(Running(), "OnGUI");
			Resume(c => c.wait is WaitForEndOfFrame);
			if (pendingLoad != null && pendingLoad.allowSceneActivation)
			{
				AsyncOperation load = pendingLoad;
				pendingLoad = null;
				Application.LoadLevel(load.levelName);
				load.Finish();
			}
			foreach (KeyValuePair<Object, float> pair in destroyAt.ToList())
				if (pair.Value <= Time.time || pair.Key.destroyed)
				{
					destroyAt.Remove(pair.Key);
					Object.DestroyImmediate(pair.Key);
				}
			Input.NextFrame();
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - Time.step / 2)
				Frame();
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!done())
			{
				if (Time.time >= end)
					return false;
				Frame();
			}
			return true;
		}

		// Destroys every object and zeroes the clock, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToList())
				if (!go.destroyed && go.transform.parentTransform == null)
					Object.DestroyImmediate(go);
			invocations.Clear();
			destroyAt.Clear();
			coroutines.Clear();
			pendingLoad = null;
			Time.Reset();
			Application.loadedLevelName = "";
			Application.scenes.Clear();
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine coroutine in coroutines.ToList())
				if (coroutines.Contains(coroutine) && ready(coroutine))
					coroutine.Step();
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			float current;
			if (!destroyAt.TryGetValue(obj, out current) || time < current)
				destroyAt[obj] = time;
		}

		internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { target = target, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour target, string methodName)
		{
			invocations.RemoveAll(i => i.target == target && i.methodName == methodName);
		}

		static void RunInvocations()
		{
			foreach (Invocation invocation in invocations.Where(i => i.time <= Time.time).ToList())
			{
				if (invocation.target == null)
				{
					invocations.Remove(invocation);
					continue;
				}
				if (invocation.repeatRate < 0f)
					invocations.Remove(invocation);
				else
					invocation.time += invocation.repeatRate;
				if (invocation.target.owner.activeInHierarchy)
					invocation.target.Message(invocation.methodName);
			}
		}
	}

	public static class Time
	{
		internal const float step = 0.02f;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }

		internal static void Advance()
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		float resumeAt;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
			PlayerLoop.coroutines.Add(this);
		}

		internal bool Ready()
		{
			if (wait == null)
				return true;
			if (wait is WaitForSeconds)
				return Time.time >= resumeAt;
			WWW www = wait as WWW;
			if (www != null)
				return www.isDone;
			AsyncOperation operation = wait as AsyncOperation;
			if (operation != null)
				return operation.isDone;
			Coroutine inner = wait as Coroutine;
			// A yielded number such as 0 is never ready here and nothing else resumes it; Unity
			// treats such a value as a wait of one frame.
			return inner != null && inner.finished;
		}

		internal void Step()
		{
			while (stack.Count > 0)
			{
				if (owner.destroyed)
				{
					Stop();
					return;
				}
				IEnumerator routine = stack.Peek();
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				IEnumerator nested = routine.Current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				wait = routine.Current;
				WaitForSeconds seconds = wait as WaitForSeconds;
				if (seconds != null)
					resumeAt = Time.time + seconds.seconds;
				return;
			}
			Stop();
		}

		internal void Stop()
		{
			finished = true;
			PlayerLoop.coroutines.Remove(this);
			owner.coroutines.Remove(this);
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal string levelName;

		public bool allowSceneActivation { get; set; }
		public bool isDone { get; private set; }

		// Loading itself is instant: the operation waits at 0.9 until the scene may be activated.
		public float progress { get { return isDone ? 1f : 0.9f; } }

		internal void Finish()
		{
			isDone = true;
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		OSXPlayer,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		static string dataPath;

		/// <summary>
		/// Settable here, and LinuxPlayer until set; in Unity it is read-only and reports the
		/// platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate { get; set; }

		// Set GAME_DATA_PATH or assign this to move the saved files elsewhere.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				return dataPath;
			}
			set
			{
				Directory.CreateDirectory(value);
				dataPath = value;
			}
		}

		// Scenes are not written: a loaded scene holds the objects kept across the load, and what the start or a
		// test places for it here, by the scene's name.
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void LoadLevel(string levelName)
		{
			foreach (GameObject go in GameObject.all.ToList())
				if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad && !go.isTemplate)
					Object.DestroyImmediate(go);
			loadedLevelName = levelName;
			Action place;
			// No OnLevelWasLoaded message is sent after the load, though Unity sends one to the
			// new scene's objects.
			if (scenes.TryGetValue(levelName, out place))
				place();
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			PlayerLoop.pendingLoad = new AsyncOperation { levelName = levelName, allowSceneActivation = true };
			return PlayerLoop.pendingLoad;
		}

		// What the device was asked to open, in order: there is no browser.
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
			openedURLs.Add(url);
		}

		public static void Quit()
		{
			// Only recorded; a Unity player would close and send OnApplicationQuit first.
			quitRequested = true;
		}

		internal static bool quitRequested;
	}
}
