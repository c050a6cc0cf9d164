// Stand-in for UnityEngine.Resources, ScriptableObject and TextAsset (Unity engine): data assets read from Resources/<path>.json next to the program.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// Reads a JSON file at Resources/&lt;path&gt;.json beside the program rather than Unity's
		/// packed assets; a missing file, or one without a $type entry, gives null.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type == typeof(TextAsset))
			{
				return File.Exists(file + ".json") ? new TextAsset { text = File.ReadAllText(file + ".json"), name = Path.GetFileName(path) } : null;
			}
			if (!File.Exists(file + ".json")) return null;
			using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
			if (!doc.RootElement.TryGetProperty("$type", out var tn)) return null;
			var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tn.GetString())).FirstOrDefault(x => x != null);
			var so = ScriptableObject.CreateInstance(t);
			so.name = Path.GetFileName(path);
			Fill(so, doc.RootElement);
			return type.IsInstanceOfType(so) ? so : null;
		}

		static void Fill(object o, JsonElement e)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && e.TryGetProperty(f.Name, out var v))
						f.SetValue(o, Convert(v, f.FieldType));
		}

		static object Convert(JsonElement v, Type t)
		{
			// Fields that reference Unity objects are always left null here, whereas Unity
			// restores those references.
			if (v.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(t)) return null;
			if (t == typeof(string)) return v.ToString();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
			if (t.IsArray)
			{
				var a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (var x in v.EnumerateArray()) a.SetValue(Convert(x, t.GetElementType()), i++);
				return a;
			}
			var o = t.IsValueType ? Activator.CreateInstance(t) : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			Fill(o, v);
			return o;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.Find(type, true); }
	}
}
