/*
 * Handles the username and password form inside the main login box. init fills the fields from the
 * first cached account and fills the dropdown from the cache. OnClickLogin checks the inputs and
 * logs in against the default server of the parent LoginMainMessagebox. It then caches the
 * account, saves the passport data with the server details, logs into the game server and hands
 * the result to LoginRegisterUI.
 */
using UnityEngine;
using LitJson;
using PP;

public class PwdLogin_Login : MonoBehaviour
{
	public UIInput m_objAccount;
	public UIInput m_objPassword;
	public UIPopupList m_pobjCachedAccounts;
	
	private string m_strInputPassword;
	
	/// <summary>
	/// With nothing cached, the fields are left as they are.
	/// </summary>
	public void init()
	{
		if(UserSettings.cachedAccounts.hasCached)
		{
			m_objAccount.text = UserSettings.cachedAccounts.accounts[0].uname;
			m_objPassword.text = UserSettings.cachedAccounts.accounts[0].pwd;
			//load username list
			ReadCachedAccounts();
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Rebuilds the dropdown from the cache and lists only indices 0 to 5, so eight cached accounts
	/// show six names.
	/// </summary>
	void ReadCachedAccounts()
	{
		//initial username menu
		m_pobjCachedAccounts.items.Clear();
		if(UserSettings.cachedAccounts.hasCached)
		{
			for(int i = 0; i < UserSettings.cachedAccounts.accounts.Count; ++i)
			{
				if( i < 6) 
				{
					m_pobjCachedAccounts.items.Add(UserSettings.cachedAccounts.accounts[i].uname);
				}
			}
			// functionName is cleared while the selection is set, so the popup does not message
			// OnSelectUsername and overwrite the fields. It is restored afterwards.
			m_pobjCachedAccounts.functionName = string.Empty;
			m_pobjCachedAccounts.selection = m_pobjCachedAccounts.items[0];
			//setting username
			m_pobjCachedAccounts.functionName = "OnSelectUsername";
		}
	}
	
	void OnClickLogin()
	{
		string account = m_objAccount.text;
		if(string.IsNullOrEmpty(account))
		{
			PP.PassportServer.ShowPassportError("passport_accountEmpty");
			return;
		}
		
		string password = m_objPassword.text;
		if(string.IsNullOrEmpty(password))
		{
			PP.PassportServer.ShowPassportError("passport_passwordEmpty");
			return;
		}
		
		// Loading is started here, and every failure branch below ends it.
		UISystem.Instance.StartLoading(gameObject);
		
		// The direct parent must hold LoginMainMessagebox; its default server supplies the gsId
		// for this login and the server fields written below.
		LoginMainMessagebox Stage1 = gameObject.transform.parent.GetComponent<LoginMainMessagebox>();
		GameServerItem defaultServer = Stage1.m_DefaultServer;
		PP.PassportAccount.LoginByUserName(account, password, defaultServer.gsId, delegate (PP.CallbackData callback) 
		{
			if(!callback.Success) 
			{
				UISystem.Instance.OnLoadOK( gameObject );
				return;
			}
			// Success requires returnObjs to be present and non-null; otherwise an http_io alert
			// is shown.
			if(callback.data.Contains("returnObjs")&&callback.data["returnObjs"] != null)
			{
				// The account is cached only after a successful login.
				UserSettings.cachedAccounts.Add(m_objAccount.text, m_objPassword.text);
				
				ReadCachedAccounts();
				
				callback.data["returnObjs"]["pp_login_type"] = "username";
				
				callback.data["returnObjs"]["GS_CHAT_PORT"] = defaultServer.gsChatPort;
				callback.data["returnObjs"]["GS_CHAT_IP"] = defaultServer.gsChatIp;
				callback.data["returnObjs"]["GS_NAME"] = defaultServer.gsName;
				
				callback.data["returnObjs"]["GS_PORT"] = defaultServer.gsPort;
				callback.data["returnObjs"]["GS_DESC"] = defaultServer.gsDesc;
				callback.data["returnObjs"]["GS_IP"] = defaultServer.gsIp;
				callback.data["returnObjs"]["GS_TYPE"] = defaultServer.gsServiceType;
				callback.data["returnObjs"]["GS_ID"] = defaultServer.gsId;
				// Joins the server name and the user name, so "S1" and "bob" give "S1-bob".
				callback.data["returnObjs"]["GS_USER_NAME"] = callback.data["returnObjs"]["GS_NAME"].ToString() + "-" + callback.data["returnObjs"]["userName"].ToString();
				
				UserPassportData.writePassPort(callback.data["returnObjs"].ToJson());
				
				// The game-server login starts only after the extended passport has been written.
				GameServer.Instance.Login(OnLogin);
			}
			else
			{
				UISystem.Instance.OnLoadOK( gameObject );
				DebugLog.Log("Error: PassPort Account Error!");
				
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",delegate(UIMessageBox layer)
				{
					Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
					msgBox.Init("http_io","dialog_sclose");
				});
			}
		});
	}
	
	
	void OnSelectUsername(string username)
	{
		m_objAccount.text = username;
		m_objPassword.text = UserSettings.cachedAccounts.Get(username).pwd;
	}
	
	/// <summary>
	/// Closes the surrounding message box in both outcomes. On success it forwards the result to
	/// the top window, cast to LoginRegisterUI.
	/// </summary>
	void OnLogin(GameServer.Response ret)
	{
		if(!ret.Success)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			GetComponentInParent<UIMessageBox>().Cancel();
			return;
		}
		
		GetComponentInParent<UIMessageBox>().Cancel();
		UISystem.Instance.OnLoadOK(gameObject);
		
		LoginRegisterUI prev = UISystem.Instance.TopWindow as LoginRegisterUI;
		prev.OnLoginGameServer(ret);
	}
	
	/// <summary>
	/// Unchecking removes the current pair from the cache and refreshes the list. Checking does
	/// nothing here, because a successful login already caches the pair.
	/// </summary>
	void OnSavePassword(bool check)
	{
		if(!check)
		{
			UserSettings.cachedAccounts.Remove(m_objAccount.text, m_objPassword.text);
			ReadCachedAccounts();
		}
	}
	
	void OnReturn()
	{
		UISystem.Instance.Backward( gameObject );
	}
}
