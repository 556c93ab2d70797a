/*
 * Collects reward descriptor strings and later shows each one as a slider message box, then
 * signals completion. Callers queue strings with AddBonus and then call Show. Show drains the
 * static queue, creates one box per string and fills it according to the string's
 * underscore-separated type prefix. Completion is reported through the one-shot onShowFinished
 * event and through the callback passed to Show. Both fire at once when nothing is queued, or
 * otherwise from the click handler of the box created when the queue has been drained. All state
 * is static, so every caller shares the same queue, flag and event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BonusShow
{

    /// <summary>
    /// Receives the Slider_MsgBox script of each box Show creates, in creation order.
    /// </summary>
    public static Queue<Slider_MsgBox> m_queueMsg = new Queue<Slider_MsgBox>();

    /// <summary>
    /// Fired when a Show run finishes. Show sets it to null right after invoking it, so subscribers
    /// have to subscribe again for the next run.
    /// </summary>
    public static event System.Action onShowFinished;
    /// <summary>
    /// True from the start of a Show run that has queued bonuses until its finishing box is
    /// clicked. Set false at once when Show is called with an empty queue.
    /// </summary>
    public static bool isShowing { get; protected set; }

    /// <summary>
    /// Pending descriptors in arrival order, such as "Coins_500"; Show empties it.
    /// </summary>
    private static Queue<string> m_queueBonus = new Queue<string>();

    /// <summary>
    /// Duplicates are kept, so the same descriptor added twice produces two boxes.
    /// </summary>
    public static void AddBonus(string bonus)
    {
        m_queueBonus.Enqueue(bonus);
    }

    /// <summary>
    /// Counts descriptors still waiting for Show, not boxes already on screen.
    /// </summary>
    public static int GetCount() {

        return m_queueBonus.Count;
    }

    /// <summary>
    /// The callback receives 1 on both finishing paths, empty queue or finishing click. It is not
    /// invoked for boxes that lack the finishing handler.
    /// </summary>
    public static void Show(System.Action<int> callback) {


        // Every box of one run uses the same low message-box layer.
        UILayer.ZOrder zOrder = UILayer.ZOrder.Layer_MessageBox_Low;

        // With nothing queued, the run ends without creating a box: the flag is cleared, the event
        // fires and is reset, and the caller gets 1.
        if (m_queueBonus.Count == 0) {
            isShowing = false;

            if (onShowFinished != null)
            {
                onShowFinished();
            }
            // Nulling the event after invoking it makes it one-shot. Handlers added while it is
            // being invoked are dropped as well.
            onShowFinished = null;
            if (null != callback) callback(1);

            return;
        }

        isShowing = true;

        // Each iteration dequeues before requesting its box, so the count checked inside the
        // creation callback is the number of descriptors left at the moment that callback runs.
        while (m_queueBonus.Count > 0)
        {
            string bonus = m_queueBonus.Dequeue();
			
            // The lambda captures this iteration's bonus string. The box is filled only when
            // UISystem invokes this creation callback.
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Slider_MsgBox", zOrder, (layer) => {

                var script = layer.GetComponent<Slider_MsgBox>();
                m_queueMsg.Enqueue(script);

                // A descriptor is a type name followed by its arguments, joined by underscores.
                // For example, "Cards_1001_3" gives parts {"Cards","1001","3"}: card id 1001 and
                // icon count 3. Arguments cannot contain '_' because they would be split. A type
                // with no matching branch leaves the box without any Init or Set call.
                string[] parts = bonus.Split('_');
                // CoinsExp and MazeCoinsExp differ only in the title key. Both read coins from
                // parts[1] and experience from parts[2].
                if (parts[0] == "CoinsExp") {
                        script.Init("Coin_Exp_Brief");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetCoins", parts[1]);
                        script.Set("SetExp", parts[2]);
                } else if (parts[0] == "MazeCoinsExp") {
                        script.Init("Coin_Exp_Brief");
                        script.Set("SetTitle", "congratulations6");
                        script.Set("SetCoins", parts[1]);
                        script.Set("SetExp", parts[2]);
                } else if (parts[0] == "Coins") {
                        script.Init("Coin_Brief");
                        script.Set("SetTitle", "恭喜你获得游戏币");
                        script.Set("SetSprite", "icon_coin_1");
                        script.Set("SetDiscp", parts[1]);
                
                } else if (parts[0] == "Lvup") {
                        script.Init("Title_Brief");
                        script.Set("SetTitle", "恭喜您升到了$0级");
                        script.Set("FillTitle", new string[] { UserData.Instance.Info.Level.ToString() });
                        script.Set("SetTexture", Common.GetCardHeadPath(UserData.Instance.Info.Avatar,UserData.Instance.Info.Sex.ToString()));

                        // For "Lvup_2_50_5" this builds "COST+2, " plus the first localized
                        // template filled with 50, then ", " plus the second template filled with
                        // 5. With only three parts, the second template is left out.
                        string warOrder = "COST+"+parts[1] + ", ";
                        warOrder += LanguageSystem.Instance.IDTable.GetUIString("英雄血量+$0");
                        // Each template is appended and then passed through FillString with its
                        // own part before any later template is appended.
                        warOrder = Common.FillString(warOrder,parts[2]);
                        if (parts.Length>=4)
                        {
                            warOrder += ", "+LanguageSystem.Instance.IDTable.GetUIString("好友数量上限+$0");
                            warOrder = Common.FillString(warOrder, parts[3]);
                        }
                        script.Set("SetDiscp", warOrder);

                } else if (parts[0] == "Cards") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations1");
                        CardData card = CardDataBase.Instance.GetCardForID(parts[1]);
                        if (card != null) {
                            script.Set("SetTexture", Common.GetCardHeadPath(card.CardId));
                            script.Set("SetDiscp", card.CardName);
                            script.Set("SetStar", card.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }
                        // Only Cards and CardChip read a count from parts[2]; Card and MazeCard
                        // need just the id.
                        script.Set("SetIconCount", parts[2]);
                       
                } else if (parts[0] == "Card") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations1");
                        CardData card = CardDataBase.Instance.GetCardForID(parts[1]);
                        if (card != null) {
                            script.Set("SetTexture", Common.GetCardHeadPath(card.CardId));
                            script.Set("SetDiscp", card.CardName);
                            script.Set("SetStar", card.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }

                } else if (parts[0] == "MazeCard") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations2");
                        CardData card = CardDataBase.Instance.GetCardForID(parts[1]);
                        if (card != null) {
                            script.Set("SetTexture", Common.GetCardHeadPath(card.CardId));
                            script.Set("SetDiscp", card.CardName);
                            script.Set("SetStar", card.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }
                } else if (parts[0] == "Rune") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations3");
                        RuneData rune = RuneDataBase.Instance.GetRuneForID(parts[1]);
                        if (rune != null) {
                            script.Set("SetTexture", Common.GetRuneImgPath(rune.RuneId));
                            script.Set("SetDiscp", rune.RuneName);
                            script.Set("SetStar", rune.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }
                } else if (parts[0] == "MazeRune") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations4");
                        RuneData rune = RuneDataBase.Instance.GetRuneForID(parts[1]);

                        if (rune != null) {
                            script.Set("SetTexture", Common.GetRuneImgPath(rune.RuneId));
                            script.Set("SetDiscp", rune.RuneName);
                            script.Set("SetStar", rune.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }
                } else if (parts[0] == "Cash") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetDiscp", LanguageSystem.Instance.IDTable.GetUIString("Award_2")+parts[1]);
                        script.Set("SetSprite", "icon_dimond_2");
                
                } else if (parts[0] == "Ticket") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetDiscp", LanguageSystem.Instance.IDTable.GetUIString("Award_3")+parts[1]);
                        script.Set("SetSprite", "icon_piece_1");
                
                } else if (parts[0] == "Chip") {
                        script.Init("Icon_Brief");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetDiscp", LanguageSystem.Instance.IDTable.GetUIString("magicChip")+parts[1]);
                        script.Set("SetSprite", "icon_piece_large.jpg");
                } else if (parts[0] == "JourneyPoint") {
                        script.Init("Point_Title");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetCoins", parts[1]);
                } else if (parts[0] == "CrossServerStone") {
                        script.Init("CrossServer_Stone");
                        script.Set("SetTitle", "congratulations5");
                        script.Set("SetCoins", parts[1]);
                }
                else if (parts[0] == "TrialStone")
                {
                    script.Init("Trial_Stone");
                    script.Set("SetTitle", "congratulations5");
                    script.Set("SetTrialStones", parts[1]);
                }
                else if (parts[0] == "Prop")
                {
                    script.Init("Prop_Brief");
                    script.Set("SetTitle", "congratulations5");
                    PropData prop = PropDataBase.Instance.GetPropDataForID(parts[1]);
                    // The prop is checked for null, like the card and rune branches.
                    if (prop != null) {
                        script.Set("SetPropImg", prop.PropId);
                        // For "Prop_12_3" the info line is the prop name, " X " and 3.
                        script.Set("SetPropInfo", prop.Name + " X " + parts[2]);
                    } else {
                        // No image is set for an unknown prop, only an empty info line.
                        script.Set("SetPropInfo", string.Empty);
                    }
                }
                else if (parts[0] == "JourneyPointLevel")
                {
                    // JourneyPointLevel uses fixed title and content keys and takes only the point
                    // value from the descriptor.
                    script.Init("Point_Level");
                    script.Set("SetPointTitle", "firewar_goal");
                    script.Set("SetPointContent", "firewar_goalprice");
                    script.Set("SetPoints", parts[1]);
                }
                else if (parts[0] == "CardChip") {
                        script.Init("Chip_Brief");
                        script.Set("SetTitle", "congratulations7");
                        CardData card = CardDataBase.Instance.GetCardForID(parts[1]);
                        if (card != null) {
                            script.Set("SetTexture", Common.GetCardHeadPath(card.CardId));
                            script.Set("SetDiscp", card.CardName);
                            script.Set("SetStar", card.Star);
                        } else {
                            script.Set("SetTexture", string.Empty);
                            script.Set("SetDiscp", string.Empty);
                            script.Set("SetStar", 1);
                        }
                        script.Set("SetIconCount", parts[2]);
                
                }
				
				
                // Only a box whose creation callback runs while the bonus queue is empty receives
                // the finishing click handler, and the click argument is ignored. How many boxes
                // qualify depends on when CreateMessageBox invokes its callback relative to the
                // loop above.
                if (m_queueBonus.Count == 0) {
                    script.SetCallback((click) => {

                        // Clicking that box ends the run. isShowing drops, the one-shot event
                        // fires and is cleared, and the caller's callback gets 1, as on the
                        // empty-queue path.
                        isShowing = false;
					
						if (onShowFinished != null)
                        {
                            onShowFinished();
                        }
                        onShowFinished = null;

                        if (null != callback) callback(1);
						
					});
                }
            } );
        }

        m_queueBonus.Clear();
    }
}
