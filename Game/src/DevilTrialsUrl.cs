/*
 * Server endpoint paths for the trial feature, one public static string per action. Every path
 * targets the same script and differs only in the do parameter, which selects the action.
 */
using UnityEngine;

public class DevilTrialsUrl
{   

    public static string DEVILTRIALS_DEFAULT = "bosstower.php?do=Default";
    public static string DEVILTRIALS_SET_CARD_GROUP = "bosstower.php?do=SetUserCardGroup";
    public static string DEVILTRIALS_GET_GAIN = "bosstower.php?do=GetGain";
    public static string DEVILTRIALS_EXCHANGE_GAIN = "bosstower.php?do=ExchangeGian";
    public static string DEVILTRIALS_CLEAR_CD = "bosstower.php?do=BuyTime";
    public static string DEVILTRIALS_GET_STORE_INFO = "bosstower.php?do=Store";
    /// <summary>
    /// Posted by the material rows' exchange request, with GoodsId and GoodsType fields.
    /// </summary>
    public static string DEVILTRIALS_BUY_ITEMS = "bosstower.php?do=BuyGoods";
    public static string DEVILTRIALS_GET_RANK = "bosstower.php?do=Rank";
    public static string DEVILTRIALS_GET_RANK_AWARD = "bosstower.php?do=RankAward";

    public static string DEVILTRIALS_BUY_TRIALSTONE = "bosstower.php?do=BuyTrialStone";
    public static string DEVILTRIALS_FIGHT = "bosstower.php?do=Fight";
}
