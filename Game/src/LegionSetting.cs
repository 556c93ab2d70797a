using UnityEngine;
using System;
using LitJson;

/// <summary>
/// <para>Script responsible for getting the LegionSetting data.
/// </para><para>Its gameplay pretty much dependent on this script,, although it  
/// is the setting that the server sets up. Its pretty much like stats for 
/// gameplay.
/// </para>
/// </summary>
public class LegionSetting : Singleton<LegionSetting>
{
    #region Private, Protected, & Internal Fields

    /// <summary>
    /// <para>Used to ascertain that there already a LegionSetting infomation 
    /// is already existing and was retrieve from the PlayerPrefs.
    /// </para><para>We still want to refresh the LegionSetting  though.
    /// </para>
    /// </summary>
    private bool m_bLoaded;

    /// <summary>
    /// The raw legion setting data received from the server.
    /// </summary>
    public JsonData m_objData;
    private Action<GameServer.Response> m_pfunOnUpdated;

    #endregion Private, Protected, & Internal Fields

    #region Constructors, Destructors, & Finalizer

    /// <summary>
    /// <para>Gets the Legion Setting on the PlayerPrefs. This is usually 
    /// setup when user logins.
    /// </para><para>The information here would be setup to be in accordance
    /// to the server.
    /// </para>
    /// </summary>
    public LegionSetting()
    {
        if (PlayerPrefs.HasKey("LegionSetting"))
        {
            m_objData = JsonMapper.ToObject(PlayerPrefs.GetString("LegionSetting"));
            m_bLoaded = true;
        }
    }

    #endregion Constructors, Destructors, & Finalizer

    #region Methods, Functions, Actions

    /// <summary>
    /// <para>Gets the level limit for creating a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int create_level_limit()
    {
        // Every getter assumes m_objData is set. It is null before the first successful load,
        // so a call in that window throws.
        return int.Parse(m_objData["create_level_limit"].ToString());
    }

    /// <summary>
    /// <para>Gets the level limit for joining a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int join_legion_level()
    {
        return int.Parse(m_objData["join_legion_level"].ToString());
    }

    /// <summary>
    /// <para>Gets the Gem(Cash in server) limit for creating a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int Gem_Limit()
    {
        return int.Parse(m_objData["create_legion_cash"].ToString());
    }

    /// <summary>
    /// <para>Gets the coins limit for contributing in a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int conis_contribute_limit()
    {
        return int.Parse(m_objData["conis_contribute_limit"].ToString());
    }

    /// <summary>
    /// <para>Gets the how many Contribution Exp user will get for contributing
    /// in a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int contribute_scale_coins()
    {
        return int.Parse(m_objData["contribute_scale_coins"].ToString());
    }

    /// <summary>
    /// <para>Gets the how many Cash the user will consume to get a Contribution point in
    /// legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int contribute_scale_cash()
    {
        return int.Parse(m_objData["contribute_scale_cash"].ToString());
    }

    /// <summary>
    /// <para>How many Honor(Experience for Legion-Shop System- sold items on shop) 
    /// user will get for contributing in a legion.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int honor_scale_coins()
    {
        return int.Parse(m_objData["honor_scale_coins"].ToString());
    }

    /// <summary>
    /// <para>How many Cash(Gem) for the user will consume to get 1 honor point. 
    /// Honor(Experience for Legion-Shop System- sold items on shop)
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int honor_scale_cash()
    {
        return int.Parse(m_objData["honor_scale_cash"].ToString());
    }

    /// <summary>
    /// <para>On User Clearing the store CD(Free) , what should be the time.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int shop_clear_user_cd_time()
    {
        return int.Parse(m_objData["shop_clear_user_cd_time"].ToString());
    }

    /// <summary>
    /// <para>On User Clearing the store CD(Cash ,needs gems) , what should be 
    /// the amount of gem to consume.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int shop_clear_user_cd_cash()
    {
        return int.Parse(m_objData["shop_clear_user_cd_cash"].ToString());
    }

    /// <summary>
    /// <para>On User Clearing the store CD(Cash ,needs gems) , how many minutes
    /// the time will be added.
    /// </para>
    /// </summary>
    /// <returns></returns>
    public int shop_clear_user_cd_add()
    {
        return int.Parse(m_objData["shop_clear_user_cd_add"].ToString());
    }

    /// <summary>
    /// Refreshes the LegionSetting from the server. This will usually be 
    /// called when needing to update, synch legion settings, after logging in,
    /// or editing the legion settings.
    /// </summary>
    /// <param name="callback">Invoked once the server has answered.</param>
    public void Refresh(Action<GameServer.Response> callback)
    {
        // Callbacks are chained with +=, so several Refresh calls made before one answer are all
        // invoked by that single answer, then cleared together.
        m_pfunOnUpdated += callback;
        m_bLoaded = m_objData != null;
        // The cached data is kept, so the getters stay usable until the reply replaces it,
        // and after a failed request.

        GameServer.Instance.Request("legion.php?do=GetSetting", null, OnAckGetLegionSetting);
    }

    /// <summary>
    /// <para>Handles the legion setting received from the server and stores
    /// it in the PlayerPrefs.
    /// </para>
    /// </summary>
    /// <param name="ret">The server response.</param>
    private void OnAckGetLegionSetting(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_objData = ret.Data;
            // The raw JSON is saved under the same key the constructor reads, so the next session
            // starts with these settings before any refresh.
            PlayerPrefs.SetString("LegionSetting", m_objData.ToJson());
            PlayerPrefs.Save();

            m_bLoaded = true;

            DebugLog.Log("LegionSetting update finish!");
        }

        // Callbacks run on failure as well, with the failed response, so callers must check
        // Success themselves; on failure m_objData keeps its previous value.
        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }

    #endregion Methods, Functions, Actions

    #region Properties

    /// <summary>
    /// <para>Gets the information if Legion Setting was loaded.
    /// </para>
    /// </summary>
    public bool IsLoaded
    {
        get { return m_bLoaded; }
    }

    #endregion Properties
}
