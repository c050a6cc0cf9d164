// Stand-in for UnityEngine.GameObject (Unity engine): name, tag, layer, active state, components, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool active = true, asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var t = (Transform)Engine.NewComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			t.go = this; comps.Add(t);
			Engine.objects.Add(this);
			foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { if (active != value) { active = value; Engine.Refresh(this); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = Engine.NewComponent(type);
			Engine.Attach(this, c);
			Engine.Refresh(this, c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return comps.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T[] GetComponents<T>() { return comps.Where(c => c is T && c).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>() { for (var t = transform; t != null; t = t.parent) if (t.gameObject.activeInHierarchy && t.GetComponent<T>() != null) return t.GetComponent<T>(); return default; }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in transform.children.ToList()) foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		/// <summary>
		/// The options are ignored, so a missing receiver stays silent even with RequireReceiver,
		/// where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var mb in GetComponents<MonoBehaviour>()) Engine.Call(mb, methodName, value);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var g in Tree(false).ToList()) g.SendMessage(methodName, parameter, options);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => !g.asset && g.activeInHierarchy && Match(g.transform, name));
		}
		/// <summary>
		/// A path with a leading slash never matches here, since i == 0 gives false, while Unity
		/// reads a leading slash as naming a root object.
		/// </summary>
		static bool Match(Transform t, string path)
		{
			int i = path.LastIndexOf('/');
			if (i < 0) return t.name == path;
			if (t.name != path.Substring(i + 1) || t.parent == null) return false;
			return i == 0 ? false : Match(t.parent, path.Substring(0, i));
		}
	}
}
