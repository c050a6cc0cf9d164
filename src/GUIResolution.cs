/*
 * Picks the entry of deviceList that best fits the screen and scales every NGUI UIRoot to that
 * entry's fixed height. Awake stores the static instance and picks the entry, so it must run
 * before GUIRefresh or GUITextureResolution call RefreshPanel or GetDevice. An exact size match
 * wins; otherwise the entry with the closest width-to-height ratio is used. RefreshPanel applies
 * the pick by fixing the roots and then refreshing each GUITextureResolution under a given object.
 */
using UnityEngine;
using System.Collections;

public class GUIResolution : MonoBehaviour
{

    /// <summary>
    /// One target layout; pixelSize multiplies the height (or width) that FixRoot hands to the
    /// UIRoot.
    /// </summary>
    [System.Serializable]
    public class Device
    {
        public string name;
        public int width;
        public int height;
        public float pixelSize = 1;
    }

    public Device[] deviceList;
    /// <summary>
    /// Index into deviceList chosen by GetResolution; it stays -1 when deviceList is empty.
    /// </summary>
    int device;

    /// <summary>
    /// When set, a device also matches the screen turned sideways, both in the exact search and in
    /// the ratio search.
    /// </summary>
    public bool useForBothLandscapePortrait;

    public static GUIResolution instance;

    void Awake()
    {
        instance = this;
        GetResolution();
    }

    public void GetResolution()
    {
        device = -1;//which one is the most similar
        float screenAspect = ((float)Screen.width / (float)Screen.height);
        // The first exact match in list order is kept.
        for (int i = 0; i < deviceList.Length; i++)
        {
            Device d = deviceList[i];
            if (useForBothLandscapePortrait)
            {
                if ((d.width == Screen.width && d.height == Screen.height) || (d.width == Screen.height && d.height == Screen.width))
                {
                    device = i;
                    break;
                }
            }
            else if (d.width == Screen.width && d.height == Screen.height)
            {
                device = i;
                break;
            }
        }
        // Ratio fallback, e.g. a 1280x800 screen (1.6) against 1024x768 (1.333) and 1136x640
        // (1.775) gives differences 0.267 and 0.175, so 1136x640 is chosen.
        if (device == -1/*Did not find in the list*/)
        {
            int bestDevide = -1;
            float bestAspectDiff = 0;
            for (int i = 0; i < deviceList.Length; i++)
            {
                Device d = deviceList[i];
                float deviceAspect = ((float)d.width / (float)d.height);
                checkAspect(screenAspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevide);
                if (useForBothLandscapePortrait)
                {
                    // The rotated ratio is tested against the same index, so a sideways fit still
                    // selects that device entry.
                    deviceAspect = ((float)d.height / (float)d.width);
                    checkAspect(screenAspect, deviceAspect, ref i, ref bestAspectDiff, ref bestDevide);
                }
            }
            device = bestDevide;
        }
    }

    /// <summary>
    /// Keeps the lowest ratio difference seen so far; the first candidate is always taken, and
    /// because the test is strict a tie keeps the earlier candidate. i is only read.
    /// </summary>
    void checkAspect(float aspect, float deviceAspect, ref int i, ref float bestAspectDiff, ref int bestDevice)
    {
        float aspectDiff = Mathf.Abs(aspect - deviceAspect);
        if (bestDevice == -1)
        {
            bestAspectDiff = aspectDiff;
            bestDevice = i;
        }
        else if (aspectDiff < bestAspectDiff)
        {
            bestAspectDiff = aspectDiff;
            bestDevice = i;
        }
    }

    public Device GetDevice()
    {
        return deviceList[device];
    }

