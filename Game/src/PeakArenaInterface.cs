/*
 * Shows the player's peak-arena rank, hourly reward, accumulated reward, avatar and the lead card
 * of each defence group, all taken from one server reply to peakarena.php?do=Default. OnLoad and
 * OnRefresh both send that request, and OnGetPeakData parses it: it keeps the raw reply in data
 * and rebuilds the per-group id arrays that the configure window receives. The challenge,
 * configure and claim buttons read this cached state, so they depend on a successful reply having
 * arrived first. The configure window is handed this layer, and setting Changed makes the next
 * OnRefresh reload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class PeakArenaInterface : UILayer
{
    public UITexture title;
    public UILabel currentRank; // 当前排名
    public StringIDLabel currentAward; // 当前排名每小时获得的奖励
    public UILabel totalAward; // 累积奖励
    public UITexture headImg; // 头型
    public UILabel level; //等级
    public UILabel playerName; // 名字
    public StarNumManager[] stars; // 上阵卡牌的星级
    public UITexture[] headTexs; // 上阵卡牌的头型
    
    // 当修改配置时将Changed值设为true来同步刷新数据
    public bool Changed
    {
        get;
        set;
    }

    /// <summary>
    /// Last Default reply. OnBtnChallenge reads DefCardGroup and ArenaStatus from it, so it must be
    /// filled before that button is used.
    /// </summary>
    JsonData data;

	// 搜集所有组的上阵卡牌和专属技。注意：List中的内容都是manId，而不是n32Id
	List<string>[] peakCards;
	/// <summary>
	/// peakCards, peakRunes and groupId run in parallel: index i in each belongs to the i-th
	/// DefCardGroup entry of the last reply.
	/// </summary>
	List<string>[] peakRunes;
	string[] groupId;

    protected override void OnLoad(UISystem.Navigation op)
    {
        title.MakePixelPerfect();
        // Marks the layer as loading; OnGetPeakData ends the loading state with OnLoadOK.
        op.startLoading = true;
        Changed = false;
        
        // 获得本人头型信息
        playerName.text = UserData.Instance.Info.NickName;
        level.text = UserData.Instance.Info.Level.ToString();
        string strFile = Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString());
        // The avatar texture loads asynchronously and is assigned whenever it arrives, independent
        // of the server reply.
        ResourceSystem.LoadAsync(strFile, delegate (UnityEngine.Object asset)
        {
            headImg.mainTexture = asset as Texture;
        });

        GameServer.Instance.Request("peakarena.php?do=Default", null, OnGetPeakData);
    }

    // 同步刷新数据
    protected override void OnRefresh(UISystem.Navigation op)
    {
        if (Changed)
        {
            // Unlike OnLoad, a refresh starts the loading indicator itself. Changed is cleared
            // right after sending, so further refreshes before the reply do not send again.
            UISystem.Instance.StartLoading(this.gameObject);
            GameServer.Instance.Request("peakarena.php?do=Default", null, OnGetPeakData);
            Changed = false;
        }
    }

	private void OnGetPeakData(GameServer.Response res)
	{
        // Loading is ended before the success check, so a failed reply does not leave the
        // indicator up; on failure the layer navigates back.
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success)
            {
                UISystem.Instance.Backward(this.gameObject);
                return;
            }
            data = res.Data;
            currentRank.text = data["ArenaRank"].ToString();
            currentAward.stringID = "ui_peakArena_perHour";
            currentAward.Format(data["RankReward"].ToString());
            totalAward.text =data["OnlineReward"].ToString();
            // Each star widget is one slot. A slot is hidden when there is no group at that index
            // or the group has no cards; otherwise it shows the first card's head and star count.
            // Example: 3 star widgets and 2 groups hide slot 2.
            for (int i = 0; i < stars.Length; i++)
            {
                if (i >= data["DefCardGroup"].Count || data["DefCardGroup"][i]["Cards"].Count == 0)
                {
                    stars[i].gameObject.SetActive(false);
                }
                else
                {
                    JsonData cardData = data["DefCardGroup"][i]["Cards"][0];

                    if (cardData != null)
                    {
                        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardData["CardId"].ToString());
                        // If the card is unknown or there is no head texture for this slot, the
                        // star widget keeps whatever active state it already had.
                        if (card != null && i < headTexs.Length)
                        {
                            // Copies i for the async callback, so each loaded texture goes to its
                            // own slot and not to the loop's final index.
                            int j = i;
                            string strFile = Common.GetCardHeadPath(card.CardId);
                            ResourceSystem.LoadAsync(strFile, delegate(UnityEngine.Object asset)
                            {
                                headTexs[j].mainTexture = asset as Texture;
                            });
                            
                            stars[i].gameObject.SetActive(true);
                            stars[i].setStarNum(card.Star);
                        }
                    }
                }
            }

			// 修改成员
			groupId = new string[data["DefCardGroup"].Count];
            // All three arrays are rebuilt on every reply and sized to the group count, so their
            // indexes line up with DefCardGroup.
            peakCards = new List<string>[data["DefCardGroup"].Count];
			peakRunes = new List<string>[data["DefCardGroup"].Count];
            for (int i = 0; i < data["DefCardGroup"].Count; ++i)
            {
                groupId[i] = data["DefCardGroup"][i]["GroupId"].ToString();
                peakCards[i] = new List<string>();
                int count = data["DefCardGroup"][i]["Cards"].Count;
                for (int j = 0; j < count; ++j)
                {
                    // Stores each card's UserCardId. CardId was only used above to look up star
                    // and head data.
                    peakCards[i].Add(data["DefCardGroup"][i]["Cards"][j]["UserCardId"].ToString());
                }
                peakRunes[i] = new List<string>();
                count = data["DefCardGroup"][i]["Runes"].Count;
                for (int k = 0; k < count; ++k)
                {
                    peakRunes[i].Add(data["DefCardGroup"][i]["Runes"][k]["UserRuneId"].ToString());
                }
            }
	}

    void OnBtnBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnBtnChallenge()
    {
        // A group with no cards stops the challenge and shows a message instead. The challenge
        // window opens only when every group has at least one card.
        for (int i = 0; i < data["DefCardGroup"].Count; ++i)
		{
			if (data["DefCardGroup"][i]["Cards"].Count <= 0)
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
		        {
		            layer.GetComponent<Alpha_MsgBox>().Init("ui_peakArena_configureCards", "dialog_sclose");
		        });
				return;
			}
		}
        UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaChallengeInterface", delegate(UILayer layer)
        {
            // Passes the cached ArenaStatus to the challenge window as a string.
            layer.GetComponent<PeakArenaChallengeInterface>().SetStatus(data["ArenaStatus"].ToString());
        });
    }

    void OnBtnRule()
    {
        UISystem.Instance.CreateMessageBox("GUI/PeakArena/PeakArenaRule", delegate(UIMessageBox box)
        {
        });

    }

    void OnBtnAward()
    {
		UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaExchangeInterface");
    }

    void OnBtnChange()
    {
        UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaConfigure", delegate(UILayer layer)
        {
			// The configure window receives references to the arrays built in OnGetPeakData, not
			// copies, together with this layer.
			layer.GetComponent<PeakArenaConfigure>().Init(peakCards, peakRunes, groupId, this);
        });
    }

    /// <summary>
    /// 发送领奖请求
    /// </summary>
    void OnBtnGetAwards()
    {
        // The empty case is detected from the label text, so it depends on OnlineReward having
        // been written there as exactly "0".
        if (totalAward.text == "0")
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                layer.GetComponent<Alpha_MsgBox>().Init("ui_peakArena_noAward", "dialog_sclose");
            });
            return;
        }
        UISystem.Instance.StartLoading(this.gameObject);
        GameServer.Instance.Request("peakarena.php?do=ReceiveReward", null, delegate(GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (!res.Success) {
                return;
            }
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
                layer.GetComponent<Alpha_MsgBox>().Init("award_success", "dialog_sclose");
            });
            // Only a successful claim resets the displayed total; a failed reply leaves it
            // unchanged and shows no message.
            totalAward.text = "0";
        });
    }
}
