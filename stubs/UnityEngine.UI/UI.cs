// Stand-in for Unity UI (UnityEngine.UI): the carousel's images keep their colour and texture and draw nothing.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }
	public class RawImage : Graphic { public Texture texture; }
	public class Image : Graphic { }
}
