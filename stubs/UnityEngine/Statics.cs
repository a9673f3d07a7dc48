// Stand-in for the Unity engine (UnityEngine): Random, Time, Input, Screen, PlayerPrefs, Debug, Application, LayerMask. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// 0 to 1, both included
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

		// max excluded
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		// max included
		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// No smoothing: always the last deltaTime, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	// Events set by the host are seen during the next Engine.Step
	public static class Input
	{
		static int downMask, upMask;
		static readonly List<KeyCode> keysUp = new List<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButtonDown(int button) => (downMask & (1 << button)) != 0;
		public static bool GetMouseButtonUp(int button) => (upMask & (1 << button)) != 0;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		public static void PressMouse(int button) => downMask |= 1 << button;
		public static void ReleaseMouse(int button) => upMask |= 1 << button;
		public static void ReleaseKey(KeyCode key) => keysUp.Add(key);

		internal static void EndFrame()
		{
			downMask = upMask = 0;
			keysUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 250;
	}

	// Kept in a file beside the program: read when the program starts, written by Save
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static PlayerPrefs()
		{
			if (!File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] part = line.Split('\t', 3);
				values[part[1]] = part[0] == "i" ? int.Parse(part[2]) : part[2];
			}
		}

		public static void SetInt(string key, int value) => values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
				lines.Add((pair.Value is int ? "i" : "s") + "\t" + pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}
	}

	// Writes to standard error so a host's standard output stays clean
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
		public static void LogError(object message) => Console.Error.WriteLine(message ?? "Null");
	}

	public enum SystemLanguage
	{
		English = 10,
		Korean = 23,
		Unknown = 42
	}

	public static class Application
	{
		/// <summary>
		/// Settable here; in Unity it is read-only and reports the device language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
	}

	public struct LayerMask
	{
		/// <summary>
		/// A fixed table, where Unity reads the project's layer settings.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Player": return 8;
				case "Monster": return 9;
				case "PlayerBullet": return 10;
				case "MonsterBullet": return 11;
				case "NeutralBullet": return 12;
				case "Neutral": return 13;
				default: return -1;
			}
		}
	}
}
