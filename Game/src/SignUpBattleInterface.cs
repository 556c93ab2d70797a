/*
 * Shows a sign-up confirmation for one map: a grid of legion names, the countdown text and the map
 * name. Confirming opens SignUp_MoneyInterface under the same parent with the map id and time,
 * then destroys this window.
 */
using UnityEngine;
using LitJson;

public class SignUpBattleInterface : MonoBehaviour {

	public UILabel m_label_time;
	public GameObject m_objLabelLegionNamePrefab;
	public UILabel m_labelMapName;
	public UIGrid m_objGrid;
	
	string m_strMapId;
	string m_strStartT;

	public void Init(JsonData data,string t,string mapName,string id)
	{
		m_strMapId = id;
		//	车队名字
		for (int i = 0; i < data.Count; i++) {
			GameObject obj = (GameObject)GameObject.Instantiate(m_objLabelLegionNamePrefab);
			obj.transform.parent 				= m_objGrid.gameObject.transform;
			obj.transform.localScale 			= new Vector3(1,1,1);
			obj.transform.localPosition 		= new Vector3(0,0,0);	
			// Each prefab instance must have a UILabel among its children to receive the entry's
			// "LegionName".
			obj.GetComponentInChildren<UILabel>().text = data[i]["LegionName"].ToString();
		}
		m_objGrid.Reposition();
		//	状态倒计时
		m_label_time.text = t;
		//	地图名字
		m_labelMapName.text = mapName;
		// A child named "list" with a UIDraggablePanel must exist, or this lookup fails.
		base.transform.Find("list").GetComponent<UIDraggablePanel>().repositionClipping = true;
	}
	
	void OnClickCancel()
	{
		GameObject.Destroy (gameObject);
	}
	
	void OnClickSure()
	{
		//离开本界面，出现杠币输入界面
		Transform parentTrans = gameObject.transform.parent;
		// The parent, time and map id are copied to locals first. This object is destroyed below,
		// and the load callback can run after it is gone.
		string strTime = m_label_time.text;
		string strMapId = m_strMapId;
		ResourceSystem.LoadAsync("GUI/Arena/LegionsBattle/SignUp_MoneyInterface", 
		delegate (UnityEngine.Object prefab) 
		{
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			obj.transform.parent        = parentTrans;
			obj.transform.localScale    = Vector3.one;
			obj.transform.localPosition = new Vector3(0f, 0f, -20);
			obj.GetComponent<SignUpMoneyInterface>().Init(strMapId,strTime);
		});
		//销毁自己
		OnClickCancel();
	}
}
