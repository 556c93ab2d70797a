/*
 * Entry layer for the arena mode: it asks the server for the current schedule and opens the
 * matching window (configure, hall or rule). Runes from the response are cached, and
 * useArenaKingCardGroups records whether arena card groups are in use. The configure layer sets
 * m_bUpdateSchedule after a save, and that decides whether returning here reloads or leaves.
 */
using System;
using UnityEngine;

public class UIArenakingEnterGame : UILayer
{
	/// <summary>
	/// Static so UIArenakingConfigureCard can set it before navigating back; OnRefresh resets it
	/// after use.
	/// </summary>
	public static bool m_bUpdateSchedule = false;
    protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;

		WWWForm form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=EnterGame", form, EnterGame);
	}
	
	protected override void OnRefresh(UISystem.Navigation op)
	{
        // Without a pending update, returning here leaves the arena and turns off arena card
        // groups.
        if (!m_bUpdateSchedule)
        {
            UserData.Instance.useArenaKingCardGroups = false;
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_bUpdateSchedule = false;
		WWWForm form = new WWWForm();
		GameServer.Instance.Request("arenaking.php?do=EnterGame", form, EnterGame);
	}

	private void EnterGame(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		// A failed request turns off arena card groups and leaves.
		if(!ret.Success)
		{
			UserData.Instance.useArenaKingCardGroups = false; 
			UISystem.Instance.Backward(gameObject);
			return;
		}
		//cache.usableRuneIds
		UserData.Instance.useArenaKingCardGroups = true;
		if(ret.Data.Contains("usableRuneIds") && ret.Data["usableRuneIds"].IsString)
		{
			UserData.Instance.setArenakingRunes(ret.Data["usableRuneIds"].ToString());
		}

		if (ret.Data.Contains("Schedule"))
		{
			if(ret.Data["Schedule"].ToString() == "3")
			{//	配置
				UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingConfigureCard", (layer) =>
				{
					UIArenakingConfigureCard session = layer as UIArenakingConfigureCard;
					session.Init(true, null, false);
                });
			}
			else if(ret.Data["Schedule"].ToString() == "1")
			{//	挑战赛
				UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingArenaHall", (layer) =>
				{
					ArenakingArenaHall session = layer as ArenakingArenaHall;
					session.Init(ret.Data);
				});
			}
			else if(ret.Data["Schedule"].ToString() == "2")
			{//	规则
				UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRule", (layer) =>
				{
					UIArenakingRule session = layer as UIArenakingRule;
					session.Init(ret.Data);
				});
			}
		}

	}
}
