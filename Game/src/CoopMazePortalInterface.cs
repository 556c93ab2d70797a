/*
 * Shows the portals of one maze stage and the stage's open periods. OnLoad turns on the loading
 * screen and attaches a Portal component to each of four fixed grid children. Init stores the
 * stage id, requests the stage, fills one Portal per tower in order, and joins the open periods
 * into one label. OnRefresh runs Init again with the stored id. A click on an unlocked portal
 * sends its data to the top window, and OnClickPortal on that window opens the hall for the
 * portal's id.
 */
using UnityEngine;
using System;
using LitJson;

public class CoopMazePortalInterface : UILayer
{
    public UILabel openTimes;
    public string stageId { get; protected set; }

    private JsonData data;
    /// <summary>
    /// The array always has four slots, and slot i belongs to child "Portal i+1".
    /// </summary>
    private Portal[] portals = new Portal[4];

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;

        for (int i = 0; i < 4; i++)
        {
            portals[i] = transform.Find("Content/Grid/Portal " + (i + 1).ToString()).gameObject.AddComponent<Portal>();
        }
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        Init(stageId);
    }

    public void Init(string stageId)
    {
        this.stageId = stageId;
        // The loading screen is started here as well, so that refreshes also show it until the
        // reply arrives.
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("MapStageId", stageId);
        GameServer.Instance.Request("towerdup.php?do=Show", form, (GameServer.Response response) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);
            // Only Success is checked. A failed reply closes the layer.
            if (!response.Success)
            {
                UISystem.Instance.Backward(gameObject);
                return;
            }

            data = response.Data;
            // Towers fill portals in order, so the reply must list no more than four. A portal
            // with no matching entry keeps whatever state it had before.
            for (int i = 0; i < response.Data["towers"].Count; i++)
            {
                portals[i].Init(response.Data["towers"][i]);
            }

            string time=string.Empty;
            for (int i=0;i<response.Data["openPeriod"].Count;i++)
            {
                // Each period is written as "start-end" followed by two spaces, and TrimEnd
                // removes the trailing spaces. Two periods 12:00–13:00 and 20:00–21:00 give
                // "12:00-13:00  20:00-21:00".
                time += response.Data["openPeriod"][i]["start"] + "-" + response.Data["openPeriod"][i]["end"] + "  ";
            }

            openTimes.text = time.TrimEnd(' ');
        });
    }


    public void Backward()
    {
        UISystem.Instance.Backward(gameObject);
    }

    public void OnClickPortal(JsonData portal)
    {
        // The hall is initialised with the portal's id once its window has been created.
        UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeHall", (UILayer layer) =>
        {
            CoopMazeHall hall = layer as CoopMazeHall;
            hall.Init((int)portal["id"]);
        });
    }

    public class Portal : MonoBehaviour
    {
        /// <summary>
        /// The child references are looked up again on every Init.
        /// </summary>
        private UILabel name;
        private StringIDLabel remain;
        private UILabel count;
        private JsonData data;
        private GameObject Lock;

        public int id
        {
            // The id is parsed from the stored data on every read, so it always matches the latest
            // Init.
            get { return int.Parse(data["id"].ToString()); }
        }

        public bool isLock
        {
            // The portal counts as locked when its islock field equals 0.
            get { return data["islock"].Equals(0); }
        }

        public int remainCount
        {
            get { return int.Parse(data["remnum"].ToString()); }
        }

        public void Init(JsonData data)
        {
            UIButton button = transform.Find("Contents").GetComponent<UIButton>();
            name = transform.Find("Contents/Name").GetComponent<UILabel>();
            remain = transform.Find("Remains/Label").GetComponent<StringIDLabel>();
            count = transform.Find("Remains/Count").GetComponent<UILabel>();
            Lock = transform.Find("Contents/Lock").gameObject;
            
            this.data = data;
            name.text = data["name"].ToString();
            // The assignment sets the button's enabled state and the branch then uses that same
            // value. An unlocked portal hides the lock and shows the remaining count. A locked
            // portal shows the lock and the unlock field under the requirement label.
            if (button.isEnabled = !isLock)
            {
                Lock.SetActive(false);
                count.text = remainCount.ToString();
                remain.stringID = "ui_coopmaze_remainingChance";
            }
            else
            {
                Lock.SetActive(true);
                count.text = data["unlock"].ToString();
                remain.stringID = "HD_REQUIREMENT";
            }
        }

        void OnClickItem()
        {
            if (isLock)
                return;
            // The message goes to whichever window is on top. DontRequireReceiver means nothing
            // happens if that window has no OnClickPortal.
            UISystem.Instance.TopWindow.SendMessage("OnClickPortal", data, SendMessageOptions.DontRequireReceiver);
        }
    }
}
