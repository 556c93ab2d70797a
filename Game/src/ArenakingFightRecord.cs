/*
 * Shows the arena battle log: on load it requests the log and hands the reply to DynamisObj, which
 * builds a row per entry and passes each row's data to AddObjCallBack to fill an
 * ArenakingFightRecordItem. A failed request closes the window.
 */
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using System.Security.Cryptography.X509Certificates;

public class ArenakingFightRecord : UILayer
{
    public DynamisObj m_DynamisObj;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        // The callback is set before the request so every row DynamisObj creates gets initialised.
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack;

        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=BattleLog", form, NetRBattleLog);
    }

    void NetRBattleLog(GameServer.Response ret) {
        if (ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            m_DynamisObj.Init(ret.Data);
        }
        else
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }
    }

    void AddObjCallBack(GameObject obj, JsonData data)
    {
        ArenakingFightRecordItem rItem = obj.GetComponent<ArenakingFightRecordItem>();
        rItem.Init(data);
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
