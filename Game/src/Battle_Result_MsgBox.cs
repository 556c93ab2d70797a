/*
 * Battle result panel: one of the five Init variants chooses which award group is visible and sets
 * the win or lose mark, the setters then fill coins, experience, hint text, materials and other
 * rewards, and the sure button or A press closes it through the inherited Confirm. Coins and
 * experience are written to four label sets at once so whichever group is active shows them. The
 * hint label is shared by SetHint, SetHintPve, SetCondition and SetHornor, so the last one called
 * decides its text.
 */
using UnityEngine;

public class Battle_Result_MsgBox : UIMessageBox 
{
	public GameObject m_pobjWinMark;
	public GameObject m_pobjLoseMark;
	public UILabel m_pobjLabelCoins;
    public UILabel m_pobjLabelCoins2;
    public UILabel m_pobjLabelExp2;
	public UILabel m_pobjLabelExp;
    public UILabel m_pobjLabelCoin3;
    public UILabel m_pobjLabelExp3;
    public UILabel m_pobjLabelCoin4;
    public UILabel m_pobjLabelExp4;
    public UILabel m_pobjAnger;//怒气
    public UILabel m_pobjSlzz;//碎灵之珠
    public UILabel m_pobjMaterial;//材料
    
    public UILabel m_pobjMaterial_X;//材料
    public StringIDLabel m_pobjLabelHint;
    public GameObject m_objAwards2;
    public GameObject m_objAwards1;
    public GameObject m_objAwards3;
    public GameObject m_objAwards4;
    public GameObject m_objAwards5;
    public GameObject m_objt;//奖励时间
    public UILabel m_labelTimeTxt;

    public UILabel m_labelPoints;
    public UILabel m_labelBP;//竞技场战报声望
    public UITexture m_textureMaterialIcon;//材料属性图片
    public UITexture m_textureSlzsIcon;//碎灵之珠属性图片

    public UILabel m_pobjSlzs_X;
    public UILabel m_pobjSlzs;

    public GameObject effectImage;

    public GameObject finishedIcon;

