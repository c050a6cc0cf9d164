// Stand-in for ParseObject, ParseQuery and ParseFile (Parse SDK): rows of a class in ParseClient.DataFile ({"Class": [rows]}), found at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly JsonElement data;
		internal ParseObject(JsonElement data) { this.data = data; }

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		public T Get<T>(string key)
		{
			JsonElement value = data.GetProperty(key);
			return typeof(T) == typeof(ParseFile) ? (T)(object)new ParseFile(value.GetProperty("name").GetString()) : value.Deserialize<T>();
		}
	}

	public class ParseFile
	{
		public ParseFile(string name) { Name = name; }
		public string Name { get; }
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly Dictionary<string, object> equals = new Dictionary<string, object>();
		public ParseQuery(string className) { this.className = className; }

		public ParseQuery<T> WhereEqualTo(string key, object value) { equals[key] = value; return this; }

		/// <summary>
		/// Reads the local data file and returns an already finished task, unlike the SDK, which
		/// queries the server; WhereEqualTo compares string forms here, so the number 1 matches the
		/// string "1".
		/// </summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			try
			{
				JsonElement root = JsonDocument.Parse(File.ReadAllText(ParseClient.DataFile)).RootElement;
				IEnumerable<JsonElement> rows = root.TryGetProperty(className, out JsonElement table) ? table.EnumerateArray() : Enumerable.Empty<JsonElement>();
				List<T> found = rows.Where(row => equals.All(e => row.TryGetProperty(e.Key, out JsonElement v) && v.ToString() == Convert.ToString(e.Value, System.Globalization.CultureInfo.InvariantCulture)))
					.Select(row => (T)new ParseObject(row)).ToList();
				return Task.FromResult<IEnumerable<T>>(found);
			}
			catch (Exception e) { return Task.FromException<IEnumerable<T>>(e); }
		}
	}
}
