/*
 * Settings screen layer: OnLoad loads the avatar texture and copies the current audio, auto-battle
 * and voice settings into the checkboxes, and the checkbox handlers write changes straight back to
 * those settings. It hides the Facebook bind section when the account lacks that platform and
 * hides the nickname button on XBox. The click handlers open dialogs for avatar, nickname, poster
 * girl, Facebook binding and cache clearing.
 */
using UnityEngine;

public class Menu_SetInterface : UILayer {

    GameObject m_objHeadersSet;

    GameObject m_objChangeName = null;
    public GameObject m_objChangeNamePrefab = null;
    public UITexture m_uiTexHeader = null;

    public UICheckbox m_pobjBGMOn = null;
    public UICheckbox m_pobjSFXOn = null;
    public UICheckbox m_pobjAutoBattleOn = null;
    public UICheckbox m_pobjVoiceOn = null;

    public UITexture m_pobjBGBind = null;
    public Texture[] m_szBindTextures;
    
    override protected void OnLoad(UISystem.Navigation op)
    {
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()),
        delegate(UnityEngine.Object asset)
        {
            m_uiTexHeader.mainTexture = asset as Texture;
        });
        // Any volume above zero shows as checked; the handlers below only ever store 1 or 0.
        if (AudioSystem.BGMVolume > 0)
        {
            m_pobjBGMOn.isChecked = true;
        }
        else
        {
            m_pobjBGMOn.isChecked = false;
        }
        if (AudioSystem.SFXVolume > 0)
        {
            m_pobjSFXOn.isChecked = true;
        }
        else
        {
            m_pobjSFXOn.isChecked = false;
        }
        if (UserSettings.AutoBattle)
        {
            m_pobjAutoBattleOn.isChecked = true;
        }
        else
        {
            m_pobjAutoBattleOn.isChecked = false;
        }
        if (PosterGirlController.Volumn > 0)
        {
            m_pobjVoiceOn.isChecked = true;
        }
        else
        {
            m_pobjVoiceOn.isChecked = false;
        }
        
        // Without Facebook the whole parent of the bind texture is hidden; otherwise the texture
        // shows whether the passport is bound.
        if (!GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Facebook) )
        {
            m_pobjBGBind.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            UpdateFacebookTex();
        }

        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.XBox)
        {
            // Found by full hierarchy path, so renaming or moving that button makes Find return
            // null here.
            GameObject.Find("SetHeader/set/button_ChangeNickName").SetActive(false);
        }
        
    }

    override protected void OnRefresh(UISystem.Navigation op)
    {
        if (GameClient.Instance.m_strLanguage == "en")
        {
            UpdateFacebookTex();
        }
	}
    
    /// <summary>
    /// Handed to HeadersInterface.Init as the callback after a new avatar is chosen; it reloads the
    /// texture, and the null check covers a load that finishes after the texture reference is gone.
    /// </summary>
    public void OnHeaderChanged()
    {
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
        {
            if (m_uiTexHeader != null)
            {
                m_uiTexHeader.mainTexture = asset as Texture;
            }
        });
    }

    private void OnClickChangeHeader()
    {
        UISystem.Instance.CreateMessageBox("GUI/Menu_Set/Headers", delegate(UIMessageBox box)
        {
            (box as HeadersInterface).Init(OnHeaderChanged);
        });
    }

    void OnClickChangeNickName()
    {
        m_objChangeName = UnityEngine.Object.Instantiate(m_objChangeNamePrefab) as GameObject;
        m_objChangeName.transform.parent = gameObject.transform;
        m_objChangeName.transform.localScale = Vector3.one;
        // A new instance is created on each click as a child of this layer, reset to unit scale at
        // z -20, then initialised.
        m_objChangeName.transform.localPosition = new Vector3(0, 0, -20);
		m_objChangeName.GetComponent<ChangeNickNameInterface>().Init();
    }

    void OnClickChangePostGirl()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup pobjSG = layer.GetComponent<SelectGroup>();
            
            // Element IDs are list indices. The preselected index is the one whose ID matches
            // DefaultID, or 0 when none does, and the chosen index is mapped back to its ID; e.g.
            // IDs [3, 7, 9] with DefaultID 7 preselect index 1.
            int nPostGirlCount = PosterGirlController.PostGirlInfo.Count;
            int nDefalut = 0;
            for (int i = 0; i < nPostGirlCount; ++i)
            {
                var pro = PosterGirlController.PostGirlInfo[i];

                pobjSG.AddElement(pro.Name, i, false);

                if (PosterGirlController.DefaultID == pro.ID)
                    nDefalut = i;
            }

            pobjSG.setSelectElement(nDefalut);

            pobjSG.ShowGroup(delegate(int nID)
            {
                PosterGirlController.DefaultID = PosterGirlController.PostGirlInfo[nID].ID;
            });
        });
    }

    void OnRetrun()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnBGMOn(bool on)
    {
        // Turning music on always sets full volume 1, not any earlier level.
        if (on)
        {
            AudioSystem.BGMVolume = 1;
        }
        else
        {
            AudioSystem.BGMVolume = 0;
        }
    }
    
    void OnSFXOn(bool on)
    {
        if (on)
        {
            AudioSystem.SFXVolume = 1;
        }
        else
        {
            AudioSystem.SFXVolume = 0;
        }
    }

    void OnAutoBattleOn(bool on)
    {
        UserSettings.AutoBattle = on;
    }

    void OnAnimationOn(bool on)
    {
        UserSettings.EnvAnimation = on;
    }

    void OnPosterGirlOn(bool on)
    {
        if (on)
        {
            PosterGirlController.Volumn = 1;
        }
        else
        {
            PosterGirlController.Volumn = 0;
        }
    }

    void OnAckBindFacebook()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Set/BindFacebook");
    }

    void UpdateFacebookTex()
    {
        // m_szBindTextures needs at least two entries: index 1 for a bound account and index 0
        // otherwise.
        if (UserPassportData.isBindType("facebook"))
        {
            m_pobjBGBind.mainTexture = m_szBindTextures[1];
        }
        else
        {
            m_pobjBGBind.mainTexture = m_szBindTextures[0];
        }
    }

    void OnClickClearCache()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
        {
            var layerInstance = layer.GetComponent<Agree_Cancel_MsgBox>();
            layerInstance.Init("Menu_confrim_cache");
            layerInstance.SetCallback(delegate(int ret)
            {
                // 0 means the player cancelled. Any other result clears the download cache,
                // deletes PlayerPrefs and saves so the deletion is written, then logs out.
                if (ret == 0)
                {
                    return;
                }

                Caching.CleanCache();
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                GameClient.Instance.Logout();
            });
        });
    }
}
