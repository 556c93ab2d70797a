/*
 * Decides whether the daily sign-in award popup is due, and shows it. CheckSignAward compares
 * values stored in PlayerPrefs under the user's UID with the current login count and today's date.
 * ShowSignAward requests the award info from the server and opens the award interface with the
 * response data.
 */
using System;
using UnityEngine;

public class PopUserSignAward : MonoBehaviour
{
	public static bool CheckSignAward(UserInfo old)
	{
		// If either stored key is missing, the result is false, not true.
		if(!PlayerPrefs.HasKey(UserData.Instance.Info.UID+"_LastGetUserInfo") || !PlayerPrefs.HasKey(UserData.Instance.Info.UID+"LoginTimes"))
		{		
			return false;
		}
		
		// A stored login count that differs from the current one counts as due.
		if(PlayerPrefs.GetString(UserData.Instance.Info.UID+"LoginTimes") != UserData.Instance.Info.LoginTimes.ToString())
		{
			return true;
		}
		string lastGetText = PlayerPrefs.GetString(UserData.Instance.Info.UID+"_LastGetUserInfo");
		DateTime lastGet;
		// A stored time that cannot be parsed counts as due.
		if(!DateTime.TryParse(lastGetText,out lastGet))
		{
			return true;
		}
		
		// Compares calendar dates in local time: a stored time of 23:59 yesterday against 00:01
		// now counts as a new day.
		if(lastGet.Year != DateTime.Now.Year || lastGet.Month != DateTime.Now.Month || lastGet.Day != DateTime.Now.Day)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static void ShowSignAward()
	{
		WWWForm pobjForm = new WWWForm();
		GameServer.Instance.Request("activity.php?do=SigninAwardinfo", pobjForm, delegate(GameServer.Response res) 
		  {
			// On failure nothing changes, and hasNewSignAward keeps its value.
			if(!res.Success)
			{	return; }
		
			UserData.Instance.hasNewSignAward = false;
			UISystem.Instance.CreateMessageBox ("GUI/CommonWindows/UserSignAwardInterface", 
		   	delegate(UIMessageBox layer)
			{
				layer.GetComponent<UserSignAwardInterface>().Init(res.Data, "Auto");
			});

		});
		return;
	}

}
