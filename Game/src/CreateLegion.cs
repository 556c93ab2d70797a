/*
 * Shows the level and gem requirements for founding a legion, checks the typed name with the
 * sensitive-word filter and posts it to the server. On success it deducts the gem cost locally and
 * tells the owning LegionTabControl to reload. Init must run before any click, because the loading
 * overlay and the success callback both use the tab object it stores.
 */
using UnityEngine;
using System;

/**
 *  创建工会
 * @date 2012-8-22
 * @pramas
 *
 */
public class CreateLegion : MonoBehaviour
{
    public GameObject m_objLimit;
    public UIInput m_InputLegionName;
	private GameObject m_objTabs;

	//===========================================================================
	/**
	 * 初始化，修改需消耗的费用
	 * @date 2012-2-23
	 * @pramas
	 *
	 */
	public void Init(GameObject obj)
	{
		//工会tab传入的GameObject
		m_objTabs = obj;

        StringIDLabel limitLabel = m_objLimit.GetComponent<StringIDLabel>();
		// The two values fill the label's format slots in order: the level limit first, then the
		// gem cost.
		string[] strTemp = new string[]{Singleton<LegionSetting>.Instance.create_level_limit().ToString(),
			Singleton<LegionSetting>.Instance.Gem_Limit().ToString()}; 

        limitLabel.Format(strTemp);
	}
	//===========================================================================
	/**
	 * 点击 创建工会 按键
	 * @date 2012-2-23
	 * @pramas
	 */
	void OnClickCreate()
	{
		string strName = m_InputLegionName.text.Trim();
		
		//检查信息
		string strResult = LanguageSystem.Instance.Sensitive.GetSensitiveString(strName);
		
		// A non-empty result means the filter matched part of the name, so the tip is shown and no
		// request is sent.
		if (!string.IsNullOrEmpty(strResult))
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
					Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
					msgbox.Init("sensitive_filter", "dialog_sclose");
				});
			return;
		}
		
		string strPath = "legion.php?do=Create";
		
		WWWForm form = new WWWForm();
		form.AddField("Name", strName);
		
		GameServer.Instance.Request(strPath, form, OnAckCreate);
		
		UISystem.Instance.StartLoading(m_objTabs);
	}
	void OnClickCancel()
	{
		//销毁自己
		Destroy(gameObject);
	}
	
	void OnAckCreate(GameServer.Response res)
	{
		// The overlay is cleared before the result is checked, so it is dismissed on failure too.
		UISystem.Instance.OnLoadOK(m_objTabs);
		
		if(res.NetError || res.Success == false)
		{
			return;
		}
		
		UserData.Instance.Info.Cash -= 
			int.Parse(Singleton<LegionSetting>.Instance.Gem_Limit().ToString());
		
		
		LegionTabControl tabScript = m_objTabs.GetComponent< LegionTabControl >();
		tabScript.CreateLegionSucess();
        
		//销毁自己
		Destroy(gameObject);
	}
}
