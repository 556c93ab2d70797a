using System;
using System.Reflection;

/// <summary>
/// 黑屏特效方向
/// </summary>
public enum  BlackMovingEffectDirect
{
    LEFT = 0,
    RIGHT = 1,
}
/// <summary>
/// 卡牌满足条件的掩码
/// </summary>
public enum CardMask
{
    /// <summary>
    /// Race bits occupy bits 0 to 4; Race_All is 31, which is 1|2|4|8|16, all five races set.
    /// </summary>
    Race_1 = 1 << 0,
    Race_2 = 1 << 1,
    Race_3 = 1 << 2,
    Race_4 = 1 << 3,
    Race_5 = 1 << 4,
    Race_All    = 31 ,

    Star_1 = 1 << 5,
    Star_2 = 1 << 6,
    Star_3 = 1 << 7,
    Star_4 = 1 << 8,
    Star_5 = 1 << 9,
    /// <summary>
    /// 992 is 32 + 64 + 128 + 256 + 512, the five Star values combined.
    /// </summary>
    Star_All = 992,
}
/// <summary>
/// 卡牌排序类型
/// </summary>
public enum CardSortType
{
    OrderByGetTime, // 按照获得时间排序,最新获得的卡牌排在前面
    OrderByAttack,  // 按照攻击力排序,攻击力高的卡牌排在前面
    OrderByHp,  // 按照生命值排序,生命值高的卡牌排在前面
    OrderByCost,    // 按照费用排序,费用低的卡牌排在前面
    OrderByLevel,   // 按照等级排序,等级低的卡牌排在前面
}
/// <summary>
/// Only InitSuccess has an explicit value, and each later member is one more than the previous.
/// Inserting or reordering a member renumbers everything after it.
/// </summary>
public enum GameStatusEnum
{
    InitSuccess = 0,
    LoginSuccess,
    CreateRoleSuccess,
    LogOutSuccess,
    UserLevelUp,
    MainUIShow,
    ApplicationPause,
    ApplicationResume,
    NewLeaderEnd,
    LoadingFinish,
    GuideStep1,
    GuideStep2,
    GuideStep3, 
    GuideStep4, 
    GuideStep5,
    GuideStep6,
    GuideStep7,
    GuideStep8,
}
/// <summary>
/// Values count up implicitly from None = 0. Adding a member anywhere but the end shifts every
/// later value.
/// </summary>
public enum GuideEvent
{
    None,
    Tap,
    EnterMainUI,
    EnterMapSelectorUI,
    EnterMapUI,
    EnterStageUI,
    EnterBattleUI,
    EnterExchangePieceUI,
    EnterCardRuneGroup,
    EnterSetCard,
    EnterStrengthRoom,
    EnterStrengthCard,
    EnterStrengthResult,
    EnterSelectInterface,
    EnterSetRune,
    EnterMuse,
    EnterMaze,
    EnterMazeEntrance,
    EnterArena,
    EnterRankBattleInterface,
    EnterCardDetailInterface,

    EnterMapUISuccess,      //进入大地图界面成功
    EnterSubMapUISucess,    //进入小地图界面成功
    EnterStageUISucess,     //进入关卡界面成功
    LeaveTopTipCard,        //在战斗中离开卡牌详细界面
    SelectCardGroup,        //选择队列
    SelectFirstCard,        //选择第一张卡
    EnterBookPage,          //选中查看图鉴提示
    BattleGuide2Over,       //完成新手教学第二部分
    UserLevelUP,           //完成第一次升级
    GetMuseResult,          //完成缪斯界面的获取第一次卡牌
    AttackerCardEnterWait,    //第一张卡进入等待
    AttackerCardWaitReady,
    CardManualEnterBattleArea,
    AttackerCardPrepareFight,
    DenfenderHPLost,
    AttackerCardHPLost,
    GetBattleResultOK,
    MazeStageUnlock,
    MazeStairsExplore,
    LackOfCost,

    ClickWaitingCard,
    ClickButtonManualBattle,
    ClickButtonAutoBattle,
    ClickButtonTradePiece,
    ClickButtonBack ,

    ClickRune ,
    ClickMuseHandle,
    ClickButtonMuseHandle,
    ClickMuseHandleResult,
    ClickCard,
    GetPiece,
    NetworkOver,
    SetCardGroupSucess,
    GetEditPointSuccess,

    CilckMainMenu,
    CilckMainCardGroup,
    FinishStrengthCard,
}
/// <summary>
/// 商品条目接口
/// </summary>
public interface IShopItem
{
    /// <summary>
    /// 初始化条目数据
    /// </summary>
    /// <param name="ob">存放商店条目的UI信息</param>
    void Init(LitJson.JsonData data, UnityEngine.GameObject ob);
    /// <summary>
    /// 获取条目对应的物品的ID
    /// </summary>
    string GetID();
    /// <summary>
    /// 产品价格
    /// </summary>
    int Price { get; }
}
/// <summary>
/// 一个UI包装器的基础接口
/// </summary>
public interface IUIWrapper
{
    /// <summary>
    /// 暂停UI
    /// </summary>
    void Pause();
    /// <summary>
    /// 恢复UI
    /// </summary>
    void Resume();
    /// <summary>
    /// UI是否暂停
    /// </summary>
    bool IsPaused();
    /// <summary>
    /// UI控制
    /// </summary>
    /// <param name="param">控制字符串</param>
    void Control(string param);
}
/// <summary>
/// None is 0, the default value of an unset LoginType field.
/// </summary>
public enum LoginType
{
    None = 0,
    Facebook,
    Passport,
    Mobile,
    Quick,
}
/// <summary>
/// 符文满足条件的掩码
/// </summary>
public enum RuneMask
{
    Property_1 = 1 << 0,
    Property_2 = 1 << 1,
    Property_3 = 1 << 2,
    Property_4 = 1 << 3,
    /// <summary>
    /// 15 is 1|2|4|8, all four property bits set.
    /// </summary>
    Property_All = 15,