    /// <summary>
    /// FixRoot runs first so the roots already have the new scale when the textures are swapped.
    /// </summary>
    public void RefreshPanel(GameObject go)
    {

        FixRoot();
        // GetComponentsInChildren includes go itself but skips inactive children.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            foreach (UIWidget widget in widgets)
            {
                GUITextureResolution textureRes = widget.GetComponent<GUITextureResolution>();
                if (textureRes != null)
                {
                    textureRes.Refresh();
                }
            }
        }
    }

    void FixRoot()
    {

        /* I use device for height and width because manual height only changes the height on the UIRoot, but the UIScale adjust the height after that, and the correct scale should be width */
        int w = deviceList[device].width;//set fix dimentions
        int h = deviceList[device].height;//set fix dimentions
        // Height times pixelSize, e.g. 1136 with pixelSize 1 gives 1136.
        int size = (int)(h * deviceList[device].pixelSize);

        if (useForBothLandscapePortrait)
        {
            float screenAspect = ((float)Screen.width / (float)Screen.height);
            float deviceAspect = ((float)deviceList[device].width / (float)deviceList[device].height);
            float aspectDiff = Mathf.Abs(screenAspect - deviceAspect);
            // With a 640x1136 entry on a 1136x640 screen the ratios 1.775 and 0.563 differ, so the
            // width gives a size of 640.
            if (aspectDiff > 0.01f)
            {
                size = (int)(w * deviceList[device].pixelSize);
            }
        }

        // FindObjectsOfTypeAll also returns inactive roots.
        UIRoot[] uis = Resources.FindObjectsOfTypeAll(typeof(UIRoot)) as UIRoot[];
        if (uis == null || uis.Length == 0)
        {
            Debug.LogWarning("retinaPro; Could not find the UIRoot. Please add a UIRoot to your scene. The manual height will be set to :" + size);
        }
        else
        {
            foreach (UIRoot ui in uis)
            {
                // Setting manual, minimum and maximum height to the same value pins the root to
                // one virtual height regardless of screen size.
                ui.scalingStyle = UIRoot.Scaling.Constrained;
                ui.manualHeight = size;
                ui.minimumHeight = size;
                ui.maximumHeight = size;
            }
        }
    }

    /// <summary>
    /// Marks the panel and every widget under go as changed, snapping widgets to pixel-perfect
    /// size, with a CreatePanel broadcast to any listener before and after.
    /// </summary>
    void RefreshVisible(GameObject go)
    {
        if (go == null) return;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            NGUITools.MarkParentAsChanged(go);
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
        }
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.MakePixelPerfect();
            widget.MarkAsChanged();
        }

        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            foreach (UIWidget w in widgets)
            {
                w.MakePixelPerfect();
                w.MarkAsChanged();
            }
        }
        if (panel != null)
        {
            panel.Refresh();
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
            NGUITools.MarkParentAsChanged(go);
        }
    }

    /// <summary>
    /// Spreads the refresh over several end-of-frame waits, resizing colliders between passes.
    /// </summary>
    IEnumerator refreshColliders(GameObject go)
    {
        yield return new WaitForEndOfFrame();
        RefreshVisible(go);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        FixColliders(go);
        RefreshVisible(go);
        yield return new WaitForEndOfFrame();
        RefreshVisible(go);
        yield return null;
    }

    /// <summary>
    /// AddWidgetCollider is applied to go's own BoxCollider and to every BoxCollider under it, then
    /// the panel is rebuilt.
    /// </summary>
    void FixColliders(GameObject go)
    {
        if (go == null) return;
        UIPanel panel = go.GetComponent<UIPanel>();
        BoxCollider buttonCollider = go.GetComponent<BoxCollider>();
        if (buttonCollider != null)
            NGUITools.AddWidgetCollider(buttonCollider.gameObject);

        BoxCollider[] buttonColliders = go.GetComponentsInChildren<BoxCollider>();
        if (buttonColliders != null)
            foreach (BoxCollider bc in buttonColliders)
                NGUITools.AddWidgetCollider(bc.gameObject);

        if (panel != null)
        {
            go.BroadcastMessage("CreatePanel", SendMessageOptions.DontRequireReceiver);
            panel.Refresh();
        }
    }
}
