// Stand-in for Unity's Application and PlayerPrefs: paths, flags, log callbacks, Quit; preferences kept in memory and in a file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback s_Registered;
		private static string s_PersistentDataPath;

		/// <summary>Raised for every log line, with the handler set by RegisterLogCallback.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>Sets the one handler of the old API (null removes it); logMessageReceived handlers are kept.</summary>
		public static void RegisterLogCallback(LogCallback handler) { s_Registered = handler; }

		internal static bool HasLogCallbacks { get { return s_Registered != null || logMessageReceived != null; } }

		internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
		{
			s_Registered?.Invoke(condition, stackTrace, type);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The "Assets" folder beside the program, so its parent is the program's folder.</summary>
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

		/// <summary>
		/// A writable folder for saves and preferences: the setter's value (for tests), else the NULLPOINT_DATA_PATH environment
		/// variable, else ~/.nullpoint. It is created when read.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = s_PersistentDataPath ?? Environment.GetEnvironmentVariable("NULLPOINT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nullpoint");
				Directory.CreateDirectory(path);
				return path;
			}
			set { s_PersistentDataPath = value; }
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>Sends OnApplicationQuit to the active scene objects, saves PlayerPrefs and sets PlayerLoop.QuitRequested.</summary>
		public static void Quit()
		{
			if (PlayerLoop.QuitRequested) return;
			PlayerLoop.QuitRequested = true;
			foreach (GameObject go in PlayerLoop.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray()) PlayerLoop.Send(c, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>Typed preferences in memory, written to PlayerPrefs.json in persistentDataPath on every change.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_Values;
		private static string s_File;

		private static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values != null && file == s_File) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(file))
				{
					foreach (var p in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)))
					{
						s_Values[p.Key] = p.Value is long l ? (int)l : p.Value is double d ? (float)d : p.Value;
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value); }


		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Save();
		}

		public static void Save()
		{
			if (s_Values == null) return;
			File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		/// <summary>Drops the values in memory; the next read loads the file again (for tests).</summary>
		internal static void Forget() { s_Values = null; }
	}
}
