/*
 * Shows a server-configured character picture on the main screen, with a typed speech bubble and
 * voice clips. Init requests the profile list, OnGetPosterData fills the static profiles and picks
 * an ID, and LoadYourWife loads that profile's picture asynchronously. FixedUpdate then fades the
 * character in or out through Show, and hides it during guides. ClickedPosterGirl hit-tests clicks
 * against the picture's alpha and leads to BeginTalk, which picks a random entry, plays its clip
 * and starts the typing coroutines. While Operating is true, both FixedUpdate and the Show setter
 * are blocked. This covers setup, and an ID switch through DefaultID until PrepareReloadYourWife
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class PosterGirlController : MonoBehaviour
{
    /// <summary>
    /// SeRiFu is a reference-type dictionary, so filling it after the struct is added to the list
    /// still reaches the stored copy. Only types with at least one entry get a key.
    /// </summary>
    public struct Profile
    {
        public string ID;
        public string Name;
        public Dictionary<Type, List<JsonData>> SeRiFu;
    }

    public enum Type
    {
        Default,
        Greeting,
        Activity,
        Impatient
    }

    public UITexture m_texYourWife;
    /// <summary>
    /// Half-width of the square of pixels sampled around a click. After each picture load it is
    /// clamped to 0..max(width, height).
    /// </summary>
    public int m_nCheckArea;
    /// <summary>
    /// Step between sampled pixels. After each load it is clamped to 1..max(1, m_nCheckArea), so it
    /// is never zero and the sampling loops always advance.
    /// </summary>
    public int m_nCheckPrecision;

    public GameObject m_objTalkParent;
    public AudioSource m_audioPlayer;

    /// <summary>
    /// When set, BeginTalk shows m_strTestWords instead of the entry's Message. The audio is still
    /// chosen from the entry's id.
    /// </summary>
    public bool m_bTest;
    public string m_strTestWords;

    private MainInterface m_mainInterface;

    /// <summary>
    /// Points at the current profile's dictionary. GetCurKanBanSeRifu sets it, and BeginTalk and
    /// OnClickYourWife read it.
    /// </summary>
    private Dictionary<Type, List<JsonData>> m_dicCurSeRiFu;
    /// <summary>
    /// The server's own choice, used when no saved ID exists and as the first fallback in
    /// LoadYourWife.
    /// </summary>
    private string m_strServerKanBanID;

    private string m_strCurTalk;
    private UILabel m_labTalk;
    private Texture2D m_YourWife;
    /// <summary>
    /// Seconds the bubble should stay up for the current line. Typing subtracts from it, and
    /// YourWifeTalkOver waits out the rest.
    /// </summary>
    private float m_fCurSeRiFuTime;
    /// <summary>
    /// Seconds without a talk before the click count is forgiven. It is re-rolled between 90 and
    /// 120 after each reset.
    /// </summary>
    private float m_fIdelTime = 90f;
    private int m_nClickCount;

    private float m_fCounter;
    /// <summary>
    /// Static, so other screens can read the profiles through PostGirlInfo even while no controller
    /// exists.
    /// </summary>
    private static List<Profile> _listKanBanInfo = new List<Profile>();
    private static float _fKanBanVolumn = 1f;
    /// <summary>
    /// The per-user saved choice read in Init. OnGetPosterData prefers it over the server ID.
    /// </summary>
    private static string _strDefaultID = string.Empty;

    private bool m_bPanelOpening;
    private bool m_bLoaded;
    private bool m_bGreeting;

    private bool m_bShow;

    public static PosterGirlController Controller { get; protected set; }
    public static List<Profile> PostGirlInfo { get { return _listKanBanInfo; } }

    /// <summary>
    /// The value is persisted on change. It is pushed to the audio source only while shown, because
    /// a hidden character's audio is faded to 0 and the Show setter restores Volumn on the way back
    /// in.
    /// </summary>
    public static float Volumn
    {
        get
        {
            return _fKanBanVolumn;
        }
        set
        {
            if (_fKanBanVolumn == value)
                return;

            PlayerPrefs.SetFloat("KanBanVolumn", _fKanBanVolumn = value);

            if (Controller && Controller.Show)
                Controller.m_audioPlayer.volume = value;
        }
    }
    public static string DefaultID
    {
        get
        {
            // Falls back in order: the live controller's ID, then the first profile, then "1".
            // Example: with no controller and an empty list, "1" is returned.
            return Controller && !string.IsNullOrEmpty(Controller.CurrentID) ? Controller.CurrentID
                 : (_listKanBanInfo.Count > 0 ? _listKanBanInfo[0].ID : "1");
        }
        set
        {
            if (_strDefaultID == value)
                return;

            // The key includes the user's UID, so each account on a device keeps its own choice.
            PlayerPrefs.SetString(UserData.Instance.Info.UID + "_KanBanID", _strDefaultID = value);

            if (Controller && Controller.CurrentID != value)
            {
                Controller.CurrentID = value;

                if (Controller.Show)
                {
                    // Writes the field instead of Show, so the setter's own fade-out does not run
                    // as well; the tweens below perform the same 0.3 s fade.
                    Controller.m_bShow = false;
                    TweenVolume.Begin(Controller.m_audioPlayer.gameObject, 0.3F, 0).method = UITweener.Method.EaseInOut;
                    TweenAlpha.Begin(Controller.m_objTalkParent, 0.3F, 0).method = UITweener.Method.EaseInOut;
                    TweenAlpha tweenAlpha = TweenAlpha.Begin(Controller.m_texYourWife.gameObject, 0.3F, 0);
                    Controller.CloseTalk();
                    tweenAlpha.method = UITweener.Method.EaseInOut;

                    // A non-empty ID leaves Operating true, which keeps FixedUpdate from showing
                    // the old picture again. The reload waits for the fade to finish, so the
                    // picture swaps while invisible. An empty ID only fades out.
                    if (Controller.Operating = (!string.IsNullOrEmpty(value)))
                    {
                        Controller.m_mainInterface.SetYourWifeChanged();
                        tweenAlpha.onFinished = delegate
                        {
                            Controller.LoadYourWife(null);
                        };
                    }
                }
                else
                {
                    // While hidden, the picture is swapped at once and FixedUpdate brings it in
                    // later.
                    Controller.LoadYourWife(null);
                }
            }
        }
    }
    public string CurrentID { get; protected set; }
    public bool Operating { get; protected set; }

    /// <summary>
    /// Changing the value tweens the bubble's scale to one or zero over 0.3 s. Setting the same
    /// value again does nothing.
    /// </summary>
    public bool PanelOpening
    {
        get
        {
            return m_bPanelOpening;
        }
        protected set
        {
            if (m_bPanelOpening != value)
                TweenScale.Begin(m_objTalkParent, 0.3F, (m_bPanelOpening = value) ? Vector3.one : Vector3.zero);
        }
    }
    public bool IsTalking { get; protected set; }

    public bool Show
    {
        get
        {
            return m_bShow;
        }
        protected set
        {
            if (m_bShow == value || Operating) return;
            // Stores value && m_bLoaded. Example: asking for true before a picture has loaded
            // stores false and takes the fade-out branch.
            if (m_bShow = value && m_bLoaded)
            {
                // A leftover fade-out TweenVolume would keep driving the volume to 0, so it is
                // removed before the volume is restored.
                TweenVolume tv = m_audioPlayer.GetComponent<TweenVolume>();
                if (tv)
                {
                    tv.enabled = false;
                    DestroyImmediate(tv);
                }

                m_audioPlayer.enabled = true; m_audioPlayer.volume = Volumn;
                // The bubble starts at alpha 0 so it fades in together with the picture.
                m_objTalkParent.GetComponent<UIPanel>().alpha = 0;
                TweenAlpha.Begin(m_texYourWife.gameObject, 0.7F, 1).method = UITweener.Method.EaseInOut;
                TweenAlpha.Begin(m_objTalkParent, 0.7F, 1).method = UITweener.Method.EaseInOut;

                // Greets at most once per load: m_bGreeting is cleared whether or not a Greeting
                // entry exists. The 0.1 s delay lets the fade-in begin first.
                if (m_bGreeting)
                {
                    if (m_dicCurSeRiFu.ContainsKey(Type.Greeting))
                    {
                        GameClient.Instance.NextTick(() =>
                        {
                            BeginTalk(Type.Greeting);
                        }, 0.1F);
                    }

                    m_bGreeting = false;
                }
            }
            else
            {
                TweenVolume.Begin(Controller.m_audioPlayer.gameObject, 0.3F, 0).method = UITweener.Method.EaseInOut;
                TweenAlpha.Begin(m_texYourWife.gameObject, 0.3F, 0).method = UITweener.Method.EaseInOut;
                TweenAlpha.Begin(m_objTalkParent, 0.3F, 0).method = UITweener.Method.EaseInOut;
                CloseTalk();
            }
        }
    }

    #region Unity interface

    /// <summary>
    /// Operating is set true before the request, so FixedUpdate and Show stay idle until data
    /// arrives. The saved volume and ID are read here, before OnGetPosterData needs them.
    /// </summary>
    public void Init(MainInterface script)
    {
        Controller = this;
        m_mainInterface = script;
        m_bShow = false;
        Operating = true;
        m_texYourWife.alpha = 0; m_audioPlayer.volume = 0;
        _fKanBanVolumn = PlayerPrefs.GetFloat("KanBanVolumn", 1f);
        _strDefaultID = PlayerPrefs.GetString(UserData.Instance.Info.UID + "_KanBanID", string.Empty);
        m_fIdelTime = UnityEngine.Random.Range(90f, 120f);
        m_labTalk = m_objTalkParent.GetComponentInChildren<UILabel>();

        GameServer.Instance.RequestNoFilter("kanban.php?do=Default", null, OnGetPosterData);
    }

    private void OnGetPosterData(GameServer.Response res)
    {
        // On failure, the previous list and Operating are left untouched.
        if (!res.Success)
            return;

        m_strServerKanBanID = res.Data["Bid"].ToString();

        JsonData json = res.Data["List"];
        int i, j;
        j = json.Count;

        // An empty list keeps whatever profiles were already stored, instead of clearing them.
        if (j < 1)
            return;

        _listKanBanInfo.Clear();

        for (i = 0; i < j; ++i)
        {
            Profile pro = new Profile();
            pro.ID = json[i]["Bid"].ToString();
            pro.Name = json[i]["Name"].ToString();
            pro.SeRiFu = new Dictionary<Type, List<JsonData>>();
            _listKanBanInfo.Add(pro);

            int k = 0;
            // Each of the four JSON arrays is copied only when present, non-null and non-empty. A
            // missing type therefore has no key, and callers check ContainsKey before BeginTalk
            // indexes it.
            if (json[i].Contains("default") && json[i]["default"] != null)
            {
                if ((k = json[i]["default"].Count) > 0)
                {
                    pro.SeRiFu[Type.Default] = new List<JsonData>(k);

                    for (int d = 0; d < k; ++d)
                    {
                        pro.SeRiFu[Type.Default].Add(json[i]["default"][d]);
                    }
                }
            }

            if (json[i].Contains("greeting") && json[i]["greeting"] != null)
            {
                if ((k = json[i]["greeting"].Count) > 0)
                {
                    pro.SeRiFu[Type.Greeting] = new List<JsonData>(k);

                    for (int d = 0; d < k; ++d)
                    {
                        pro.SeRiFu[Type.Greeting].Add(json[i]["greeting"][d]);
                    }
                }
            }

            if (json[i].Contains("activity") && json[i]["activity"] != null)
            {
                if ((k = json[i]["activity"].Count) > 0)
                {
                    pro.SeRiFu[Type.Activity] = new List<JsonData>(k);

                    for (int d = 0; d < k; ++d)
                    {
                        pro.SeRiFu[Type.Activity].Add(json[i]["activity"][d]);
                    }
                }
            }

            if (json[i].Contains("impatient") && json[i]["impatient"] != null)
            {
                if ((k = json[i]["impatient"].Count) > 0)
                {
                    pro.SeRiFu[Type.Impatient] = new List<JsonData>(k);

                    for (int d = 0; d < k; ++d)
                    {
                        pro.SeRiFu[Type.Impatient].Add(json[i]["impatient"][d]);
                    }
                }
            }
        }

        // The saved per-user ID wins. The server's ID is used only when nothing was saved.
        CurrentID = string.IsNullOrEmpty(_strDefaultID) ? m_strServerKanBanID : _strDefaultID;
        m_bGreeting = true;
        // Clearing Operating after the load lets FixedUpdate drive Show from then on.
        LoadYourWife((bool success) =>
        {
            Show = success;
            Operating = false;
        });
    }

    /// <summary>
    /// Ends the Operating block that the DefaultID setter leaves after an ID switch, and re-arms
    /// the greeting for the next fade-in.
    /// </summary>
    public void PrepareReloadYourWife()
    {
        m_bGreeting = true;
        Operating = false;
    }

    #endregion

    /// <summary>
    /// Linear search that takes the first profile whose ID matches CurrentID. On a miss,
    /// m_dicCurSeRiFu keeps its old value.
    /// </summary>
    private bool GetCurKanBanSeRifu()
    {
        for (int i = 0, j = _listKanBanInfo.Count; i < j; ++i)
        {
            if (_listKanBanInfo[i].ID == CurrentID)
            {
                m_dicCurSeRiFu = _listKanBanInfo[i].SeRiFu;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves CurrentID with fallbacks, then loads "PosterGirl/&lt;ID&gt;/Picture". The callback
    /// gets false when no profile resolves. A null asset leaves m_bLoaded false and the callback is
    /// not called.
    /// </summary>
    private void LoadYourWife(Action<bool> callback)
    {
        m_bLoaded = false;

        if (_listKanBanInfo.Count < 1)
        {
            if (callback != null) callback(false);
            return;
        }

        // Tries the current ID, then the server's ID, then the first profile. When all three fail,
        // CurrentID is cleared.
        if (!Controller.GetCurKanBanSeRifu())
        {
            CurrentID = Controller.m_strServerKanBanID;

            if (!Controller.GetCurKanBanSeRifu())
            {
                CurrentID = _listKanBanInfo[0].ID;

                if (!Controller.GetCurKanBanSeRifu())
                {
                    DebugLog.LogError("看板娘ちゃんのセリフはロード失敗しました。");
                    CurrentID = string.Empty;
                    if (callback != null) callback(false);
                    return;
                }
            }
        }

        // Stops any typing or bubble-close coroutine that belongs to the previous profile.
        StopAllCoroutines();

        ResourceSystem.LoadAsync("PosterGirl/" + CurrentID + "/Picture", (UnityEngine.Object tex) =>
        {
            if (!(m_bLoaded = tex != null))
                return;

            m_texYourWife.mainTexture = tex as Texture;
            m_YourWife = tex as Texture2D;
            // Example: a 512×1024 picture with m_nCheckArea 2000 clamps the area to 1024. With an
            // area of 0, precision becomes 1 and only the clicked pixel is tested.
            m_nCheckArea = Mathf.Clamp(m_nCheckArea, 0, Mathf.Max(m_YourWife.width, m_YourWife.height));
            m_nCheckPrecision = Mathf.Clamp(m_nCheckPrecision, 1, Mathf.Max(1, m_nCheckArea));
            if (callback != null) callback(m_bLoaded);
        });
    }

    /// <summary>
    /// Returns true and starts a reaction when any sampled pixel near the click has alpha above
    /// 0.3. It returns false before any picture has loaded.
    /// </summary>
    public bool ClickedPosterGirl(Vector3 mousePos)
    {
        if (!m_YourWife)
            return false;

        Vector3 worldPos = UISystem.Instance.uiCamera.cachedCamera.ScreenToWorldPoint(mousePos);
        // Converts the click into the texture parent's local space, then subtracts the texture's
        // position. This gives an offset from the texture's origin that is used directly as pixel
        // coordinates.
        worldPos = m_texYourWife.transform.parent.InverseTransformPoint(worldPos) - m_texYourWife.transform.localPosition;

        // Example: area 10 and precision 5 sample offsets −10, −5, 0, 5, 10 on each axis, which is
        // 25 pixels. The first opaque one ends the search.
        for (int y = -m_nCheckArea; y <= m_nCheckArea; y += m_nCheckPrecision)
        {
            for (int x = -m_nCheckArea; x <= m_nCheckArea; x += m_nCheckPrecision)
            {
                if (m_YourWife.GetPixel((int)worldPos.x + x, (int)worldPos.y + y).a > 0.3F)
                {
                    OnClickYourWife();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Stopping coroutines first halts any typing in progress, so a click during a line skips to
    /// its end.
    /// </summary>
    private void OnClickYourWife()
    {
        StopAllCoroutines();

        // Shows the whole line at once. The bubble still stays up for whatever voice time remains.
        if (IsTalking)
        {
            m_labTalk.text = m_strCurTalk;
            StartCoroutine(YourWifeTalkOver());
            return;
        }

        Type type = Type.Default;

        // From the 11th click with no idle reset, Impatient wins when present. Otherwise, during
        // an activity, Activity and Default are picked about evenly when both exist. Without
        // either, Default is used only if it has entries.
        if (++m_nClickCount > 10 && m_dicCurSeRiFu.ContainsKey(Type.Impatient))
            type = Type.Impatient;
        else if (ActivitiesEntrance.HaveAnyActivity && m_dicCurSeRiFu.ContainsKey(Type.Activity))
            type = UnityEngine.Random.Range(0F, 10F) > 5 && m_dicCurSeRiFu.ContainsKey(Type.Default) ? Type.Default : Type.Activity;
        else if (!m_dicCurSeRiFu.ContainsKey(type))
            return;

        BeginTalk(type);
    }

    #region Callback Function

    /// <summary>
    /// Resets the idle counter, so the idle window is measured from the last talk.
    /// </summary>
    private void BeginTalk(Type type)
    {
        m_fCounter = 0;
        // Picks a uniformly random entry. Random.Range with int bounds excludes the upper bound.
        JsonData json = m_dicCurSeRiFu[type][UnityEngine.Random.Range(0, m_dicCurSeRiFu[type].Count)];
        m_strCurTalk = m_bTest ? m_strTestWords : json["Message"].ToString();

        Vector3 lpos = m_labTalk.transform.localPosition;
        // Text longer than 22 characters raises the label to y 43.5 instead of 33, presumably to
        // fit a second line.
        lpos.y = m_strCurTalk.Length > 22 ? 43.5f : 33;
        m_labTalk.transform.localPosition = lpos;

        // Example: CurrentID "3", entry id "5" and Type.Greeting give "PosterGirl/3/3_5_1".
        string path = "PosterGirl/" + CurrentID + "/" + CurrentID + "_" + json["id"].ToString() + "_" + (int)type;
        AudioClip ac = ResourceSystem.Load<AudioClip>(path);
        m_audioPlayer.clip = ac;
        // Without a clip, the time is derived from the text length. Example: 20 characters give
        // 0.1 × 20 + 0.6 = 2.6 s.
        m_fCurSeRiFuTime = ac ? ac.length : (0.1F * m_strCurTalk.Length + 0.6F);
        m_audioPlayer.Play();

        // An empty line plays its audio but never opens the bubble.
        if (m_strCurTalk.Length > 0)
            StartCoroutine(YourWifeTalk());
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Types one character every 0.1 s, subtracting 0.1 from the remaining time each step. Example:
    /// a 2.6 s line of 20 characters leaves 0.6 s for YourWifeTalkOver.
    /// </summary>
    private System.Collections.IEnumerator YourWifeTalk()
    {
        m_labTalk.text = string.Empty;
        PanelOpening = IsTalking = true;

        for (int i = 0, j = m_strCurTalk.Length; i < j; ++i)
        {
            m_labTalk.text += m_strCurTalk[i];
            yield return new WaitForSeconds(0.1F);
            m_fCurSeRiFuTime -= 0.1F;
        }

        StartCoroutine(YourWifeTalkOver());
    }

    /// <summary>
    /// IsTalking is cleared immediately, so a click during the final wait starts a new line instead
    /// of skipping.
    /// </summary>
    private System.Collections.IEnumerator YourWifeTalkOver()
    {
        IsTalking = false;

        if (m_fCurSeRiFuTime > 0)
            yield return new WaitForSeconds(m_fCurSeRiFuTime);

        m_fCurSeRiFuTime = 0;
        PanelOpening = false;
    }

    #endregion

    private void FixedUpdate()
    {
        // The counter runs on every step. It resets, and forgives the clicks, only once it passes
        // the idle time with at least one click counted.
        if((m_fCounter += Time.fixedDeltaTime) > m_fIdelTime && m_nClickCount > 0)
        {
            m_fCounter = m_nClickCount = 0;
            m_fIdelTime = UnityEngine.Random.Range(90f, 120f);
        }

        // Does nothing while Operating or before a picture loads. Otherwise it hides the character
        // during any guide and shows it again afterwards.
        if (Operating || !m_bLoaded)
            return;
        else if (Singleton<GuideSystem>.Instance.InAnyGuide)
        {
            if (Show)
                Show = false;
        }
        else if (!Show)
            Show = true;
    }

    public void ResetClickCount()
    {
        m_nClickCount = 0;
    }

    /// <summary>
    /// Starts the bubble's scale-down tween and lets the next click start a new line.
    /// </summary>
    public void CloseTalk()
    {
        PanelOpening = IsTalking = false;
    }
}