    /// <summary>
    /// The empty override means the base OnLoad is not invoked for this box.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
    }


	/// <summary>
	/// Init shows award group 1; Init2 to Init5 differ only in which of the five groups stays
	/// active, so exactly one is visible after any of them.
	/// </summary>
	public void Init(bool win)
	{
        m_objAwards1.SetActive(true);
        m_objAwards2.SetActive(false);
        m_objAwards3.SetActive(false);
        m_objAwards4.SetActive(false);
        m_objAwards5.SetActive(false);
		m_pobjWinMark.SetActive(win);
		m_pobjLoseMark.SetActive(!win);
        // effectImage receives true here on a loss and false on a win.
        Common.setGrayColor(effectImage, !win);
	}

    public void Init2(bool win)
    {
        m_objAwards1.SetActive(false);
        m_objAwards2.SetActive(true);
        m_objAwards3.SetActive(false);
        m_objAwards4.SetActive(false);
        m_objAwards5.SetActive(false);
        m_pobjWinMark.SetActive(win);
        m_pobjLoseMark.SetActive(!win);
        Common.setGrayColor(effectImage, !win);
    }

    public void Init3(bool win)
    {
        m_objAwards1.SetActive(false);
        m_objAwards2.SetActive(false);
        m_objAwards3.SetActive(true);
        m_objAwards4.SetActive(false);
        m_objAwards5.SetActive(false);
        m_pobjWinMark.SetActive(win);
        m_pobjLoseMark.SetActive(!win);
        Common.setGrayColor(effectImage, !win);
    }

    public void Init4(bool win)
    {
        m_objAwards1.SetActive(false);
        m_objAwards2.SetActive(false);
        m_objAwards3.SetActive(false);
        m_objAwards4.SetActive(true);
        m_objAwards5.SetActive(false);
        m_pobjWinMark.SetActive(win);
        m_pobjLoseMark.SetActive(!win);
        Common.setGrayColor(effectImage, !win);
    }

    public void Init5(bool win)
    {
        m_objAwards1.SetActive(false);
        m_objAwards2.SetActive(false);
        m_objAwards3.SetActive(false);
        m_objAwards4.SetActive(false);
        m_objAwards5.SetActive(true);
        m_pobjWinMark.SetActive(win);
        m_pobjLoseMark.SetActive(!win);
        Common.setGrayColor(effectImage, !win);
    }

    public void SetPveBP(string bp)
    {
        m_labelBP.text = bp;
    }

	public void SetCoins(int n32Coins)
	{
		// The same number goes to every coin label, including those in hidden groups; 150 shows as
		// "150" in each.
		m_pobjLabelCoins.text = n32Coins.ToString();
        m_pobjLabelCoins2.text = n32Coins.ToString();
	    m_pobjLabelCoin3.text = n32Coins.ToString ();
        m_pobjLabelCoin4.text = n32Coins.ToString();
	}

	public void SetExp(int n32Exp)
	{
		m_pobjLabelExp.text = n32Exp.ToString();
        m_pobjLabelExp2.text = n32Exp.ToString();
        m_pobjLabelExp3.text = n32Exp.ToString();
        m_pobjLabelExp4.text = n32Exp.ToString();
	}

    public void SetHint(string hintID)
    {
        // "0" means no specific hint: integer Random.Range excludes its upper bound, so a key from
        // hint1 to hint39 is picked.
        if (hintID == "0")
        {
            hintID = Random.Range(1, 40).ToString();
        }

        m_pobjLabelHint.stringID = string.Empty;
        // The text is built from two lookups: for hintID "7" it is the "hint" string, a space,
        // then the "hint7" string.
        m_pobjLabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("hint") + " "
            + LanguageSystem.Instance.IDTable.GetUIString("hint" + hintID);
    }

    public void SetHintPve(string hintID,bool isPve=false)
    {
        Debug.Log("hintID = " + hintID);
        if (hintID == "0")
        {
            hintID = Random.Range(1, 40).ToString();
        }

        m_pobjLabelHint.stringID = string.Empty;
        // Without isPve the text is built as in SetHint; with it the hint ID, possibly randomized
        // above, becomes the format argument of "stageUnFinished" instead of a hint key.
        if (!isPve)
        {
            m_pobjLabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("hint") + " "
                + LanguageSystem.Instance.IDTable.GetUIString("hint" + hintID);
        }
        else
        {
            m_pobjLabelHint.stringID = "stageUnFinished";
            m_pobjLabelHint.Format(new string[] { hintID });
        }
      
    }

    public void SetCondition(string condition, bool finished)
    {
        // Finished picks "stageFinished", otherwise "stageUnFinished"; both are formatted with the
        // condition text and finishedIcon is hidden either way.
        if (finished)
        {
            m_pobjLabelHint.stringID = "stageFinished";
        }
        else
        {
            m_pobjLabelHint.stringID = "stageUnFinished";
        }
        finishedIcon.SetActive(false);
        

        m_pobjLabelHint.Format(new string[] { condition });
        
    }

    public void SetHornor(int hornor)
    {
        m_pobjLabelHint.stringID = null;
        // The result is the localized "honor" string followed by ": +" and the number, so 25 ends
        // in ": +25".
        m_pobjLabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("honor") + ": +"
              + hornor;
    }
	void OnSureButton()
	{
		Confirm();
	}

    public void SetPoints(string points)
    {
        m_labelPoints.text = points;
    }

    public void SetT(int t)
    {
        m_objt.SetActive(true);
        // Shows the reward-time object and writes t seconds in the "HH:mm:ss" pattern.
        m_labelTimeTxt.text = Common.SecondToStrTime(t, "HH:mm:ss");
    }
    /// <summary>
    /// 设置怒气
    /// </summary>
    /// <param name="anger"></param>
    public void SetAnger(string anger)
    {
        m_pobjAnger.text = anger;
    }

    public void SetSlzz(string num)
    {
        m_pobjSlzz.text = num;
    }
    //设置材料属性图片
    public void SetMaterialIcon(string id)
    {
        // The icon loads asynchronously from "Imgs/props/ICON" plus the id and is made active in
        // the callback once loading completes, whatever SetMaterial calls came in between.
        ResourceSystem.LoadAsync("Imgs/props/ICON" + id, (texture) =>
        {
            m_textureMaterialIcon.mainTexture = texture as Texture;
            m_textureMaterialIcon.gameObject.SetActive(true);
        });
    }
    //设置材料属性数量
    public void SetMaterialNum(string num)
    {
        m_pobjMaterial.text = num;
    }
    public void SetMaterial(bool bl)
    {
        // Icon, count and the _X label are toggled together; SetSlzs does the same for its three
        // objects.
        m_textureMaterialIcon.gameObject.SetActive(bl);
        m_pobjMaterial.gameObject.SetActive(bl);
        m_pobjMaterial_X.gameObject.SetActive(bl);
    }
    //碎灵之珠数量
    public void SetSlzsNum(string num)
    {
        m_pobjSlzs.text = num;
    }
    //设置碎灵之珠展示
    public void SetSlzs(bool bl)
    {
        m_textureSlzsIcon.gameObject.SetActive(bl);
        m_pobjSlzs.gameObject.SetActive(bl);
        m_pobjSlzs_X.gameObject.SetActive(bl);
    }

    protected override void OnXboxKey(UILayer.KeyEvent env)
    {
        // A is handled here only on press and swallowed on release; every other key goes to the
        // base handler.
        switch (env.key)
        {
            case UILayer.XboxKeyCode.A:
                {
                    if (env.pressDown)
                    {
                        Confirm();
                    }
                    break;
                }
            default:
                {
                    base.OnXboxKey(env);
                    break;
                }
        }
    }
}
