/*
 * Keeps one shared login choice box. Show either swaps the callback on the live instance or
 * creates the box from its prefab and stores it. Each button forwards a numeric choice to that
 * callback, and DestroyMsg closes the box through Confirm.
 */
using UnityEngine;
using System;
using LitJson;
using PP;
using allSdk;

public class LoginMsg_YYB: UIMessageBox
{
	static LoginMsg_YYB Instance = null;

    System.Action<int> m_funcOnLogin;
	
	public void Init(System.Action<int> OnLogin)
	{
        m_funcOnLogin = OnLogin;
	}
	
	void OnClickWeChat()
	{
		if(m_funcOnLogin != null)
            m_funcOnLogin(1 ); //微信
	}
	
	void OnClickQQ()
	{
		if(m_funcOnLogin != null)
            m_funcOnLogin(0 ); //QQ
	}
	
	void OnClickTourist()
	{
	}
	
	static public void Show(System.Action<int> OnLogin)
	{
		// Unity's bool conversion makes a destroyed box count as false, so a closed box leads to a
		// fresh one being created.
		if(Instance)
		{
            Instance.Init(OnLogin);
			return;
		}

        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/LoginMsg_YYB", delegate (UIMessageBox Box)
		{
            (Instance = Box as LoginMsg_YYB).Init(OnLogin);
		});
	}
	
	static public void DestroyMsg()
	{
		if(Instance)
		{
			Instance.Confirm();
		}
	}
}
