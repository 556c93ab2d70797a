/*
 * Shows a boss upgrade panel that compares level, HpMax and AtkAdd before and after, along with
 * the coin and cash cost. The upgrade is confirmed through a message box before
 * boss.php?do=Upgrade is sent. Open and OnClose animate the mask alpha and content scale over 0.2
 * seconds. _data keeps the Init JSON so the confirmation text can show the same costs.
 */
using LitJson;
using System;
using UnityEngine;

public class BossBreath : MonoBehaviour
{
    public UIWidget m_widMask;

    public Transform m_transContent;

    public UIButton m_pobjButtonClose;

    public UIButton m_pobjButtonUpgrade;

    public UILabel m_labelLevel;

    public UILabel m_labelLevelto;

    public UILabel m_labelDamage;

    public UILabel m_labelDamageto;

    public UILabel m_labelAttack;

    public UILabel m_labelAttackto;

    public UILabel m_labelGold;

    public UILabel m_labelGen;

    private JsonData _data;

    /// <summary>
    /// Set while the close tweens run, so repeated close clicks do not start a second pair of
    /// tweens.
    /// </summary>
    private bool m_bClosing;

    public void Init(JsonData data)
    {
        this._data = data;
        this.m_labelLevel.text = data["Before"]["Level"].ToString();
        this.m_labelLevelto.text = data["After"]["Level"].ToString();
        this.m_labelDamage.text = data["Before"]["HpMax"].ToString();
        this.m_labelDamageto.text = data["After"]["HpMax"].ToString();
        this.m_labelAttack.text = data["Before"]["AtkAdd"].ToString();
        this.m_labelAttackto.text = data["After"]["AtkAdd"].ToString();
        this.m_labelGold.text = data["Coins"].ToString();
        this.m_labelGen.text = data["Cash"].ToString();
    }

    public void Open()
    {
        // The start values are set before activation so the first rendered frame is already
        // transparent and collapsed; both tweens then grow it over 0.2 seconds.
        this.m_widMask.alpha = 0f;
        this.m_transContent.localScale = Vector3.zero;
        base.gameObject.SetActive(true);
        TweenAlpha.Begin(this.m_widMask.gameObject, 0.2f, 1f);
        TweenScale.Begin(this.m_transContent.gameObject, 0.2f, Vector3.one);
    }

    private void OnClose()
    {
        if (this.m_bClosing || !base.gameObject.activeSelf)
        {
            return;
        }
        this.m_bClosing = true;
        TweenScale.Begin(this.m_transContent.gameObject, 0.2f, Vector3.zero);
        // Only the alpha tween's finish hides the object and clears the flag; both tweens share
        // the same 0.2 second length.
        TweenAlpha.Begin(this.m_widMask.gameObject, 0.2f, 0f).onFinished = delegate (UITweener t)
        {
            this.m_bClosing = false;
            base.gameObject.SetActive(false);
        };
    }

    private void OnUograde()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate (UIMessageBox layer)
        {
            Agree_Cancel_MsgBox component = layer.GetComponent<Agree_Cancel_MsgBox>();
            component.Init("ui_BossBreath_confirmLevelup");
            // The confirmation text is filled with the same Coins and Cash values shown in the
            // panel.
            component.Format(new string[]
            {
                this._data["Coins"].ToString(),
                this._data["Cash"].ToString()
            });
            // Result 0 only logs, 1 sends the upgrade request, and any other value is ignored.
            component.SetCallback(delegate (int ret)
            {
                if (ret == 0)
                {
                    Debug.Log("click Cancel");
                    return;
                }
                if (ret != 1)
                {
                    return;
                }
                Debug.Log("click sure");
                GameServer.Instance.Request("boss.php?do=Upgrade", null, new Action<GameServer.Response>(this.OnUogradeRes));
            });
        });
    }

    private void OnUogradeRes(GameServer.Response ret)
    {
        if (ret.Success)
        {
            // Success expects a BossWar component two levels up the hierarchy; it refetches the
            // boss and then calls OnBreach.
            BossWar component = this.gameObject.transform.parent.parent.GetComponent<BossWar>();
            component.NetSGetBoss();
            component.OnBreach();
        }
        else
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
        }
    }
}
