/*
 * Provides an IMGUI developer panel that Toggle creates on a new object, or destroys if one
 * exists. OnGUI draws buttons that post fixed FreshStep values to the game server, clear stored
 * preferences or the asset cache, show the current UID, and start a repeated test purchase loop
 * for a typed UID. TestBuy requests one batch at a time, writes each returned card to log files,
 * and calls itself again from the response callback, using batchCount to decide when to move to
 * the next UID.
 */
using UnityEngine;
using System;
using System.IO;

public class GMTool : MonoBehaviour
{
    public static GMTool instance { get; protected set; }
    string testUid = string.Empty;
    /// <summary>
    /// The number of successful batches bought for the UID currently under test; it sets each
    /// card's position number and the rollover after 30.
    /// </summary>
    int batchCount;

    string payServer = "p1.payserver.example";
    string payUid = string.Empty;
    int payAmount;
    /// <summary>
    /// The static instance is both the on/off state and the handle used to destroy the panel.
    /// </summary>
    public static void Toggle()
    {
        if (instance==null)
        {
            instance = new GameObject().AddComponent<GMTool>();
            DontDestroyOnLoad(instance.gameObject);
        }
        else
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

	void Awake()
	{
        DontDestroyOnLoad(gameObject);
	}

    void OnGUI()
    {
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        // Each button in this row posts a different FreshStep value to the same endpoint and shows
        // a message box only when the request succeeds.
        if (GUILayout.Button("修复战斗"))
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("FreshStep", "1_21");
            GameServer.Instance.Request("user.php?do=EditFresh", wwwForm, (ret) => {
                if (ret.Success)
                {
                    Message("修复战斗成功");
                }
            });
        }
        if (GUILayout.Button("修复卡组"))
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("FreshStep", "2_17");
            GameServer.Instance.Request("user.php?do=EditFresh", wwwForm, (ret) => {
                if (ret.Success)
                {
                    Message("修复卡组成功");
                }
            });
        }
        if (GUILayout.Button("修复符文"))
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("FreshStep", "4_13");
            GameServer.Instance.Request("user.php?do=EditFresh", wwwForm, (ret) => {
                if (ret.Success)
                {
                    Message("修复符文成功");
                }
            });
        }
        if (GUILayout.Button("修复强化"))
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("FreshStep", "3_17");
            GameServer.Instance.Request("user.php?do=EditFresh", wwwForm, (ret) => {
                if (ret.Success)
                {
                    Message("修复强化成功");
                }
            });
        }
        if (GUILayout.Button("修复迷宫"))
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("FreshStep", "7_7");
            GameServer.Instance.Request("user.php?do=EditFresh", wwwForm, (ret) => {
                if (ret.Success)
                {
                    Message("修复迷宫成功");
                }
            });
        }
        GUILayout.EndHorizontal();

        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("清除数据缓存"))
        {
            // Clears all saved PlayerPrefs, saves immediately, and removes the stored passport
            // data.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            UserPassportData.deletePassPort();
        }
        if (GUILayout.Button("清除资源缓存"))
        {
            Caching.CleanCache();
        }
        GUILayout.EndHorizontal();

        GUILayout.Space(20);
        if (UserData.Instance.Info!=null)
        {
            // The field's returned text is discarded, so it always redraws the UID and is
            // effectively display-only.
            GUILayout.TextField("角色Uid " + UserData.Instance.Info.UID);
        }

        GUILayout.Space(20);
        if (GUILayout.Button("测试购买限时包"))
        {
            int uid;
            // The typed UID must parse as an int; otherwise only a console error is logged.
            if(!int.TryParse(testUid, out uid))
            {
                Debug.LogErrorFormat("测试UID: {0} 不是数字", testUid);
            }
            else
            {
                batchCount = 0;
                TestBuy(uid);
            }
        }
        testUid=GUILayout.TextField(testUid);

        GUILayout.Space(20);
        if(GUILayout.Button("GM模拟充值"))
        {
            GMPay();
        }
        GUILayout.Label("服务器");
        payServer=GUILayout.TextField(payServer);
        GUILayout.BeginHorizontal();
        GUILayout.Label("用户id");
        payUid = GUILayout.TextField(payUid);
        GUILayout.Label("充值金额");
        int amount;
        // The field shows the current amount, and only text that parses as an int replaces it, so
        // invalid input keeps the last valid value.
        if (int.TryParse(GUILayout.TextField(payAmount.ToString()), out amount))
            payAmount = amount;
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }

    void Message(string text)
    {
        // Opens the shared message box prefab and fills it with the given text once the layer is
        // created.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
        {
            var msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.Init(String.Empty, "dialog_sclose");
            msgBox.setInfoText(text);
        });
    }

    private void TestBuy(int uid)
    {
        UISystem.Instance.StartLoading(gameObject);
        var wwwForm = new WWWForm();
        wwwForm.AddField("GoodsId", 7);
        wwwForm.AddField("TenTimesBatch", 1);

        // After 30 batches for one UID, the loop moves on to the next UID.
        if (batchCount >= 30)
        {
            uid++;
            batchCount = 0;
        }

        wwwForm.AddField("Uid", uid);
        GameServer.Instance.Request("http://p1.payserver.example/shop_test.php?do=Buy", wwwForm, (ret) =>
        {
            if (ret.Success)
            {
                batchCount++;
                // The response data is an underscore-separated list of card ids.
                var cards = ((string)ret.Data).Split('_');
                for(var i = 0; i < cards.Length; i++)
                {
                    // Each card gets a running position for this UID. For example, with batchCount
                    // 2 and i 3, the position is (2 - 1) * 10 + 3 + 1 = 14.
                    var pos = (batchCount - 1) * 10 +  i + 1;
                    var card = cards[i];
                    var cardData = Singleton<CardDataBase>.Instance.GetCardForID(card);
                    File.AppendAllText("TestBuy.log", string.Format("{0}\t{1}\t{2}\t{3}\n", uid, pos, card, cardData.Star));
                    // When one of these two card ids appears, it is also recorded in the second
                    // log, the batch count resets, the UID advances, and the rest of this batch is
                    // skipped.
                    if(card == "242" || card == "394")
                    {
                        File.AppendAllText("PurchaseDistribute.log", string.Format("{0}\t{1}\t{2}\n", uid, pos, card));
                        batchCount = 0;
                        uid++;
                        break;
                    }
                }
            }
            // Calls itself after every response, whether or not it succeeded, passing the possibly
            // advanced UID, so the loop continues from callback to callback.
            TestBuy(uid);
        });
    }

    private void GMPay()
    {
    }

}
