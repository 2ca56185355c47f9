// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.AsyncOperation: scenes are built by builders the host registers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// A load in progress: it keeps a coroutine waiting until the load is done. isDone, progress and completed work as in Unity.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		private Action<AsyncOperation> m_Completed;

		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : allowSceneActivation ? 0f : 0.9f; } }

		/// <summary>While false, the loaded scene waits (progress 0.9) and isDone stays false.</summary>
		public bool allowSceneActivation { get; set; } = true;

		/// <summary>Raised when done; a handler added after that runs at once.</summary>
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		internal override bool KeepWaiting { get { return !isDone; } }

		internal void Complete()
		{
			isDone = true;
			if (m_Completed != null) m_Completed(this);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int m_Handle;

		public string name { get { return IsValid() ? SceneManager.s_Scenes[m_Handle - 1].name : null; } }
		public int buildIndex { get { return IsValid() ? SceneManager.s_Scenes[m_Handle - 1].buildIndex : -1; } }
		public bool isLoaded { get { return IsValid() && SceneManager.s_Scenes[m_Handle - 1].isLoaded; } }

		public bool IsValid() { return m_Handle > 0; }

		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	/// <summary>
	/// Loads scenes by calling the builder the host registered for the name (a scene with no builder loads empty). A load
	/// takes place at the end of the frame it was asked in, as in Unity; Single mode first unloads the scene objects
	/// (DontDestroyOnLoad objects stay). Build indices follow the order of registration.
	/// </summary>
	public static class SceneManager
	{
		internal class SceneRecord
		{
			public string name;
			public int buildIndex;
			public bool isLoaded;
		}

		private class Request
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		internal static readonly List<SceneRecord> s_Scenes = new List<SceneRecord>();
		private static readonly List<string> s_BuildNames = new List<string>();
		private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		private static readonly List<Request> s_Requests = new List<Request>();
		private static Scene s_Active;

		static SceneManager()
		{
			PlayerLoop.FrameEnded += LoadRequested;
			PlayerLoop.Resetting += () =>
			{
				s_Scenes.Clear();
				s_BuildNames.Clear();
				s_Builders.Clear();
				s_Requests.Clear();
				s_Active = default(Scene);
			};
		}

		/// <summary>Host API: the builder creates the scene's game objects when the scene loads.</summary>
		public static void RegisterSceneBuilder(string sceneName, Action builder)
		{
			if (!s_BuildNames.Contains(sceneName)) s_BuildNames.Add(sceneName);
			s_Builders[sceneName] = builder;
		}

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneName, mode); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Queue(NameOf(sceneBuildIndex), mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(NameOf(sceneBuildIndex), mode); }

		private static string NameOf(int buildIndex)
		{
			if (buildIndex < 0 || buildIndex >= s_BuildNames.Count) throw new ArgumentException("No scene has build index " + buildIndex);
			return s_BuildNames[buildIndex];
		}

		private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
		{
			var request = new Request { name = sceneName, mode = mode, operation = new AsyncOperation() };
			s_Requests.Add(request);
			return request.operation;
		}

		/// <summary>Loads, in order, the requests whose activation is allowed; a held request holds the ones after it.</summary>
		private static void LoadRequested()
		{
			while (s_Requests.Count > 0 && s_Requests[0].operation.allowSceneActivation)
			{
				Request request = s_Requests[0];
				s_Requests.RemoveAt(0);
				Load(request);
			}
		}

		private static void Load(Request request)
		{
			if (request.mode == LoadSceneMode.Single)
			{
				Object.UnloadSceneObjects();
				foreach (SceneRecord record in s_Scenes) record.isLoaded = false;
			}
			s_Scenes.Add(new SceneRecord { name = request.name, buildIndex = s_BuildNames.IndexOf(request.name) });
			var scene = new Scene { m_Handle = s_Scenes.Count };
			if (request.mode == LoadSceneMode.Single || !s_Active.isLoaded) s_Active = scene;
			Action builder;
			if (s_Builders.TryGetValue(request.name, out builder)) builder();
			s_Scenes[scene.m_Handle - 1].isLoaded = true;
			request.operation.Complete();
		}
	}
}
