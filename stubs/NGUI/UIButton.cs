// Stand-in for NGUI's UIButton, UIButtonMessage, UIButtonActivate, TweenScale, UIRoot, NGUITools (NGUI): values kept, the tween scales its transform,
// a UIButtonMessage click calls its target's method, a UIButtonActivate click sets its target active.
using UnityEngine;

public class UIButton : MonoBehaviour { public Color defaultColor = Color.white, hover = Color.white; }

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	public float duration = 1f, tweenFactor;
	public void ResetToBeginning() { tweenFactor = 0f; transform.localScale = from; }
	public void PlayForward() { enabled = true; }
	void Update()
	{
		tweenFactor = Mathf.Min(1f, tweenFactor + Time.deltaTime / duration);
		transform.localScale = Vector3.Lerp(from, to, tweenFactor);
		if (tweenFactor >= 1f) enabled = false;
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained }
	public Scaling scalingStyle;
	public int manualHeight = 720, minimumHeight = 320, maximumHeight = 1536;
}

public static class NGUITools
{
	public static void MarkParentAsChanged(GameObject go) { }
	public static void AddWidgetCollider(GameObject go) { }
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	void OnClick() { target.SendMessage(functionName); }
}

public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;
	void OnClick() { target.SetActive(state); }
}
