/*
 * Represents one map on the map selector, identified by the number in its GameObject name after
 * the first three characters. Init derives a flat color from that number and builds the normal,
 * additive-copy and one-color materials. It then finds the lock and name children and starts in
 * one-color mode, in which isInArea can match a sampled color back to this map. Later calls switch
 * the map between locked (grayed, lock shown), selected (the additive copy replaces the picture
 * and shifts in z) and plain states. They also add skull and nightmare icons and run the unlock
 * animation component that Init adds.
 */
using UnityEngine;
using System;

public class MapPoint : MonoBehaviour
{
    public UILabel mapName;
    public UITexture m_picture;
    /// <summary>
    /// Duplicate of m_picture using the additive material; it is shown instead of the picture while
    /// selected.
    /// </summary>
    GameObject m_pictureCopy;

    public Color m_OutLineColor = Color.yellow;

    Material m_PicOldMat;
    const string m_strSelectShader = "Mobile/Particles/Additive";
    Material m_PicSelectMat;
    
    const string m_strGrayedShader = "Custom/Unlit - ColorGrayed";
    Material m_PicGrayedMat;

    const string m_strNormalShader = "Unlit/Transparent Colored";

    const string m_strOneColorShader = "Custom/Unlit - OneColor";
    Material m_PicOneColorMat;
    /// <summary>
    /// Identification color, set in Init from the map number.
    /// </summary>
    Color m_PiexlColor = Color.white;

    bool m_bIsSelect;

    /// <summary>
    /// Original local z, restored on deselection.
    /// </summary>
    private float m_picZSize;

    private Vector2 m_size = Vector2.one;
    private BoxCollider box;

    private UISprite skullIcon;
    private UITexture nightMareIcon;

