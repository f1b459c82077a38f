// Stand-in for the SimpleFirebaseUnity library and its Firebase database: a small working replacement
// that keeps one JSON file per database host in the folder named by the setting FIREBASE_DATA_PATH
// (else "firebase" under Application.persistentDataPath). Nothing goes to the network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleFirebaseUnity
{
	public class Firebase
	{
		readonly string host;

		public string FullKey { get; }

#pragma warning disable CS0067 // raised by a set, which this project never makes
		public event Action<Firebase, DataSnapshot> OnSetSuccess;
		public event Action<Firebase, FirebaseError> OnSetFailed;
#pragma warning restore CS0067

		Firebase(string host, string fullKey)
		{
			this.host = host;
			FullKey = fullKey;
		}

		public static Firebase CreateNew(string host, string credential = "") => new Firebase(host, string.Empty);

		/// <summary>The reference one key further down; the flag is accepted and changes nothing here.</summary>
		public Firebase Child(string key, bool flag = false) =>
			new Firebase(host, FullKey == string.Empty ? key : FullKey + "/" + key);

		/// <summary>The database file of this reference's host.</summary>
		public static string DatabaseFile(string host)
		{
			string folder = Environment.GetEnvironmentVariable("FIREBASE_DATA_PATH");
			if (string.IsNullOrEmpty(folder)) folder = Path.Combine(UnityEngine.Application.persistentDataPath, "firebase");
			return Path.Combine(folder, host + ".json");
		}

		// Sets each key of the dictionary in the JSON object at this reference's path.
		internal void Update(Dictionary<string, object> values)
		{
			string file = DatabaseFile(host);
			JsonObject root = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject() : new JsonObject();
			JsonObject node = root;
			foreach (string key in FullKey.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!(node[key] is JsonObject child)) node[key] = child = new JsonObject();
				node = child;
			}
			foreach (KeyValuePair<string, object> pair in values) node[pair.Key] = ToJson(pair.Value);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		static JsonNode ToJson(object value)
		{
			switch (value)
			{
				case null: return null;
				case string text: return JsonValue.Create(text);
				case bool flag: return JsonValue.Create(flag);
				case IDictionary<string, object> map: return new JsonObject(map.Select(p => KeyValuePair.Create(p.Key, ToJson(p.Value))));
			}
			if (value.GetType().IsPrimitive && !(value is char)) return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			return JsonValue.Create(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}

	public class DataSnapshot
	{
		public string RawJson { get; }
		public DataSnapshot(string rawJson) { RawJson = rawJson; }
	}

	public class FirebaseError
	{
		public string Message { get; }
		public HttpStatusCode Status { get; }
		public FirebaseError(HttpStatusCode status, string message) { Status = status; Message = message; }
	}

	/// <summary>Runs each queued request at once, in order.</summary>
	public class FirebaseQueue
	{
		readonly bool debug;

		public FirebaseQueue(bool debug = false) { this.debug = debug; }

		public void AddQueueUpdate(Firebase firebase, Dictionary<string, object> value, string param = "")
		{
			if (debug) UnityEngine.Debug.Log("FirebaseQueue update " + firebase.FullKey);
			firebase.Update(value);
		}
	}
}