    Star_1 = 1 << 4,
    Star_2 = 1 << 5,
    Star_3 = 1 << 6,
    Star_4 = 1 << 7,
    Star_5 = 1 << 8,
    Star_All = 4080,
}
/// <summary>
/// 符文排序类型
/// </summary>
public enum RuneSortType
{
    OrderByGetTime,//默认排序，按照获得时间排序,最新获得的符文排在前面
    OrderByLevel,//按照等级排序
    OrderByStar,//按照星级排序
}
/// <summary>
/// The state of activity for this product download.
/// </summary>
public enum StoreKitDownloadState
{
    /// <summary>
    /// The download is about to commence.
    /// </summary>
    Waiting = 0,

    /// <summary>
    /// The active download is in progress.
    /// </summary>
    Active = 1,

    /// <summary>
    /// The download has been paused by the user. You can resume a paused download.
    /// </summary>
    Paused = 2,

    /// <summary>
    /// The download has completed and the content is now available in the device
    /// file system.
    /// </summary>
    Finished = 3,

    /// <summary>
    /// The download has failed. A resume operation can restart the download.
    /// </summary>
    Failed = 4,

    /// <summary>
    /// The download has been cancelled and its files deleted. A download operation
    /// can restart the download.
    /// </summary>
    Cancelled = 5
}


/// <summary>
/// Transaction States
/// These are the possible states that an SKPaymentTransaction may have
/// </summary>
public enum StoreKitTransactionState
{
    /// <summary>
    /// Numbering follows StoreKit's SKPaymentTransactionState, so a native state number maps to the
    /// member with the same value.
    /// </summary>
    Purchasing = 0,
    Purchased = 1,
    Failed = 2,
    Restored = 3,
    Deferred = 4
}
namespace HTMLEngine.Core
{
    public enum DrawTextEffect
    {
        None,
        Shadow,
        Outline,
    }

    /// <summary>
    /// As flags, Underline | Strike gives 3, both decorations at once.
    /// </summary>
    [Flags]
    internal enum DrawTextDeco
    {
        None = 0,
        Underline = 1,
        Strike = 2,
    }

    internal enum VertAlign
    {
        Top,
        Middle,
        Bottom,
    }

    internal enum TextAlign
    {
        Left,
        Right,
        Center,
        Justify,
    }

    /// <summary>
    /// As flags, Bold | Italic gives 3; Normal is 0, no style bit set.
    /// </summary>
    [Flags]
    internal enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strike = 8
    }
    internal delegate bool ReaderDelegate(Reader reader);
}
namespace LitJson
{
    /// <summary>
    /// The object-typed delegates are internal to LitJson; only the generic forms are public.
    /// </summary>
    delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(Object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();
}
namespace PP
{
    public delegate void PassportCallback(CallbackData data);

}
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34    {
        Basic,
        Complex,
    }

    public enum HDRBloomMode
    {
        Auto,
        On,
        Off,
    }

    public enum BloomScreenBlendMode
    {
        Screen,
        Add,
    }

    public enum LensflareStyle34
    {
        Ghosting,
        Anamorphic,
        Combined,
    }
}
namespace AnimationOrTween
{
    /// <summary>
    /// Reverse and Forward are -1 and +1, so the sign of the value gives the play direction.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle  = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    /// <summary>
    /// Values reuse Direction's -1 and 1, so each condition equals, as an integer, the direction it
    /// refers to.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

}
namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public Boolean    IsField;
        public Type       Type;
    }
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
namespace allSdk
{
    /// <summary>
    /// Member names are lower camel case. ToString() yields that exact name, so renaming a member
    /// changes any text built from it.
    /// </summary>
    public enum SDKFunctionNameEnum
    {
        init,
        login,
        pay,
        logout,
        userCenter,
        showToolBar,
        hideToolBar,
        quit,
        sendMessageToSDK,
        antiAddictionQuery,
        realNameRegister,
        checkNeedUpdate,
        startSaveUpdate,
        startCommonUpdate,
        showNotice,
        hideScrollNotice,
        sendToQQ,
        sendToWeiXin,
        queryQQGameFriendsInfo,
        queryWXGameFriendsInfo,
       
    }
    public enum StatisticFunctionEnum
    {
        sendInfo,
        initStatistic,
        getInfo,
       
    }
   
}
namespace HTMLEngine
{
    /// <summary>
    /// Ordered by rising severity, from Debug 0 to Error 3. Reordering changes the result of any
    /// numeric level comparison.
    /// </summary>
    public enum HtLogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
    delegate void ObjectPoolHandler(PoolableObject obj);
}
