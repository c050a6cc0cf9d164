/*
 * Puts either the ipad or the iphone texture on this object's UITexture, according to the name of
 * the device entry that GUIResolution picked. Refresh runs at Start and again whenever
 * GUIResolution.RefreshPanel reaches this component.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour
{
    public Texture2D ipad;
    public Texture2D iphone;
    UITexture texture;
    GUIResolution.Device device;
    bool init;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        InitTexture();
        device = GUIResolution.instance.GetDevice();
        if (device != null)
        {
            // Only the names iPhone4 and iPhone5 get the iphone texture; every other name, and a
            // null device, gets ipad.
            switch (device.name)
            {
                case "iPad2x":
                    texture.mainTexture = ipad;
                    break;
                case "iPad":
                    texture.mainTexture =ipad;
                    break;

                case "iPhone4":
                    texture.mainTexture = iphone;
                    break;
                //iPhone5 RESOLUTION 640x1136 (Current iPod 5 Resolution)
                case "iPhone5":
                    texture.mainTexture = iphone;
                    break;
                case "Nexus7":
                    texture.mainTexture = ipad;
                    break;
                default:
                    texture.mainTexture = ipad;
                    break;
            } 
        }
        else
            texture.mainTexture = ipad;
    }

    /// <summary>
    /// Looks the UITexture up once and caches it, so Refresh also works when RefreshPanel calls it
    /// before this component's own Start.
    /// </summary>
    void InitTexture()
    {
        if (!init)
        {
            init = true;
            texture = transform.GetComponent<UITexture>();
        }
    }
}
