using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers of the screens: resource paths of card, rune and legion pictures, button
/// graying and locking, "$n" string filling, time formatting, and the filter/sort choices of the
/// card and rune lists.
/// </summary>
public static class Common
{
    /// <summary>Cards of this star or more are worth sharing when won; GameClient sets it at start.</summary>
    public static int Elite_Star_For_Share = 5;

    /// <summary>Sort choices of the card lists; Up and Down share one key of CardSortType.</summary>
    public enum UICardSortType
    {
        OrderByGetTime = 0,
        OrderByAttackUp = 1,
        OrderByAttackDown = 2,
        OrderByHpUp = 3,
        OrderByHpDown = 4,
        OrderByCostUp = 5,
        OrderByCostDown = 6,
        OrderByLevelUp = 7,
        OrderByLevelDown = 8,
    }

    /// <summary>Sort choices of the rune lists.</summary>
    public enum UIRuneSortType
    {
        OrderByGetTime = 0,
        OrderByStarUp = 1,
        OrderByStarDown = 2,
        OrderByLevelUp = 3,
        OrderByLevelDown = 4,
    }

    /// <summary>Star filter; a star value equals the card's or rune's Star, All lets all pass.</summary>
    public enum UIStar
    {
        All = 0,
        Star_1 = 1,
        Star_2 = 2,
        Star_3 = 3,
        Star_4 = 4,
        Star_5 = 5,
    }

    /// <summary>Race filter; a race value equals the card's Race code.</summary>
    public enum UICardRace
    {
        All = 0,
        KingDom = 1,
        ShenLin = 2,
        MangHuan = 3,
        Hell = 4,
        MoZu = 5,
    }

    /// <summary>Property filter; a property value equals the rune's Property code (earth, water, wind, fire).</summary>
    public enum UIRuneProperty
    {
        All = 0,
        Good = 1,
        Bad = 2,
        Weird = 3,
        Fly = 4,
    }

    /// <summary>Kind of a chat server message (m_n32MessageType).</summary>
    public enum ChatMessageType
    {
        ChatMessageType_Channel = 0,
        ChatMessageType_Wisper = 1,
        ChatMessageType_Legion = 2,
        ChatMessageType_Notification = 3,
        ChatMessageType_LoginNotification = 4,
        ChatMessageType_LegionNotice = 5,
        ChatMessageType_FactionNotice = 6,
        ChatMessageType_FactionApplicationChange = 7,
        ChatMessageType_FactionBattleAttacked = 8,
        ChatMessageType_CrossServerBattleAttacked = 9,
        ChatMessageType_LegionBattleStart = 10,
        ChatMessageType_LegionBattleEnd = 11,
        ChatMessageType_LegionBattlePersonChange = 12,
        ChatMessageType_CheckInLegionBattleEnding = 13,
        ChatMessageType_BossComingNotice = 14,
        ChatMessageType_BossBirth = 15,
        ChatMessageType_BossAttack = 16,
        ChatMessageType_BossHpChange = 17,
        ChatMessageType_BossAward = 18,
    }

    /// <summary>
    /// Head picture of a card; avatar "0" (or none) is the default head of the given sex.
    /// </summary>
    public static string GetCardHeadPath(string cardId, string sex = "0")
    {
        if (string.IsNullOrEmpty(cardId) || cardId == "0")
        {
            return "Imgs/Defaults/head_" + sex;
        }
        return "Imgs/cards/head/" + cardId;
    }

    public static string GetCardImgPath(string cardId)
    {
        return "Imgs/cards/img/" + cardId;
    }

    public static string GetCardSmallFramePath(string race, bool isEvolution)
    {
        return "Imgs/cards/frame/small_" + race + (isEvolution ? "_evo" : string.Empty);
    }

    public static string GetCardLargeFramePath(string race, bool isEvolution)
    {
        return "Imgs/cards/frame/large_" + race + (isEvolution ? "_evo" : string.Empty);
    }

    public static string GetCardShowFramePath(string race)
    {
        return "Imgs/cards/frame/show_" + race;
    }

    public static string GetRuneImgPath(string runeId)
    {
        return "Imgs/runes/img/" + runeId;
    }

    public static string GetRuneIconPath(string runeId)
    {
        return "Imgs/runes/icon/" + runeId;
    }

    public static string GetRuneFramePath(string property)
    {
        return "Imgs/runes/frame/" + property;
    }

    public static string GetLegionHeadPath(string emblem)
    {
        return "Imgs/legion/" + emblem;
    }

    /// <summary>
    /// Replaces "$0", "$1"... with the values, e.g. ("$0 x$1", {"Gem", "5"}) gives "Gem x5". Higher
    /// indexes go first so "$1" does not eat the start of "$10".
    /// </summary>
    public static string FillString(string format, params string[] values)
    {
        if (format == null || values == null)
        {
            return format;
        }
        for (int i = values.Length - 1; i >= 0; i--)
        {
            format = format.Replace("$" + i, values[i]);
        }
        return format;
    }

    /// <summary>Server time stamps are Unix seconds; the result is local time.</summary>
    public static DateTime GetTime(string unixSeconds)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(double.Parse(unixSeconds)).ToLocalTime();
    }

    /// <summary>
    /// Writes a number of seconds into a pattern with HH (whole hours), mm and ss, e.g. 3725 with
    /// "HH:mm:ss" gives "01:02:05"; other text in the pattern is kept.
    /// </summary>
    public static string SecondToStrTime(int seconds, string format = "HH:mm:ss")
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return format.Replace("HH", (seconds / 3600).ToString("00"))
                     .Replace("mm", (seconds / 60 % 60).ToString("00"))
                     .Replace("ss", (seconds % 60).ToString("00"));
    }

    public static string RandomString(int length)
    {
        const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        StringBuilder sb = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            sb.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
        }
        return sb.ToString();
    }

    /// <summary>Grays every widget under the object, or gives them back their white tint.</summary>
    public static void setGrayColor(GameObject obj, bool gray)
    {
        if (obj == null)
        {
            return;
        }
        foreach (UIWidget widget in obj.GetComponentsInChildren<UIWidget>(true))
        {
            Color c = gray ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
            c.a = widget.color.a;
            widget.color = c;
        }
    }

    public static void disabledBtn(GameObject btn)
    {
        setGrayColor(btn, true);
    }

    /// <summary>
    /// Points a locked button's click at a tip method: the button's message target and function
    /// are saved into oldTarget/oldFunction (for availableBtn) and replaced by target/function.
    /// </summary>
    public static void setLevelfunctionName(GameObject btn, string function, GameObject target, ref GameObject oldTarget, ref string oldFunction)
    {
        UIButtonMessage msg = btn.GetComponent<UIButtonMessage>();
        if (msg == null)
        {
            msg = btn.AddComponent<UIButtonMessage>();
        }
        oldTarget = msg.target;
        oldFunction = msg.functionName;
        msg.target = target;
        msg.functionName = function;
    }

    /// <summary>Unlocks a button: its saved message target and function come back and the gray goes.</summary>
    public static void availableBtn(GameObject btn, GameObject target, string function)
    {
        UIButtonMessage msg = btn.GetComponent<UIButtonMessage>();
        if (msg != null)
        {
            msg.target = target;
            msg.functionName = function;
        }
        setGrayColor(btn, false);
    }
}
