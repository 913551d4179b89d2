// Stand-in for Unity's PlayerPrefs and JsonUtility. Saved values are kept in a JSON file whose path
// the host sets, written on Save and when the host ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values live in a JSON file that UseFile names, not in Unity's platform storage; until
	/// UseFile has run, Save writes nothing, whereas Unity's Save always writes.
	/// </summary>
	public static class PlayerPrefs
	{
		public class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Store store = new Store();
		static string filePath;

		public static void UseFile(string path)
		{
			filePath = path;
			store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
		}

		public static int GetInt(string key, int defaultValue = 0) { int v; return store.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0.0f) { float v; return store.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return store.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); store.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; }

		public static void DeleteKey(string key)
		{
			store.ints.Remove(key);
			store.floats.Remove(key);
			store.strings.Remove(key);
		}

		public static void DeleteAll() { store = new Store(); }

		public static void Save()
		{
			if (filePath != null) { File.WriteAllText(filePath, JsonSerializer.Serialize(store, options)); }
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Public properties are written as well as fields, unlike Unity's JsonUtility, which
		/// writes only serializable fields and never properties.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

		public static T FromJson<T>(string json)
		{
			try { return JsonSerializer.Deserialize<T>(json, options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
		}
	}
}
