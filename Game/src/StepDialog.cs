/*
 * Base for step-by-step dialog windows. Init copies the fields of a Dialogue into protected fields
 * for subclasses to display, and OnXboxKey turns controller button presses into OnClick-style
 * messages for the subclass to handle. SetCallback stores the action that subclasses call when the
 * player advances.
 */
using UnityEngine;
using System;

public class StepDialog : UILayer
{
	protected string m_strId;
	protected string m_strContent;
	protected string m_strLeftPerson;
	protected string m_strRightPerson;
	protected string m_strLeftName;
	protected string m_strRightName;
	protected Action<int> m_pfunCallback;
	protected Dialogue data;
	public string stepId {get; set;}
	/// <summary>
	/// Once this is set, OnXboxKey ignores all buttons; Init clears it.
	/// </summary>
	protected bool m_over {get;set;}
	/// <summary>
	/// True unless the data is a guide step that finishes on an event other than a tap.
	/// </summary>
	public bool blockXboxKey {
		get
		{
			var tmp = data as GuideSystem.Step;
			return tmp == null || tmp.finishCondition == GuideEvent.Tap;
		}
	}
	public void SetCallback(Action<int> cb)
	{
		m_pfunCallback = cb;
	}
	protected override void OnLoad(UISystem.Navigation op)
	{
	}

	public virtual void Init(Dialogue param)
	{
		m_bAutoCheckIsTopLayer = false;
		inited = true;
		data = param;
		m_strId = param.strId;
		m_strContent = param.content;
		m_strLeftPerson = param.leftPerson;
		m_strRightPerson = param.rightPerson;
		m_strLeftName = param.leftName;
		m_strRightName = param.rightName;
		m_over = false;

		// Handle tutorial box
		var boxes = this.GetComponentInChildren<Box>();
		if (boxes != null)
		{
			boxes.Init();
		}

         //如果是立即出现对话框则关闭主界面菜单
         if (!GameClient.Instance.ConsoleMode && this.stepId == "1")
         {
             var mainInterface = UISystem.Instance.RootWindow.GetComponent<MainInterface>();
             if (mainInterface)
                 mainInterface.CloseMenu();
         }
	}

	protected override void OnXboxKey(KeyEvent env)
	{
		if (m_over) return;
		// Only presses count, not releases. DontRequireReceiver lets a subclass handle just the
		// buttons it needs; messages with no handler are dropped without error.
		switch (env.key)
		{
			case XboxKeyCode.A:
                if(env.pressDown)
				    this.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case XboxKeyCode.RT:
                if (env.pressDown)
                    this.SendMessage("OnClickRT", SendMessageOptions.DontRequireReceiver);
                break;
            case XboxKeyCode.Y:
                if (env.pressDown)
                    this.SendMessage("OnClickY", SendMessageOptions.DontRequireReceiver);
                break;
            case XboxKeyCode.B:
                if (env.pressDown)
                    this.SendMessage("OnClickB", SendMessageOptions.DontRequireReceiver);
                break;
		}
	}

	void Update()
	{
	}
}
