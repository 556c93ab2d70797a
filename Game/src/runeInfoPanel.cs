/*
 * Shows one rune entry in a list that can be selected. Init copies RuneData into labels and icons.
 * Update keeps the description's line width tied to the background's scale minus the panel's x
 * position. A click on the rune goes to the exchange interface, which Active and Cancel serve by
 * toggling the select marker, and a click on the info part opens the rune detail view. Two fixed
 * ids skip the rune texture and show preset piece sprites and counts. Init returns false when a
 * normal rune's star is outside 3 to 5.
 */
using UnityEngine;
using Object = UnityEngine.Object;
public class runeInfoPanel : MonoBehaviour {
    //符文图片
    public UITexture m_objRuneTex;
    //符文名字
    public UILabel m_LabelRuneName;
    //条件描述
    public StringIDLabel m_LabelContent;
    //碎片图标
    public UISprite m_sprChip;
    //碎片数量
    public UILabel m_labChipNum;

    //用于显示文字的框框
    public UnityEngine.GameObject m_objBackground;

    //选中图标：用于交换符文
    public UnityEngine.GameObject m_objSelectIcon;

    // 碎片Icon
    public UISprite m_spritePiece;

    //用于交换符文
    private UnityEngine.GameObject m_objExChangeInterface;

    //符文ID
    private string m_strRuneId;

    //符文ID
    public string GetRuneId()
    {
        return m_strRuneId;
    }
    /// <summary>
    /// 数据初始化
    /// </summary>
    /// <param name='info'>
    ///   符文数据
    /// </param>
    /// <param name='exChangeInterface'>
    ///   可以进行符文交换的界面
    /// </param>
    public bool Init(RuneData info, UnityEngine.GameObject exChangeInterface)
    {
        // These are stored before the star check, so the id and the exchange target stay set even
        // when Init returns false.
        m_objExChangeInterface = exChangeInterface;
        m_strRuneId = info.RuneId;
        m_LabelRuneName.text = info.RuneName;

        // 碎片特殊的判断
        if (m_strRuneId == "99999")
        {
            // For this id the cost icon and count are fixed values, not rune data. The piece
            // sprite takes the place of the rune texture.
            m_sprChip.spriteName = "piece_4";
            m_labChipNum.text = "10";
            m_LabelContent.text = string.Empty;

            m_spritePiece.spriteName = "piece_5";
            m_spritePiece.gameObject.SetActive(true);
            m_objRuneTex.gameObject.SetActive(false);
        }
        else if (m_strRuneId == "99998")
        {
            // This uses the same layout as the other fixed id, one sprite tier lower each time and
            // a count of 20.
            m_LabelContent.text = string.Empty;
            m_sprChip.spriteName = "piece_3";
            m_labChipNum.text = "20";

            m_spritePiece.gameObject.SetActive(true);
            m_spritePiece.spriteName = "piece_4";
            m_objRuneTex.gameObject.SetActive(false);
        }
        else
        {
            //评级碎片
            if (info.Star == 3)
            {
                // Star picks the cost sprite: 3, 4 and 5 map to piece_3, piece_4 and piece_5.
                m_sprChip.spriteName = "piece_3";
            }
            else if (info.Star == 4)
            {
                m_sprChip.spriteName = "piece_4";
            }
            else if (info.Star == 5)
            {
                m_sprChip.spriteName = "piece_5";
            }
            else
            {
                // This leaves the count, description and texture as they were before. The false
                // result is the only signal that the entry was not filled.
                DebugLog.Log("muse, rune star is error");
                return false;
            }
            //描述文字
            m_LabelContent.text = info.Condition(0);
            //碎片数量
            m_labChipNum.text = info.Fragment;
            //设置图片
            m_objRuneTex.gameObject.SetActive(true);
            m_spritePiece.gameObject.SetActive(false);
            // Concatenating an empty string turns a null id into an empty one. Until the load
            // callback runs, the texture from earlier stays visible.
            string imageName = Common.GetRuneIconPath(m_strRuneId + "");
            ResourceSystem.LoadAsync(imageName, delegate(Object asset)
            {
                m_objRuneTex.mainTexture = asset as Texture;
            });
        }

        // Both fixed ids and every rune with 3 to 5 stars reach this point.
        return true;
    }
    //用于背景框的定位
    void Update()
    {
        //用于设定文字大小
        m_LabelContent.lineWidth = (int)(m_objBackground.transform.localScale.x - gameObject.transform.localPosition.x - 180);
    }
    //点击头像
    void OnClickRune()
    {
        //向“可以进行符文交换的界面”请求进行符文担负的更换
        m_objExChangeInterface.GetComponent<ExChangeInterface>().SelectRune(this);
    }
    //取消选中（选中图标的方法）
    public void Cancel()
    {
        // This only hides the marker. Nothing in this class records which entry is selected.
        m_objSelectIcon.SetActive(false);
    }
    //选中（选中图标的方法）
    public void Active()
    {
        m_objSelectIcon.SetActive(true);
    }
    /// <summary>
    /// 打开符文小结界面并且带上ID
    /// </summary>
    public void OnClickRuneInfo()
    {
        // This opens the detail view for the stored id, which is still empty if Init was never
        // called.
        TiptopCardRuneDetails.ShowBaseRune(m_strRuneId, null);
    }
}
