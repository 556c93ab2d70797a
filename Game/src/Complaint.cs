/*
 * A complaint form: after one tick, Start sizes the input colliders, label widths, drag collider
 * and list clip range from the two background scales. Update keeps the drag collider aligned with
 * the scrolled list. OnInputChanged scrolls the list when the text grows past the background.
 * OnClickSend posts the title and content; the parent shows a loading overlay until OnAckSend
 * runs.
 */
using UnityEngine;

public class Complaint : MonoBehaviour {
	
	public UILabel m_objTitle;
	public UILabel m_objContent;
	public UIInput m_objInputTitle;
	public UIInput m_objInputContent;
    public GameObject m_objContentTitleBackground;
    public GameObject m_objContentBackground;
    public UIPanel list;
    public BoxCollider dragContent;

    /// <summary>
    /// Filled inside Start's deferred callback, so these stay null until that tick has run.
    /// </summary>
    BoxCollider m_objInputTitleBox;
    BoxCollider m_objInputConentBox;
    
    void Start()
    {
        GameClient.Instance.NextTick(delegate()
        {
            m_objInputConentBox = m_objInputContent.gameObject.GetComponent<BoxCollider>();
            m_objInputTitleBox = m_objInputTitle.gameObject.GetComponent<BoxCollider>();
            // The title wraps at the background width minus 20. For example, a width of 400 gives
            // 380, and the collider below is 380 wide with its centre at 190.
            m_objTitle.lineWidth = Mathf.FloorToInt(m_objContentTitleBackground.transform.localScale.x - 20);
            m_objInputTitleBox.size = new Vector2(m_objTitle.lineWidth, m_objInputTitleBox.size.y);
            m_objInputTitleBox.center = new Vector2(m_objTitle.lineWidth / 2, m_objInputTitleBox.center.y);

            m_objInputConentBox.size = m_objContentBackground.transform.localScale;
            m_objInputContent.transform.localPosition = m_objContentBackground.transform.localPosition;

            m_objContent.lineWidth = Mathf.FloorToInt(m_objContentBackground.transform.localScale.x - 20);
            Vector3 pos = m_objContent.transform.localPosition;
            // Moves the label's left edge to -lineWidth/2. Integer division floors odd widths, so
            // 381 gives -190.
            pos.x = - m_objContent.lineWidth/2;
            m_objContent.transform.localPosition = pos;

            dragContent.size = m_objContentBackground.transform.localScale;
            dragContent.center = new Vector3(0, 0, dragContent.center.z);

            // The clip range holds centre x, centre y, width and height. The centre Y cancels the
            // panel's own offset, and the height is 10 less than the background.
            list.clipRange = new Vector4(0, -list.transform.localPosition.y, m_objContentBackground.transform.localScale.x, m_objContentBackground.transform.localScale.y - 10);
        });
    }

    void Update()
    {
        // Uses the same negated-offset rule as the clip range, so the drag area follows the list
        // while it is dragged.
        if (dragContent.center.y != -list.transform.localPosition.y)
        {
            dragContent.center = new Vector3(dragContent.center.x, -list.transform.localPosition.y, dragContent.center.z);
        }
    }
    void OnClickBack()
	{
		Destroy( gameObject );
	}
	void OnClickSend()
	{
		WWWForm form = new WWWForm();
		form.AddField("Content",m_objInputContent.text);
		form.AddField("Title",m_objInputTitle.text);
		// OnAckSend must clear the overlay on the same parent object that is passed to
		// StartLoading.
		GameServer.Instance.Request("ticket.php?do=SetTicket",form,OnAckSend);
		UISystem.Instance.StartLoading(gameObject.transform.parent.gameObject);
	}
	void getComplaintTxtFocus()
	{
		m_objInputContent.selected = true;
    }

    /// <summary>
    /// Reached through Input_AutoDrag. Measuring waits one tick so that the bounds include the new
    /// text.
    /// </summary>
    public void OnInputChanged(Object obj)
    {
        //强制刷新
        GameClient.Instance.NextTick(delegate()
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(m_objContent.transform);
            // y is the label's bottom edge: its top minus its measured height times its Y scale. A
            // top of 0, height of 50 and scale of 1 give -50.
            float y = m_objContent.transform.localPosition.y - b.size.y * m_objContent.transform.localScale.y;
            // v is the background's bottom edge: its centre minus half its Y scale. A centre of
            // -100 and a scale of 300 give -250.
            float v = m_objContentBackground.transform.localPosition.y - m_objContentBackground.transform.localScale.y / 2;

            Vector3 wp = m_objContent.transform.parent.TransformPoint(new Vector3(0,y,0));
            Vector3 wp1 = m_objContentBackground.transform.parent.TransformPoint(new Vector3(0, v, 0));
            // Both edges are compared in world space because their parents may differ. Once the
            // text reaches the bottom edge, the panel resets to drag amount (1,1).
            if (wp.y <= wp1.y)
            {
                UIDraggablePanel draggablePanel = list.GetComponent<UIDraggablePanel>();
                draggablePanel.relativePositionOnReset = new Vector2(1, 1);
                draggablePanel.ResetPosition();
            }
        });
    }

	void OnAckSend(GameServer.Response res)
	{
		// The overlay closes before the result is checked, so it also closes on failure. The
		// message box appears only on success.
		UISystem.Instance.OnLoadOK(gameObject.transform.parent.gameObject);
        if (res.NetError || !res.Success)
        {
            return;
        }
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
        {
            Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
            script.Init("发送成功", "dialog_sclose");
        });
    }
}
