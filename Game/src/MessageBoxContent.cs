/*
 * A content panel placed inside a message box, where each setter fills one widget. The icon is
 * either a texture or a sprite: SetTexture hides the sprite and SetSprite hides the texture.
 * SetStar, SetTexture and SetPropImg load assets asynchronously, so their effect appears after the
 * call returns. Init stores the parent box, which Slider_MsgBox supplies by broadcasting Init with
 * itself.
 */
using UnityEngine;

public class MessageBoxContent : MonoBehaviour {

	public UITexture m_pobjTextureIcon;
	public UISprite m_pobjSpriteIcon;
	public StringIDLabel m_pobjLabelTitle;
	public UILabel m_pobjLabelDiscp;
	public UILabel m_pobjLabelCoins;
	public UILabel m_pobjLabelExp;
	public UILabel m_pobjLabelCount;
	public UILabel m_pobjLabelTrialStones;
	public GridAutoCenter m_pobjGrid;
	public UILabel m_points;
	public StringIDLabel m_strPointContent;
	public UILabel m_prop_Num;
	protected UIMessageBox m_pobjParent;

	public void Init(UIMessageBox parent)
	{
		m_pobjParent= parent;
	}

	public void SetStar(int count)
	{
		// Each call adds count new stars under the grid and keeps the earlier ones, so SetStar(3)
		// called twice leaves six. A count of 0 or less adds nothing but still refreshes the
		// layout.
		ResourceSystem.LoadAsync("GUI/CommonWindows/SliderMessageBoxContent/Star",delegate(Object prefab){
			for(int i = 0; i < count; i ++) {
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.parent = m_pobjGrid.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
			}
			// RefreshPosition runs once, after every star has been parented, so the grid lays them
			// all out together.
			m_pobjGrid.RefreshPosition();
		});
	}

	public void SetIconCount(string count)
	{
		// For example, "5" shows as "X 5", and the label is made visible.
		m_pobjLabelCount.text = "X " + count;
		m_pobjLabelCount.gameObject.SetActive(true);
	}

	public void SetTexture(string iconPath)
	{
		ResourceSystem.LoadAsync(iconPath,delegate(Object asset){
			m_pobjTextureIcon.mainTexture = asset as Texture;
		});
		// The sprite is hidden right away, while the texture appears only when the load completes.
		if(m_pobjSpriteIcon != null)
		{
			m_pobjSpriteIcon.gameObject.SetActive(false);
		}
	}

	public void SetTitle(string stringID)
	{
		m_pobjLabelTitle.stringID = stringID;
	}
	public void FillTitle(string[] paramList)
	{
		m_pobjLabelTitle.Format(paramList);
	}
	public void SetDiscp(string name)
	{
		m_pobjLabelDiscp.text = name;
	}

	public void SetSprite(string name)
	{
		m_pobjSpriteIcon.spriteName = name;
		if(m_pobjTextureIcon != null)
		{
			m_pobjTextureIcon.gameObject.SetActive(false);
		}
	}

	public void SetCoins(string coins)
	{
		// Unlike SetIconCount and SetPoints there is no space here: "100" shows as "X100".
		m_pobjLabelCoins.text = "X" + coins;
	}

	public void SetTrialStones(string num)
	{
		m_pobjLabelTrialStones.text = "X" + num;
	}

	public void SetExp(string exp)
	{
		m_pobjLabelExp.text = "X" + exp;
	}

	public void SetPointTitle(string title){
		// Writes the same title label that SetTitle writes.
		m_pobjLabelTitle.stringID = title;
	}

	public void SetPoints(string points){
		m_points.text = "X " + points;
	}

	public void SetPropImg(string propId)
	{
		// propId is appended directly, so "12" loads "Imgs/props/ICON12". Unlike SetTexture, this
		// does not hide the sprite.
		ResourceSystem.LoadAsync("Imgs/props/ICON" + propId,delegate(Object asset){
			m_pobjTextureIcon.mainTexture = asset as Texture;
		});
	}

	public void SetPropInfo(string propInfo)
	{
		m_prop_Num.text = propInfo;
	}
	public void SetPointContent(string content)
	{
		m_strPointContent.stringID = content;
	}
}
