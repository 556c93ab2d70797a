/*
 * Share screen. It closes at once if sharing is turned off; otherwise it loads a random banner
 * and, when nothing has been shared today and awards exist, fills the award items and centers
 * them. Sharing sends the banner as a PNG, and the finish callback requests the award.
 */
using UnityEngine;

public class ShareInterface : UILayer
{
    private const int BannerCount = 5;

    public UITexture m_texSource;
    public GameObject m_objAwardPanel;
    public ShareAwardItem[] m_awardItems;

    protected override void OnLoad(UISystem.Navigation op)
    {
        if (!UserData.Instance.Info.WeChatShareIsOpen)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // The callback is registered before any share so OnShareFinished can end the loading that
        // OnClickShare starts.
        TencentSDK.Instance.setShareFinishCallback(OnShareFinished);
        // Random.Range with ints excludes its maximum, so the banner index runs from 0 to
        // BannerCount - 1, which is BannerCount choices.
        ResourceSystem.LoadAsync("Imgs/Share/Banner_" + Random.Range(0, BannerCount), delegate(Object tex)
        {
            if (tex)
            {
                m_texSource.mainTexture = tex as Texture;
            }
        });
        if (UserData.Instance.Info.WeChatTodayShareCount > 0)
            return;
        var awards = UserData.Instance.Info.WeChatShareAwards;
        if (awards == null || awards.Count < 1)
            return;
        m_objAwardPanel.SetActive(true);
        int maxCount = m_awardItems.Length;
        int actualDataSiz = awards.Count;
        var locations = new Vector3[maxCount];
        for (int i = 0; i < maxCount; i++)
        {
            locations[i] = m_awardItems[i].transform.localPosition;
            m_awardItems[i].gameObject.SetActive(i < actualDataSiz);
            if (i < actualDataSiz)
                m_awardItems[i].Init(awards[i]);
        }

        if (actualDataSiz >= maxCount)
            return;
        // Each shown item moves to the average of its own slot and the next interCount slots. With
        // 5 slots and 2 awards, interCount is 3, so item 0 averages slots 0 to 3 and item 1
        // averages slots 1 to 4, which centers the pair across the row. The last index read is
        // maxCount - 1.
        int interCount = maxCount - actualDataSiz;

        for (int i = 0; i < actualDataSiz; i++)
        {
            Vector3 originLoc = Vector3.zero;
            for (int j = i, jmax = j + interCount + 1; j < jmax; j++)
            {
                originLoc += locations[j];
            }

            m_awardItems[i].transform.localPosition = originLoc / (interCount + 1);
        }
    }

    void OnClickShare()
    {
        UISystem.Instance.StartLoading(gameObject);
        // EncodeToPNG needs a readable Texture2D. Loading stays on until OnShareFinished or the
        // award response ends it.
        TencentSDK.Instance.sendImageToWxTimeLine((m_texSource.mainTexture as Texture2D).EncodeToPNG());
    }

    private void OnShareFinished(TencentSDK.ErrCode status)
    {
        if (status == TencentSDK.ErrCode.ERR_OK)
        {
            GameServer.Instance.Request("share.php?do=Default", null, OnNetGetShareAward);
        }
        else
        {
            UISystem.Instance.OnLoadOK(gameObject);
        }
    }
    private void OnNetGetShareAward(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.Success)
        {
            // The whole data value is parsed as the new share count. Only a value of 1 or less
            // shows the success message and hides the award panel.
            int remainTime = int.Parse(res.Data.ToString());
            UserData.Instance.Info.WeChatTodayShareCount = remainTime;
            if (remainTime > 1)
                return;
            GameClient.Instance.PopGeneralMessageBox("ui_share_success");
            m_objAwardPanel.SetActive(false);
        }
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