    private UISprite sp_lock;
    private UITexture mapNameTxt;
    private MapPointUnlockAnimation unlock_animation;
    private GameObject info;
    public void Init()
    {
        // Throws if the part of the name after the first three characters is not an integer.
        int mapNumber = int.Parse(base.name.Substring(3));
        // The number is split into base-4 digits, one per channel in steps of 0.25. E.g. 6 gives
        // blue 2, green 1, red 0, so the color is (0, 0.25, 0.5). Numbers 0 to 63 get distinct
        // colors, and 64 repeats 0.
        int blue = mapNumber % 4;
        int green = Mathf.FloorToInt(mapNumber / 4) % 4;
        int red = Mathf.FloorToInt(mapNumber / 0x10) % 4;
        m_PiexlColor = new Color(0.25f * red, 0.25f * green, 0.25f * blue);
        if (m_picture != null)
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_picture.transform);
            m_size.x = bounds.size.x;
            m_size.y = bounds.size.y;
            // This material restores the picture after graying.
            m_PicOldMat = new Material(Shader.Find(m_strNormalShader));
            m_PicOldMat.mainTexture = m_picture.mainTexture;
            GameObject pic = GameObject.Instantiate(m_picture.gameObject) as GameObject;
            pic.transform.parent = m_picture.transform.parent;
            // The copy sits one unit further along z under the same parent and starts hidden.
            pic.transform.localPosition = m_picture.transform.localPosition + new Vector3(0f, 0f, 1f);
            pic.transform.localScale = m_picture.transform.localScale;
            m_pictureCopy = pic;
            m_pictureCopy.SetActive(false);
            if (m_PicSelectMat == null)
            {
                Shader shader = Shader.Find(m_strSelectShader);
                m_PicSelectMat = new Material(shader);
            }
            m_PicSelectMat.mainTexture = m_picture.mainTexture;
            UITexture texture = m_pictureCopy.GetComponent<UITexture>();
            texture.material = m_PicSelectMat;
            if (m_PicOneColorMat == null)
            {
                Shader shader = Shader.Find(m_strOneColorShader);
                m_PicOneColorMat = new Material(shader);
                // 配置无地图关卡颜色
                m_PicOneColorMat.color = m_PiexlColor;
                m_PicOneColorMat.SetVector("_Color", m_PiexlColor);
            }
            // All three materials share the picture's texture.
            m_PicOneColorMat.mainTexture = m_picture.mainTexture;
        }
        // These child paths must exist. If one is missing, Find returns null and GetComponent
        // throws.
        sp_lock = this.transform.Find("content/icon_lock").GetComponent<UISprite>();
        mapNameTxt = this.transform.Find("content/mapName").GetComponent<UITexture>();
        mapNameTxt.gameObject.SetActive(false);
        mapName.gameObject.SetActive(true);
        mapName.transform.localScale = new Vector3(27f, 27f, 1f);
        mapName.color = new Color(218f / 255f, 218f / 255f, 218f / 255f, 1f);
        mapName.font = LanguageSystem.Instance.titleFont;
        // The starting z is kept before any selection offsets it.
        m_picZSize = this.transform.localPosition.z;
        // Leaves the map showing only its identification color; the name made active just above is
        // hidden again here.
        setOnlyMapPicMode();
        // The animation component is created here, so Init must precede initUnlockAnimation,
        // playUnlockAnimation and openMap.
        unlock_animation = gameObject.AddComponent<MapPointUnlockAnimation>();
    }
    /// <summary>
    /// 初始化解锁动画，在MapSelectorUI初始化所有按钮后会立即调用该方法，因为需要动画中的一些数据
    /// </summary>
    /// <param name="curve1">地图由清晰变模糊的动画参数</param>
    /// <param name="curve2">锁的抖动动作参数</param>
    /// <param name="shineAttention">闪烁动画的实现GameObject</param>
    public void initUnlockAnimation(AnimationCurve curve1, AnimationCurve curve2, GameObject shineAttention)
    {
        unlock_animation.init(sp_lock, m_picture, curve1, curve2, shineAttention);
    }
    public string getMapId()
    {
        return base.name.Substring(3);
    }
    /// <summary>
    /// Creates the skull and nightmare icons once each, hidden, above the name by the name's y
    /// scale plus 20. setCounterStatus and setNightMareStatus need these icons to exist.
    /// </summary>
    public void setIcons()
    {
        if (this.skullIcon == null)
        {
            GameObject skull = new GameObject(base.name + "_skullIcon");
            skull.transform.parent = this.transform.Find("content");
            skull.layer = this.gameObject.layer;
            Vector3 position = this.mapName.transform.localPosition;
            position.y += this.mapName.transform.localScale.y + 20f;
            skull.transform.localPosition = position;
            skull.transform.localScale = new Vector3(56f, 56f, 1f);
            skull.gameObject.SetActive(false);
            this.skullIcon = skull.AddComponent<UISprite>();
            this.skullIcon.atlas = ResourceSystem.Load<UIAtlas>("UIAtlas/map/ui_map");
            this.skullIcon.spriteName = "icon_skeleton";
        }
        if (this.nightMareIcon == null)
        {
            GameObject nightMare = new GameObject(base.name + "_nightMareIcon");
            nightMare.transform.parent = this.transform.Find("content");
            nightMare.layer = this.gameObject.layer;
            Vector3 position = this.mapName.transform.localPosition;
            position.y += this.mapName.transform.localScale.y + 20f;
            nightMare.transform.localPosition = position;
            nightMare.gameObject.SetActive(false);
            this.nightMareIcon = nightMare.AddComponent<UITexture>();
            // The nightmare texture loads asynchronously, and its scale is set only when the
            // texture arrives.
            ResourceSystem.LoadAsync("Localization/chs/textures/text/text_emeng_quanditutishi", delegate(UnityEngine.Object t)
            {
                this.nightMareIcon.mainTexture = t as Texture;
                this.nightMareIcon.transform.localScale = new Vector3(56f, 56f, 1f);
            });
        }
    }
    public void playUnlockAnimation()
    {
        unlock_animation.play();
    }
    void OnClick()
    {
    }
    public bool isInArea(Color colorOfClickPoint)
    {
        // Matches when every channel differs by less than 0.02, well under the 0.25 step between
        // neighbouring map colors.
        return comparisonColor(m_PiexlColor, colorOfClickPoint);
    }
    bool comparisonColor(Color c1, Color c2)
    {
        float val = 0.02f;
        if (Mathf.Abs(c1.r - c2.r) < val && Mathf.Abs(c1.g - c2.g) < val && Mathf.Abs(c1.b - c2.b) < val)
        {
            return true;
        }
        return false;
    }

    public Vector3 getSize()
    {
        // Throws if no BoxCollider is attached.
        return gameObject.GetComponent<BoxCollider>().size;
    }

    public void SetSelect(bool sel)
    {
        // Locked maps ignore selection, and a request for the current state does nothing.
        if (ifLocked())
        {
            return;
        }
        if (isSelected(sel))
        {
            return;
        }
        m_bIsSelect = sel;
        if (sel)
        {
            Vector3 tmp = transform.localPosition;
            // Selected maps move to 2 below the stored z.
            tmp.z = m_picZSize - 2f;
            this.transform.localPosition = tmp;
            m_pictureCopy.SetActive(true);
            m_picture.gameObject.SetActive(false);



        }
        else
        {
            Vector3 tmp = transform.localPosition;
            tmp.z = m_picZSize;
            this.transform.localPosition = tmp;
            m_pictureCopy.SetActive(false);
            m_picture.gameObject.SetActive(true);
        }
    }
    public void openMap()
    {
        // While the unlock animation runs, requests to open are ignored. Otherwise the parent
        // MapSelectorUI opens this map and the shine is hidden.
        if (!unlock_animation.isPlaying)
        {
            this.GetComponentInParent<MapSelectorUI>().openMapUI(this.name.Substring(3));
            unlock_animation.reset();
        }

    }
    void SetColorGrayed(bool grayed)
    {
        if (grayed)
        {
            // The grayed material is created once, and its rate starts at 0. The unlock animation
            // later raises the same property on whatever material the picture holds.
            if (m_PicGrayedMat == null)
            {
                Shader shader = Shader.Find(m_strGrayedShader);
                m_PicGrayedMat = new Material(shader);
                m_PicGrayedMat.mainTexture = m_picture.mainTexture;
            }
            m_picture.material = m_PicGrayedMat;
            m_picture.material.SetFloat("_Color_Rate", 0f);
        }
        else
        {
            m_picture.material = m_PicOldMat;
        }

        // Turning the panel's object off and on forces it to redraw with the new material.
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
        }
    }
    public bool ifLocked()
    {
        // Locked means the lock sprite is active and enabled, so the unlock animation hiding the
        // lock also allows selection.
        return this.sp_lock.isActiveAndEnabled;
    }
    public bool isSelected(bool bl)
    {
        return this.m_bIsSelect == bl;
    }
    public void setMapName(string str)
    {
        // E.g. map number 5 with "Forest" gives "5.Forest".
        this.mapName.text = base.name.Substring(3) + "." + str;
    }
    public void setLockStatus(bool ifLock)
    {
        // Locking shows the lock, hides the name and grays the picture. Unlocking reverses this
        // and uses the normal material.
        this.sp_lock.gameObject.SetActive(ifLock);
        this.mapName.gameObject.SetActive(!ifLock);
        this.SetColorGrayed(ifLock);
    }
    public void setCloudVisible(bool bl)
    {
        Transform cloud = this.transform.Find("content/cloud");
        if (cloud != null)
        {
            cloud.gameObject.SetActive(bl);
        }
    }
    public void setCounterStatus(bool ifCounter)
    {
        // Requires setIcons to have run first.
        this.skullIcon.gameObject.SetActive(ifCounter);
    }
    public void setNightMareStatus(bool ifNightMare)
    {
        this.nightMareIcon.gameObject.SetActive(ifNightMare);
    }
    public void setOnlyMapPicMode()
    {

        // Replaces whatever material the picture had with the one-color material.
        this.sp_lock.gameObject.SetActive(false);
        this.mapName.gameObject.SetActive(false);
        m_picture.material = m_PicOneColorMat;
    }
}
