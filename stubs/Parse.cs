// Stand-in for the Parse SDK and its backend: the rows of class C for application id A are a JSON array in
// $PARSE_DATA/A/C.json, filtered and ordered for real; a missing setting, folder or file faults the task.
// A file column holds an address; a relative one resolves against the PARSE_DATA folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseClient
	{
		internal static string applicationId;

		/// <summary>
		/// dotnetKey is ignored; the SDK uses it to reach the backend.
		/// </summary>
		public static void Initialize(string applicationId, string dotnetKey)
		{
			ParseClient.applicationId = applicationId;
		}
	}

	/// <summary>
	/// Has no Awake here, so its fields initialize nothing; in the Parse SDK this behaviour calls
	/// ParseClient.Initialize with them when it wakes. Until code calls Initialize, applicationId
	/// stays null and FindAsync faults.
	/// </summary>
	public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;
	}

	public class ParseFile
	{
		public Uri Url { get; private set; }

		internal ParseFile(Uri url)
		{
			Url = url;
		}
	}

	public class ParseObject
	{
		readonly JsonElement row;
		readonly string dir;

		internal ParseObject(JsonElement row, string dir)
		{
			this.row = row;
			this.dir = dir;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className, rows => rows);
		}

		public T Get<T>(string key)
		{
			JsonElement v = row.GetProperty(key);
			if (typeof(T) == typeof(ParseFile))
			{
				Uri url;
				if (!Uri.TryCreate(v.GetString(), UriKind.Absolute, out url))
					url = new Uri(Path.GetFullPath(v.GetString(), dir));
				return (T)(object)new ParseFile(url);
			}
			return v.Deserialize<T>();
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly Func<IEnumerable<JsonElement>, IEnumerable<JsonElement>> steps;

		internal ParseQuery(string className, Func<IEnumerable<JsonElement>, IEnumerable<JsonElement>> steps)
		{
			this.className = className;
			this.steps = steps;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			JsonElement want = JsonSerializer.SerializeToElement(value);
			return new ParseQuery<T>(className, rows => steps(rows).Where(r => r.TryGetProperty(key, out JsonElement v) && JsonElement.DeepEquals(v, want)));
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return new ParseQuery<T>(className, rows => steps(rows).OrderBy(r => r.GetProperty(key), Comparer<JsonElement>.Create((a, b) =>
				a.ValueKind == JsonValueKind.Number && b.ValueKind == JsonValueKind.Number ? a.GetDouble().CompareTo(b.GetDouble()) : string.CompareOrdinal(a.ToString(), b.ToString()))));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			try
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("PARSE_DATA"));
				JsonElement[] rows = JsonSerializer.Deserialize<JsonElement[]>(File.ReadAllText(Path.Combine(dir, ParseClient.applicationId, className + ".json")));
				return Task.FromResult<IEnumerable<T>>(steps(rows).Select(r => (T)new ParseObject(r, dir)).ToList());
			}
			catch (Exception e)
			{
				return Task.FromException<IEnumerable<T>>(e);
			}
		}
	}
}
