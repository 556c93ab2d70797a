/*
 * Message box that shows a prop's Name and Description from the JSON entry passed to init; the
 * confirm handler destroys the box through UISystem.
 */
using UnityEngine;

public class ItemDetail : UIMessageBox {
	public UILabel m_labelTitle;
	public UILabel m_labelLabelRule;

	public LitJson.JsonData item;

	protected override void OnLoad (UISystem.Navigation op)
	{
	}

	public void init(LitJson.JsonData data)
	{
		item = data;
		m_labelTitle.text = item["Name"].ToString();
		m_labelLabelRule.text = item["Description"].ToString();
	}

	void OnSureButton()
	{
		UISystem.Instance.DestroyMessageBox (gameObject);
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
