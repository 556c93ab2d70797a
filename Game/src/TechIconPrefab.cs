/*
 * Holds one technology icon. Init stores the owner and an index from 0 to 9 and loads the icon
 * texture "tech_<index>". OnClick routes through the owner's SelectTech, which calls Select to
 * toggle highlights.
 */
using UnityEngine;

public class TechIconPrefab : MonoBehaviour 
{
	public UITexture m_texTech;					// 贴图
	public GameObject m_objHighlight;			// 高亮背景
	
	private GameObject m_objLegionTechnologyInterface; 
	
	/// <summary>
	/// Stays -1 until Init is called.
	/// </summary>
	private int m_n32ID = -1;
	
	public int ID { get { return m_n32ID;} }
	
	public void Init(GameObject obj, int index)
	{
		m_objLegionTechnologyInterface = obj;
		m_n32ID = index;
		// Out-of-range indexes are still stored but no texture is loaded.
		if (index < 0 || index > 9)      //0~9科技枚举
			return;
		
		ResourceSystem.LoadAsync("Imgs/legion/Techs/tech_" + index, delegate(Object tex) {
			m_texTech.mainTexture = tex as Texture;
		});
	}
	
	public void OnClick()
	{
		// 调用军团科技UI上的方法，去高亮或取消高亮（调用LegionTechnologyInterface）
		LegionTechnologyInterface script = m_objLegionTechnologyInterface.GetComponent<LegionTechnologyInterface>();
		script.SelectTech(this);
	}
	
	public void Select(bool sel)
	{
		m_objHighlight.SetActive(sel);
	}


}
