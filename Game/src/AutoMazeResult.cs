using LitJson;
using System;
using UnityEngine;

/// <summary>
/// One battle of the automatic maze run: it fights the enemy on the server (maze Battle) and shows win or
/// loss. The callback gets the battle result, or null when the request failed.
/// </summary>
public class AutoMazeResult : MonoBehaviour
{
    public StringIDLabel m_pobjIndex;

    public GameObject m_pobjInBattle;

    public GameObject m_pobjFinish;

    public UITexture m_pobjTexWin;

    public UITexture m_pobjTexLoose;

    public UILabel m_pobjLayer;

    public UILabel m_pobjError;

    private Action<JsonData> m_pfunCallback;

    public void Init(int index, AutoMazeInterface.Enemy enemy, Action<JsonData> callback)
    {
        m_pfunCallback = callback;
        m_pobjFinish.SetActive(false);
        m_pobjInBattle.SetActive(true);
        m_pobjIndex.Format(new string[] { index.ToString() });
        m_pobjLayer.text = enemy.layer.ToString();
        m_pobjError.text = string.Empty;

        WWWForm form = new WWWForm();
        form.AddField("MapStageId", enemy.mapID);
        form.AddField("manual", 0);
        form.AddField("Layer", enemy.layer);
        form.AddField("ItemIndex", enemy.index);
        GameServer.Instance.Request("maze.php?do=Battle", form, OnBattleResult);
    }

    private void OnBattleResult(GameServer.Response ret)
    {
        if (!ret.Success)
        {
            m_pobjError.text = ret.ErrorMessage;
            m_pfunCallback(null);
            return;
        }
        bool win = int.Parse(ret.Data["Win"].ToString()) == 1;
        m_pobjInBattle.SetActive(false);
        m_pobjFinish.SetActive(true);
        m_pobjTexWin.gameObject.SetActive(win);
        m_pobjTexLoose.gameObject.SetActive(!win);
        m_pfunCallback(ret.Data["ExtData"]);
    }
}
