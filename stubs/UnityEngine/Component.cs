// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): components on a GameObject, enabled state, Invoke and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { if (m_Enabled != value) { m_Enabled = value; Engine.Refresh(go, this); } } }
		public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, isOn, started;
		[NonSerialized] internal System.Reflection.MethodInfo[] hot;

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, due = Time.time + time }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.mb == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Start((IEnumerator)Engine.Call(this, methodName, null, false), methodName); }
		Coroutine Start(IEnumerator routine, string method)
		{
			if (!go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { mb = this, method = method, first = routine };
			c.stack.Add(routine);
			Engine.routines.Add(c);
			Engine.Step(c);
			return c;
		}
		/// <summary>
		/// Flags as done every coroutine, on any behaviour, whose first enumerator is this one,
		/// whereas Unity stops only a coroutine that this behaviour is running.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.routines) if (c.first == routine) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in Engine.routines) if (c.mb == (object)this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Engine.routines) if (c.mb == (object)this) c.done = true; }
	}
}
