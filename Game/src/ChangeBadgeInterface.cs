/*
 * Drives the emblem-changing screen. Init fills the grid with 50 badge cells, each showing
 * Imgs/legion/badgeN, and also shows the current emblem, frame, legion name and slogan. Clicking a
 * cell calls ChangeBadge, which previews its texture and remembers the cell. Save posts that
 * cell's index to the server. On success the parent legion screen gets the cell's picture name, a
 * message is shown and the legion list is requested again. Back reactivates the parent and
 * destroys this screen.
 */
using UnityEngine;

public class ChangeBadgeInterface : MonoBehaviour {

    public GameObject m_objGrids;
    public GameObject m_objBadgePrefab;
    public GameObject m_objShowPic;
    public GameObject m_objShowFrame;
    public GameObject m_objLabelLegionName;
    public UILabel m_labelSlogan;
    public Transform m_tranSloganBG;

    private GameObject m_objMyLegionInterface;
    private GameObject m_objTabControl;
    private GameObject m_objSelect;

    /// <summary>
    /// Last screen width seen by Update. It starts at 0, so the first frame with a real width
    /// schedules a slogan width update.
    /// </summary>
    private int m_nWidthRecord;

	public void Init (GameObject parent, GameObject control, string curEmblem, string frame, string name, string slogan) 
    {
        UIGrid grid = m_objGrids.GetComponent<UIGrid>();
        for (int i = 0; i < 50; ++i)
        {
            GameObject obj = GameObject.Instantiate(m_objBadgePrefab) as GameObject;
            // The object name pads to four digits (badge0001), but the texture name below does not
            // (badge1). Both use the same i + 1 that Init receives as the index.
            obj.name = "badge" + (i + 1).ToString("0000");
            obj.transform.parent = m_objGrids.transform;
            obj.transform.localPosition = new Vector3(0,0,-1);
            obj.transform.localScale = Vector3.one;

            BadgePrefab badgePrefab = obj.GetComponent<BadgePrefab>();
            UITexture t = badgePrefab.m_objPic.GetComponent<UITexture>();
            System.String szPicName = "badge" + (i + 1).ToString("0");
            t.mainTexture = Resources.Load("Imgs/legion/" + szPicName, typeof(Texture)) as Texture;

            BadgePrefab bp = obj.GetComponent<BadgePrefab>();
            bp.Init(gameObject, i + 1);
        }

        // Runs once after all 50 cells are parented, so the grid lays them out together.
        grid.Reposition();

        m_objMyLegionInterface = parent;
        m_objTabControl = control;

        UITexture tex = m_objShowPic.GetComponent<UITexture>();
        tex.mainTexture = Resources.Load("Imgs/legion/" + curEmblem, typeof(Texture)) as Texture;

        UISprite sprite = m_objShowFrame.GetComponent<UISprite>();
        sprite.spriteName = frame;

        UILabel label = m_objLabelLegionName.GetComponent<UILabel>();
        label.text = name;

        m_labelSlogan.text = slogan;
    }

    public void ChangeBadge(System.String spriteName, GameObject obj)
    {
        m_objSelect = obj;
        UITexture texture = m_objShowPic.GetComponent<UITexture>();
        texture.mainTexture = Resources.Load("Imgs/legion/" + spriteName, typeof(Texture)) as Texture;
    }

    void OnClickSave()
    {
        // Nothing is sent until a cell has been clicked, because m_objSelect is only set by
        // ChangeBadge.
        if (!m_objSelect)
        {
            return;
        }

        BadgePrefab bp = m_objSelect.GetComponent<BadgePrefab>();

        WWWForm form = new WWWForm();
        form.AddField("Emblem", bp.GetIndex().ToString());

        GameServer.Instance.Request("legion.php?do=Emblem", form, OnAckEmblem);
        UISystem.Instance.StartLoading(m_objTabControl);
    }

    private void OnAckEmblem(GameServer.Response res)
    {
        // Ends the loading state started in OnClickSave before the result is checked, so it also
        // ends on failure.
        UISystem.Instance.OnLoadOK(m_objTabControl);

        if (res.NetError || !res.Success)
        {
            return;
        }

        MyLegionInterface legion = m_objMyLegionInterface.GetComponent<MyLegionInterface>();
        BadgePrefab badge = m_objSelect.GetComponent<BadgePrefab>();
        // The parent gets the texture name the cell recorded on click, e.g. badge7 for index 7,
        // not the number sent to the server.
        legion.ChangeEmblem(badge.GetSelectPicName());

        UISystem.Instance.CreateMessageBox(
            "GUI/CommonWindows/Alpha_MsgBox",
            (layer) => 
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                messageBox.Init("LegionBadgeModified", "dialog_sclose");
            });

        UserData.Instance.RequestLegionList();
    }

    void OnClickBack()
    {
        m_objMyLegionInterface.SetActive(true);
        GameObject.Destroy(gameObject);
    }

    void Update()
    {
        if (Screen.width == m_nWidthRecord)
        {
            return;
        }

        m_nWidthRecord = Screen.width;

        // The slogan's line width follows the background's x scale minus 33, so a scale of 400
        // gives 367. It is applied on the next tick, not in this frame.
        GameClient.Instance.NextTick(() =>
        {
            m_labelSlogan.lineWidth = (int)m_tranSloganBG.localScale.x - 33;
        });
    }
}
