// Stand-in for UnityEngine.Object (Unity engine): ids, names, Unity's "destroyed equals null", Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) && Dead(b) || (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(src, map);
			foreach (var kv in map.ToList())
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map);
			root.name = src.name + "(Clone)";
			if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
			Engine.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform.GetType());
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer; go.active = src.active;
			foreach (var c in src.comps)
			{
				Component n = c is Transform ? go.transform : Engine.NewComponent(c.GetType());
				if (!(c is Transform)) Engine.Attach(go, n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children)
			{
				var t = CloneTree(ch.gameObject, map).transform;
				t._parent = go.transform; go.transform.children.Add(t);
			}
			return go;
		}

		/// <summary>
		/// Copies every instance field not marked NonSerialized, private ones included, whereas
		/// Unity's Instantiate copies only public or SerializeField fields; objects that MapValue
		/// does not clone, such as dictionaries, end up shared by the original and the copy.
		/// </summary>
		static void CopyFields(object from, object to, Type t, Dictionary<object, object> map)
		{
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, MapValue(f.GetValue(from), map));
		}

		static object MapValue(object v, Dictionary<object, object> map)
		{
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(MapValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) r.Add(MapValue(e, map));
				return r;
			}
			var t = v?.GetType();
			if (t == null || !t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
			if (map.TryGetValue(v, out var done)) return done;
			var c = map[v] = RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, t, map);
			return c;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add((obj, Time.time + t)); }
		/// <summary>
		/// Does nothing here; in Unity it keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.Find(type, false); }
	}
}
