/*
 * A box that slides in from the right and hosts a content prefab. OnLoad parks the tween
 * off-screen, disabled, with the collider off. OnAtop starts the slide when the box is created,
 * and OnSliderIn turns the collider back on and notifies listeners and content. OnClick reverses
 * the slide so OnSliderOut destroys the box and reports 1. Set forwards named messages to the
 * content.
 */
using UnityEngine;

public class Slider_MsgBox : UIMessageBox {
	public TweenPosition m_pobjMessageBox;
	public GameObject m_pobjContent;

	public event System.Action OnSliderInEvent;

	protected override void OnLoad(UISystem.Navigation op)
	{
		GetComponent<Collider>().enabled = false;
		// The start x is the screen width scaled to a 640-unit height, plus 350, using integer
		// arithmetic: for 1136x640 it is 1136*640/640+350 = 1486.
		m_pobjMessageBox.from = new Vector3(Screen.width * 640 / Screen.height + 350,0,0);
		m_pobjMessageBox.to = Vector3.zero;
		m_pobjMessageBox.Reset();
		m_pobjMessageBox.enabled = false;
	}

	protected override void OnAtop(UISystem.Navigation op)
	{
		if(op.status == UISystem.Navigation.Status.Create)
		{
			m_pobjMessageBox.enabled = true;
			m_pobjMessageBox.Reset();
		}
	}

	public void Init()
	{
		if(m_pobjContent != null)
		{
			// Sends Init(this) to every component in the content, which is how MessageBoxContent
			// receives its parent.
			m_pobjContent.BroadcastMessage("Init",this,SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Content loads asynchronously; Init runs once the loaded content exists.
	/// </summary>
	public void Init(string strName)
	{
		ResourceSystem.LoadAsync("GUI/CommonWindows/SliderMessageBoxContent/" + strName,delegate(Object prefab){
			// If the prefab is missing, no content is created and Init is not called.
			if(prefab == null)
			{
				return;
			}
			m_pobjContent = Instantiate(prefab) as GameObject;
			m_pobjContent.transform.parent = m_pobjMessageBox.transform;
			m_pobjContent.transform.localPosition = new Vector3(0, 0, -5);
			m_pobjContent.transform.localScale = Vector3.one;
			Init();
		});
	}

	public override void Destroy(System.Action onFinished){
		// The destroyed check keeps a second Destroy call from running the teardown or onFinished
		// again.
		if(destroyed)
		{
			return;
		}
		base.Destroy();

		GameObject.Destroy(this.gameObject);
		onFinished();
	}

	//在这里说明的消息会根据订阅者的名字，将消息发给相应的订阅者
	public void Set(string functionName,object pobjValue)
	{
		if(functionName!=null)
		{
			m_pobjContent.SendMessage(functionName,pobjValue);
		}
	}

	private void OnSliderIn()
	{
		GetComponent<Collider>().enabled = true;
		if(OnSliderInEvent != null)
		{
			OnSliderInEvent();
		}
		if(m_pobjContent != null)
		{
			m_pobjContent.SendMessage("OnSliderIn",SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnSliderOut()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);

		if(m_pfunCallback!=null) {	m_pfunCallback(1);	}
	}

	public void OnClick()
	{
		GetComponent<Collider>().enabled = false;
		m_pobjMessageBox.enabled = true;
		// The slide-out continues in the same direction, from 0 to the mirror of the start, for
		// example -1486.
		m_pobjMessageBox.to = -m_pobjMessageBox.from;
		m_pobjMessageBox.from = Vector3.zero;
		m_pobjMessageBox.Reset();
		// When the reverse tween finishes, OnSliderOut runs, which destroys the box and reports 1.
		m_pobjMessageBox.callWhenFinished = "OnSliderOut";
	}
}
