/*
 * Update-notes screen: it fetches the records, adds one Record entry per item to the grid, and
 * switches to a detail view when an entry calls ShowContent. While the detail view is shown,
 * Update keeps the label's wrap width and collider matched to the background and the text. The
 * back handler leaves the detail view first and only leaves the layer from the list.
 */
using UnityEngine;

public class UpdateRecordInterface : UILayer {

	public GameObject m_objRecordPrefab = null;
    public UIGrid m_objListGrids = null;

    public GameObject m_objUpdateList = null;

    public GameObject m_obj = null;

    //内容详情
    public GameObject m_objDetailObj = null;
    public UILabel m_objDetailContent = null;
    public UILabel m_objTitle = null;
    public GameObject m_objContentBackground = null;

    override protected void OnLoad(UISystem.Navigation op)
    {
		op.startLoading = true;
		GameServer.Instance.Request("record.php?do=GetUpdateRecords", null, OnAckGetUpdateRecords);
		UISystem.Instance.StartLoading( gameObject );
        // Only "chs" and "en" change m_obj; any other language leaves it as set in the scene.
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            m_obj.SetActive(true);
        }
        else if (GameClient.Instance.m_strLanguage == "en")
        {
            m_obj.SetActive( false );
        }

    }

    void OnAckGetUpdateRecords(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK( gameObject );
		if (res.NetError || !res.Success)
		{
			UISystem.Instance.Backward(gameObject);
			return ;
		}
		
		// An empty list leaves the grid empty without navigating back.
		if (res.Data["UpdateRecords"].Count > 0)
		{
			//初始化记录列表
			for (int i = 0; i < res.Data["UpdateRecords"].Count; i++)
			{
				GameObject TempRecord = GameObject.Instantiate(m_objRecordPrefab) as GameObject;
				GameObject Temp = TempRecord;
				Temp.transform.parent = m_objListGrids.gameObject.transform;
				Temp.transform.localScale = Vector3.one;
				Temp.transform.localPosition = new Vector3(0, 0, 0);
				Temp.name = i.ToString("000"); // 添加前导0, 保证list里面字符串的顺序
				Temp.GetComponent<Record>().Init(res.Data["UpdateRecords"][i], gameObject);
			}

			m_objListGrids.Reposition();
		}
	}

    public void ShowContent(string content, string title)
    {
        m_objUpdateList.SetActive(false);
        m_objDetailObj.SetActive(true);

        // Each CRLF is doubled to leave a blank line between paragraphs; lone LF breaks are left
        // unchanged.
        m_objDetailContent.text = content.Replace("\r\n", "\r\n\r\n");
        m_objTitle.text = title;
    }

    void Update()
    {
        if (m_objDetailObj.activeSelf)
        {
            //自动换行宽度主要用来自动换行，如果文本过长而且不设置这一项，是不会换行的；
            m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objDetailContent.gameObject.transform.localPosition.x - 10);
            //根据文本的宽度和高度重新调整碰撞框的大小，使碰撞框的范围和文本的范围一致;
            BoxCollider boxTemp = m_objDetailContent.transform.gameObject.GetComponent<BoxCollider>();
            // The collider width is the background width expressed in the label's local scale, and
            // the height is the text height in that scale. The center is shifted by half of each,
            // so the box spans right and down from the label's origin.
            boxTemp.size = new Vector3(m_objContentBackground.transform.localScale.x / m_objDetailContent.transform.localScale.x, m_objDetailContent.relativeSize.y * m_objDetailContent.transform.localScale.y, boxTemp.size.z);

            boxTemp.center = new Vector3(boxTemp.size.x / 2, -boxTemp.size.y / 2, boxTemp.center.z);
        }
    }

    void OnClickBack()
	{
        if (m_objDetailObj.activeSelf)
        {
            m_objUpdateList.SetActive(true);
            m_objDetailObj.SetActive(false);
            m_objDetailContent.text = string.Empty;
            m_objTitle.text = string.Empty;
        }
        else
        {
            UISystem.Instance.Backward(gameObject);
        }
	}
}
