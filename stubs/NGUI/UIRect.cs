// Stand-in for NGUI's UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel (NGUI): they keep their values; nothing is drawn.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint { public int absolute; }
	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100, height = 100;
	public void MakePixelPerfect() { }
	public void MarkAsChanged() { }
}

public class UISprite : UIWidget { float fill = 1f; public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } } }
public class UILabel : UIWidget { public string text = ""; }
public class UITexture : UIWidget { public Texture mainTexture; }
public class UIPanel : UIRect { public void Refresh() { } }
