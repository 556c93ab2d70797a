/*
 * The help screen. OnLoad parses a language-specific JSON asset, creates one HelpRecord per entry
 * of its name array and opens the first one. ShowContent highlights the chosen record, fades the
 * title and body out, swaps their text when the fade finishes, fades them back in, and resets the
 * scroll panel a tick later. Update rewraps the body whenever the screen width changes.
 */
using UnityEngine;

public class HelpRecord : MonoBehaviour
{
    public UILabel m_objRecordName;
    public string Content { get; protected set; }
    public GameObject m_objHighlight;
    public GameObject m_objButton;
    private GameObject m_objInterface;
    /// <summary>
    /// Offset of the button when unselected. The selected record's button slides to the origin.
    /// </summary>
    private Vector3 m_vecUnSelPos = new Vector3(-22, 0, 0);
    public void Init(LitJson.JsonData data, GameObject obj)
    {
        m_objInterface = obj;
        // Each entry is an array: element 0 is the title and element 1 is the body.
        m_objRecordName.text = data[0].ToString();
        Content = data[1].ToString();
    }

    public void OnClickRecord()
    {
        if (m_objInterface == null) 
            return;
        m_objInterface.GetComponent<Menu_HelpInterface>().ShowContent(this);
        
    }
    public void Select(bool sel)
    {
        TweenAlpha.Begin(m_objHighlight, 0.2f, sel ? 1 : 0).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(m_objButton, 0.2f, sel ? Vector3.zero : m_vecUnSelPos).method = UITweener.Method.EaseInOut;
    }
}
public class Menu_HelpInterface : UILayer
{
    //帮助项的克隆对象
    public GameObject m_objHelpRecordPrefab;
    //帮助项List
    public UIGrid m_objListGrids;
    //帮助项的详细内容.
    public UILabel m_objDetailContent;
    //帮助项的标题
    public UILabel m_objTitle;
    public GameObject m_objContentBackground;
    //当前选中项
    HelpRecord m_selRecord;

    /// <summary>
    /// The last Screen.width seen. Starting at 0 forces a rewrap on the first Update.
    /// </summary>
    int m_nWidthRecord;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = false;

        ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/help_" + GameClient.Instance.m_strLanguage, delegate(Object asset) {

            TextAsset text = asset as TextAsset;
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(text.text);
            // The asset is unloaded right after parsing, because the parsed JSON no longer needs
            // it.
            Resources.UnloadAsset(text);
            int cnt = data["name"].Count;
            for (int i = 0; i < cnt; i++)
            {
                GameObject obj = GameObject.Instantiate(m_objHelpRecordPrefab);
                obj.transform.parent = m_objListGrids.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, 0, 0);
                // Zero-padded names such as 0007 keep creation order.
                obj.name = i.ToString("0000");

                HelpRecord script = obj.GetComponent<HelpRecord>();
                script.Init(data["name"][i], gameObject);
            }
            m_objListGrids.Reposition();

            if (cnt > 0)
            {
                // Opens the first item through the same path as a click.
                m_objListGrids.transform.GetChild(0).GetComponent<HelpRecord>().OnClickRecord();
                //默认进入界面就显示第一项
            }
        });
    }

	public void ShowContent(HelpRecord record)
	{
        //如果当前选择项是自身则返回
        if (m_selRecord == record) return;

        //自身的处理
        if (m_selRecord) m_selRecord.Select(false);
        m_selRecord = record;
        m_selRecord.Select(true);
        
        //目前的方式是为了处理遮挡的裁剪，如果先设置文字的位置再进行淡入淡出少许得延迟会导致闪烁

        TweenAlpha ts = TweenAlpha.Begin( m_objDetailContent.gameObject, 0.1f, 0);
        ts.method = UITweener.Method.EaseInOut;

        TweenAlpha ts1 = TweenAlpha.Begin(m_objTitle.gameObject, 0.1f, 0);
        ts1.method = UITweener.Method.EaseInOut;
        // Only the title tween drives the swap. Both fades last 0.1 s, so the body is already
        // transparent when it runs.
        ts1.onFinished = delegate(UITweener tweener)
        {
            // Doubles each line break to space out paragraphs: "a\r\nb" becomes "a\r\n\r\nb".
            m_objDetailContent.text = record.Content.Replace("\r\n", "\r\n\r\n");
            m_objTitle.text = record.m_objRecordName.text;

            TweenAlpha t = TweenAlpha.Begin(m_objDetailContent.gameObject, 0.1f, 1);
            t.method = UITweener.Method.EaseInOut;
            TweenAlpha t1 = TweenAlpha.Begin(m_objTitle.gameObject, 0.1f, 1);
            t1.method = UITweener.Method.EaseInOut;
            //刷新Label的碰撞提供拖动
            NGUITools.AddWidgetCollider(m_objDetailContent.gameObject);
            GameClient.Instance.NextTick(ResetContentPos);
        };
	}
    //窗口大小改变处理
    void Update()
    {
        base.Update();

        if (Screen.width != m_nWidthRecord)
        {
            m_nWidthRecord = Screen.width;
            GameClient.Instance.NextTick(delegate()
            {
                // Leaves a 45-unit margin after the X offset. A background of 600 and an offset of
                // 20 give 535.
                m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objDetailContent.transform.localPosition.x - 45);
                NGUITools.AddWidgetCollider(m_objDetailContent.gameObject);
            });
        }
    }
    //每次刷新Label时调用否则上下边界显示会发生异常
    void ResetContentPos()
    {
        m_objDetailContent.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
}
