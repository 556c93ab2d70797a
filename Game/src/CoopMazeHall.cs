using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class CoopMazeHall : UILayer {
    public UILabel briefName;
    public UILabel briefDesc;
    public UILabel briefExp;
    public UITexture breifAwardCard;
    public GameObject Hall;
    public GameObject Room;
    public GameObject BottomBar;
    public ChatHints objChatHints;
    private UIButton buttonJoin;
    private UIButton buttonFight;
    private UIButton buttonInvite;
    private UIButton buttonKick;
    private UIDraggablePanel PartyPanel;
    private UIDraggablePanel MemberPanel;
    private UIGrid PartyGrid;
    private UIGrid MemberGrid;
    private GameObject PartyItemPrefab;
    private GameObject MemberItemPrefab;
    /// <summary>
    /// Response of the Show request. hall and user read "portal" and "userinfo" from it, so nothing
    /// may use them until Init has stored this.
    /// </summary>
    private JsonData data;

    /// <summary>
    /// Party rows keyed by room id. Dictionary.Add throws on a repeated key, so a room id must not
    /// already be present when a row is added.
    /// </summary>
    private Dictionary<int, CoopMazeHallPartyItem> partyList = new Dictionary<int, CoopMazeHallPartyItem>();
    /// <summary>
    /// Member rows keyed by uid. A uid that is already present makes Add throw, and the view only
    /// clears this when it leaves a room.
    /// </summary>
    private Dictionary<string, CoopMazeHallMemberItem> memberList = new Dictionary<string, CoopMazeHallMemberItem>();

    /// <summary>
    /// Holds a room join requested through Join until the hall's room list can confirm it. An id of
    /// -1 means no join is waiting. pending stays true until a room list has been checked.
    /// needBackward is set when Join had to load the hall first, so a failure closes the window.
    /// </summary>
    public struct PendingRoom {       
        public int id;
        public string masterUid;
        public bool pending;
        public bool needBackward;
        public void Reset() {
            id = -1; masterUid = string.Empty; pending = false; needBackward = false;
        }
    }

    public PendingRoom pendingRoom;

    /// <summary>
    /// Init replaces "portal" with the tower entry whose id matches the requested hall, so this
    /// reads that tower.
    /// </summary>
    private JsonData hall { get { return data["portal"]; } }
    private JsonData user { get { return data["userinfo"]; } }
    public bool inHall { get; protected set; }
    /// <summary>
    /// JsonData is first converted to int and then narrowed to short, which is the width the
    /// message requests take.
    /// </summary>
    public short hallId { get { return (short)(int)this.hall["id"]; } }
    public int currRoomId { get; protected set; }
    /// <summary>
    /// The getter reads Room's active state, and the setter stores nothing else. Setting it shows
    /// exactly one of Hall or Room, switches the chat hint mode and shuts the chat UI.
    /// </summary>
    public bool inRoom {
        get { return Room.activeSelf; }
        protected set {
            Hall.SetActive(!value);
            Room.SetActive(value);
            objChatHints.Mode = value ? "CoopMaze" : string.Empty;
            ChatUI.Shutdown();
        }
    }

    /// <summary>
    /// Returns the local player's row, found by UID. It is null outside a room or before that row
    /// has been added.
    /// </summary>
    public CoopMazeHallMemberItem myself {
        get
        {
            if(!inRoom)
                return null;
            CoopMazeHallMemberItem myself;
            if (memberList.TryGetValue(UserData.Instance.Info.UID, out myself))
                return myself;
            return null;
        }
    }
    /// <summary>
    /// Returns the first row flagged isMaster, or null when no row has that flag or the view is not
    /// in a room.
    /// </summary>
    public CoopMazeHallMemberItem master {
        get
        {
            if(!inRoom)
                return null;
            foreach(var member in memberList) {
                if(member.Value.isMaster)
                    return member.Value;
            }
            return null;
        }
    }

    public CoopMazeHallPartyItem selectedParty { get; protected set; }
    public CoopMazeHallMemberItem selectedMember { get; protected set; }

    /// <summary>
    /// Set when a create request is sent and cleared by its ack or by the 15-second timeout. A
    /// create ack that arrives while this is false is ignored.
    /// </summary>
    private bool pendingCreate = false;
    /// <summary>
    /// Join condition chosen in the create dialog (button index minus one). It is sent with
    /// invites.
    /// </summary>
    private int JoinCnd;
    private bool pendingJoin = false;

    /// <summary>
    /// Button lookups use fixed child paths. Each panel and grid is the first one found under Hall
    /// or Room. The first child of each grid serves as the template that is cloned for rows.
    /// startLoading keeps the loading state up until Init reports OnLoadOK.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op) {

        buttonJoin = Hall.transform.Find("RightButton/ButtonJoin").GetComponent<UIButton>();
        buttonJoin.isEnabled = false;
        buttonFight = Room.transform.Find("RightButton/ButtonFight").GetComponent<UIButton>();
        buttonInvite = Room.transform.Find("RightButton/ButtonInvite").GetComponent<UIButton>();
        buttonKick = Room.transform.Find("RightButton/ButtonKick").GetComponent<UIButton>();
        buttonKick.isEnabled = false;

        PartyPanel = Hall.GetComponentInChildren<UIDraggablePanel>();
        MemberPanel = Room.GetComponentInChildren<UIDraggablePanel>();
        PartyGrid = Hall.GetComponentInChildren<UIGrid>();
        MemberGrid = Room.GetComponentInChildren<UIGrid>();
        PartyItemPrefab = PartyGrid.transform.GetChild(0).gameObject;
        MemberItemPrefab = MemberGrid.transform.GetChild(0).gameObject;

        // Starts with no pending join and the Hall panel showing.
        pendingRoom.Reset();
        inRoom = false;

        op.startLoading = true;
    }

    /// <summary>
    /// Loads hall data, validates that the hall is open and unlocked, fills the brief panel, and
    /// then asks to enter the hall. Every failure path backs the window out and calls LeaveHall.
    /// The hall-entry reply continues the flow in OnAckEnterCoopMazeHall.
    /// </summary>
    public void Init(int hallId) {
        GameServer.Instance.Request("towerdup.php?do=Show", null, delegate(GameServer.Response response) {
            if(!response.Success) {
                UISystem.Instance.OnWindowLoadFailedAndBackward(this);
                this.LeaveHall();
                return;
            }
            this.data = response.Data;

            if(this.data["isOpen"].Equals(false)) {
                UISystem.Instance.OnWindowLoadFailedAndBackward(this);
                this.LeaveHall();
                GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_notOpened");
                return;
            }
            // Does not break, so if several towers match, the last match becomes the portal.
            for(int i = 0; i < data["towers"].Count; i++) {
                if(data["towers"][i]["id"].Equals(hallId))
                    data["portal"] = data["towers"][i];
            }
            if(hall == null || hall["islock"].Equals(0)) {
                UISystem.Instance.OnWindowLoadFailedAndBackward(this);
                this.LeaveHall();
                GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed3");
                return;
            }

            // An empty legion name is replaced by the text "null", which later goes into invite
            // links.
            if(string.IsNullOrEmpty(this.data["userinfo"]["legionName"].ToString()))
                this.data["userinfo"]["legionName"] = "null";

            briefName.text = this.hall["name"].ToString();
            briefDesc.text = this.hall["desc"].ToString();
            NGUITools.AddWidgetCollider(briefDesc.gameObject);
            briefExp.text = this.hall["passexp"].ToString();
            // Fixed card id whose head image is loaded asynchronously into the award texture.
            const string AwardCardID = "6002";
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(AwardCardID), (asset) => {
                breifAwardCard.mainTexture = asset as Texture;
            });

            UISystem.Instance.OnLoadOK(this.gameObject);

            // A join is waiting from Join. A 15-second countdown is shown, and its timeout backs
            // out (if needed), clears the pending join and reports the failure.
            // OnAckRoomListInHall or OnAckJoinRoom close the loading when a reply comes first.
            if(pendingRoom.id >= 0) {
                UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer) {
                    var loadingLayer = layer.GetComponent<RealtimeBattleLoading>();
                    loadingLayer.Init("ui_coopmaze_tryJoining", 15.0f, () => { 
                        if(pendingRoom.needBackward) {
                            UISystem.Instance.Backward(this.gameObject);
                            LeaveHall();
                        }
                        pendingRoom.Reset();
                        GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed5");
                    });
                }
                );
            }

            CoopMazeMessageParser.RequestEnterCoopMazeHall((short)(int)this.hall["id"]);
        });
    }

    /// <summary>
    /// Records the requested room in pendingRoom and then takes one of three paths. With no data
    /// yet, it runs Init and marks needBackward. In a different hall, it runs Init again. In the
    /// same hall, it re-enters the hall so the next room list triggers the join. Asking for the
    /// room already joined clears the request and returns.
    /// </summary>
    public void Join(int hallId, int roomId, string masterUid) {
        pendingRoom.id = roomId;
        pendingRoom.masterUid = masterUid;
        pendingRoom.pending = true;
        pendingRoom.needBackward = false;

        // first request
        if(this.data == null) {
            pendingRoom.needBackward = true;
            Init(hallId);
            return;
        }

        // requesting, not first
        if(inRoom) {
            // refresh
            if(this.currRoomId == roomId && this.hallId == hallId && this.master.uid == masterUid) {
                pendingRoom.Reset();
                return;
            }

            // Leaves the current room the same way QuitRoomToHall does, minus the hall re-entry,
            // which the later steps handle.
            CoopMazeMessageParser.RequestQuitRoom(currRoomId);
            foreach(var member in memberList) {
                UnityEngine.Object.Destroy(member.Value.gameObject);
            }
            memberList.Clear();
            this.inRoom = false;
            var buttons = BottomBar.GetComponentsInChildren<UIButton>();
            foreach(var button in buttons) {
                button.isEnabled = true;
            }
        }

        // change hall
        if(hallId != this.hallId) {
            // inHall stays false until the new hall's entry ack, so LeaveHall sends no leave
            // request meanwhile.
            inHall = false;
            Init(hallId);
            return;
        }

        // Same 15-second join countdown as in Init. The re-entry below leads to
        // OnAckRoomListInHall, which checks pendingRoom and sends the join.
        UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer) {
            var loadingLayer = layer.GetComponent<RealtimeBattleLoading>();
            loadingLayer.Init("ui_coopmaze_tryJoining", 15.0f, () => { 
                if(pendingRoom.needBackward) {
                    UISystem.Instance.Backward(this.gameObject);
                    LeaveHall();
                }
                pendingRoom.Reset();
                GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed5");
            });
        }
        );
        inHall = false;
        CoopMazeMessageParser.RequestEnterCoopMazeHall(this.hallId);
    }

    /// <summary>
    /// Each frame, for the room master only, enables Fight when every non-master member is ready.
    /// With no other members, allReady stays true and Fight is enabled.
    /// </summary>
    protected void Update() {
        base.Update();

        if(inRoom && this.myself != null && this.myself.isMaster) {
            // update fightButton enable state
            bool allReady = true;
            foreach(var member in memberList) {
                if(member.Value.isMaster) continue;
                allReady = allReady && member.Value.ready;
            }
            buttonFight.isEnabled = allReady;
        }
    }

    /// <summary>
    /// Tells the server to quit the room and destroys all member rows. It then shows the Hall panel
    /// again and re-enables the bottom bar, which readiness had disabled. Finally it re-enters the
    /// hall so a fresh room list arrives.
    /// </summary>
    private void QuitRoomToHall() {
        CoopMazeMessageParser.RequestQuitRoom(currRoomId);
        foreach(var member in memberList) {
            UnityEngine.Object.Destroy(member.Value.gameObject);
        }
        memberList.Clear();
        inRoom = false;
        var buttons = BottomBar.GetComponentsInChildren<UIButton>();
        foreach(var button in buttons) {
            button.isEnabled = true;
        }
        inHall = false;
        CoopMazeMessageParser.RequestEnterCoopMazeHall(hallId);
    }

    /// <summary>
    /// In a room, Escape asks for confirmation before quitting. In the hall, it closes the window
    /// and leaves the hall.
    /// </summary>
    public override void OnEscape() {
        if(inRoom) {
            OnClickQuitRoom();
        }
        else {
            UISystem.Instance.Backward(this.gameObject);
            LeaveHall();
        }
    }

    /// <summary>
    /// Status 2 shows a message and closes the window. Any other status marks the hall as entered,
    /// and every status except 1 also requests the room list.
    /// </summary>
    public void OnAckEnterCoopMazeHall(short status) {
        if(status == 2) {
            GameClient.Instance.PopGeneralMessageBox("passport_61103", string.Empty, delegate (int ret) {
                UISystem.Instance.Backward(this.gameObject);
            });
        }
        else {
            inHall = true;
            if(status != 1) {
                CoopMazeMessageParser.RequestRoomListInHall((short)(int)this.hall["id"]);
            }
        }
    }

    /// <summary>
    /// Rebuilds every party row from the list. DestroyImmediate is used because Destroy is deferred
    /// to the end of the frame, so the old rows would still be children when Reposition runs.
    /// Selection is cleared because the old rows are gone.
    /// </summary>
    void OnAckRoomListInHall(CoopMazeMessageParser.RoomInfo[] rooms) {
        if(partyList.Count > 0) {
            foreach(var party in partyList) {
                UnityEngine.Object.DestroyImmediate(party.Value.gameObject);
            }
            partyList.Clear();
        }
        for(int i = 0; i < rooms.Length; i++) {            
            CoopMazeHallPartyItem partyItem = UnityEngine.Object.Instantiate(PartyItemPrefab).AddComponent<CoopMazeHallPartyItem>();
            partyItem.name = "Party " + i;
            partyItem.gameObject.SetActive(true);
            partyItem.transform.parent = PartyGrid.transform;
            partyItem.transform.localScale = Vector3.one;
            partyItem.transform.localPosition = Vector3.zero;
            partyItem.Init(rooms[i]);
            partyList.Add(partyItem.id, partyItem);
        }
        PartyGrid.Reposition();
        PartyPanel.ResetPosition();
        OnSelectParty(null);

        if(inRoom)
            return;
        
        // Runs once per Join. The room must be in the list and led by the same master uid as
        // requested, otherwise the join fails with joinRoomFailed5 and, if needBackward is set,
        // the window closes.
        if(pendingRoom.id >= 0 && pendingRoom.pending ) {
            pendingRoom.pending = false;
            if(!partyList.ContainsKey(pendingRoom.id) || partyList[pendingRoom.id].info.uid != pendingRoom.masterUid) {
                UISystem.Instance.OnLoadOK(this.gameObject);
                if(pendingRoom.needBackward) {
                    UISystem.Instance.Backward(this.gameObject);
                    LeaveHall();
                }
                pendingRoom.Reset();
                GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed5");
                return;
            }

            // The reply arrives in OnAckJoinRoom, where pendingRoom.id >= 0 lets it through.
            CoopMazeMessageParser.RequestJoinRoom(hallId, pendingRoom.id, this.user);
        }
    }

    /// <summary>
    /// Appends a single room without rebuilding. The row name takes the current count, so with 4
    /// rows the new one is "Party 4".
    /// </summary>
    void OnNewRoomNotify(CoopMazeMessageParser.RoomInfo room) {
        CoopMazeHallPartyItem partyItem = UnityEngine.Object.Instantiate(PartyItemPrefab).AddComponent<CoopMazeHallPartyItem>();
        partyItem.name = "Party " + partyList.Count;
        partyItem.gameObject.SetActive(true);
        partyItem.transform.parent = PartyGrid.transform;
        partyItem.transform.localScale = Vector3.one;
        partyItem.transform.localPosition = Vector3.zero;
        partyItem.Init(room);
        partyList.Add(partyItem.id, partyItem);
        PartyGrid.Reposition();
    }

    void OnRoomMembersChangeNotify(CoopMazeMessageParser.RoomInfo room) {
        CoopMazeHallPartyItem item;
        if(!partyList.TryGetValue(room.roomId, out item))
            return;
        item.ChangeNumber(room.members);
    }

    /// <summary>
    /// Any status change removes the room from the list. A selected room is deselected first, so
    /// Join is disabled.
    /// </summary>
    void OnRoomStatusChangeNotify(CoopMazeMessageParser.RoomInfo room) {
        CoopMazeHallPartyItem item;
        if(!partyList.TryGetValue(room.roomId, out item))
            return;
        if(item == selectedParty)
            OnSelectParty(null);
        partyList.Remove(item.id);
        UnityEngine.Object.DestroyImmediate(item.gameObject);
        PartyGrid.Reposition();
    }

    /// <summary>
    /// Only acts while a create request is pending. Status 1 means success. Any other status picks
    /// a message by suffix, so status 3 shows "ui_coopmaze_createRoomFailed3". On success the Room
    /// panel shows the master-only buttons and the local player's row is built locally as master.
    /// </summary>
    void OnAckCreateRoom(CoopMazeMessageParser.RoomInfo room) {
        if(!pendingCreate)
            return;
        pendingCreate = false;
        UISystem.Instance.OnLoadOK(this.gameObject);
        if(room.status != 1) {
            GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_createRoomFailed" + room.status);
            return;
        }

        this.currRoomId = room.roomId;
        inRoom = true;
        buttonFight.gameObject.SetActive(true);
        buttonInvite.gameObject.SetActive(true);
        buttonKick.gameObject.SetActive(true);
        // Kick stays disabled until a non-master member is selected.
        buttonKick.isEnabled = false;

        CoopMazeMessageParser.MemberInfo itemInfo = new CoopMazeMessageParser.MemberInfo();
        itemInfo.uid = UserData.Instance.Info.UID;
        itemInfo.nick = UserData.Instance.Info.NickName;
        itemInfo.level = (short)UserData.Instance.Info.Level;
        // int.Parse throws FormatException if the stored avatar is not numeric.
        itemInfo.avatar = int.Parse(UserData.Instance.Info.Avatar);
        itemInfo.proficient = (short)(int)user["proficient"];
        itemInfo.sex = (short)UserData.Instance.Info.Sex;
        itemInfo.master = 1;

        CoopMazeHallMemberItem memberItem = UnityEngine.Object.Instantiate(MemberItemPrefab).AddComponent<CoopMazeHallMemberItem>();
        memberItem.name = "Member 0";
        memberItem.gameObject.SetActive(true);
        memberItem.transform.parent = MemberGrid.transform;
        memberItem.transform.localScale = Vector3.one;
        memberItem.transform.localPosition = Vector3.zero;
        memberItem.Init(itemInfo);
        memberList.Add(memberItem.uid, memberItem);
        if(memberItem.isMyself)
            OnSelectMember(memberItem, true);
        MemberGrid.Reposition();
        MemberPanel.ResetPosition();
    }

    /// <summary>
    /// Accepted when either a manual join or a Join-requested room is outstanding. backwardOnFail
    /// is read before Reset, since Reset clears needBackward. A joiner is not master, so Fight,
    /// Invite and Kick are hidden.
    /// </summary>
    void OnAckJoinRoom(CoopMazeMessageParser.RoomInfo room) {
        if(!pendingJoin && pendingRoom.id < 0)
            return;
        bool backwardOnFail = pendingRoom.id >= 0 && pendingRoom.needBackward;
        pendingRoom.Reset();
        pendingJoin = false;
        UISystem.Instance.OnLoadOK(this.gameObject);
        if(room.status != 1) {
            if(backwardOnFail) {
                pendingRoom.Reset();
                UISystem.Instance.Backward(this.gameObject);
                LeaveHall();
            }
            GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed" + room.status);
            return;
        }
        this.currRoomId = room.roomId;
        inRoom = true;
        buttonFight.gameObject.SetActive(false);
        buttonInvite.gameObject.SetActive(false);
        buttonKick.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds the master row first, named "Member 0", so it heads the grid. The loop then skips
    /// entries with master == 1 so the master is not added twice. Each row for the local player is
    /// auto-selected with isInit so no master check applies.
    /// </summary>
    void OnMemberListNotify(CoopMazeMessageParser.MemberInfo[] members) {
        CoopMazeMessageParser.MemberInfo master = new CoopMazeMessageParser.MemberInfo();
        foreach(var member in members) {
            if(member.master == 1)
                master = member;
        }

        CoopMazeHallMemberItem memberItem = UnityEngine.Object.Instantiate(MemberItemPrefab).AddComponent<CoopMazeHallMemberItem>();
        memberItem.name = "Member 0";
        memberItem.gameObject.SetActive(true);
        memberItem.transform.parent = MemberGrid.transform;
        memberItem.transform.localScale = Vector3.one;
        memberItem.transform.localPosition = Vector3.zero;
        memberItem.Init(master);
        memberList.Add(memberItem.uid, memberItem);
        if(memberItem.isMyself)
            OnSelectMember(memberItem, true);

        for(int i = 0; i < members.Length; i++) {
            if(members[i].master == 1)
                continue;
            
            memberItem = UnityEngine.Object.Instantiate(MemberItemPrefab).AddComponent<CoopMazeHallMemberItem>();
            // Uses the count before Add, so with the master present the next rows are "Member 1",
            // "Member 2", and so on.
            memberItem.name = "Member " + (memberList.Count);
            memberItem.gameObject.SetActive(true);
            memberItem.transform.parent = MemberGrid.transform;
            memberItem.transform.localScale = Vector3.one;
            memberItem.transform.localPosition = Vector3.zero;
            memberItem.Init(members[i]);
            memberList.Add(memberItem.uid, memberItem);
            if(memberItem.isMyself)
                OnSelectMember(memberItem, true);
        }
        MemberGrid.Reposition();
        MemberPanel.ResetPosition();
    }

    /// <summary>
    /// Appends one member row, auto-selecting it if it is the local player.
    /// </summary>
    void OnMemberJoinNotify(CoopMazeMessageParser.MemberInfo info) {
        CoopMazeHallMemberItem memberItem = UnityEngine.Object.Instantiate(MemberItemPrefab).AddComponent<CoopMazeHallMemberItem>();
        memberItem.name = "Member " + (memberList.Count);
        memberItem.gameObject.SetActive(true);
        memberItem.transform.parent = MemberGrid.transform;
        memberItem.transform.localScale = Vector3.one;
        memberItem.transform.localPosition = Vector3.zero;
        memberItem.Init(info);
        memberList.Add(memberItem.uid, memberItem);
        if(memberItem.isMyself)
            OnSelectMember(memberItem, true);
        MemberGrid.Reposition();
    }
    /// <summary>
    /// If the leaving member is the master, the room is treated as dismissed and the view returns
    /// to the hall after the message box. Otherwise only that row is removed, with its selection
    /// cleared first.
    /// </summary>
    void OnMemberQuitNotify(CoopMazeMessageParser.MemberInfo info) {
        CoopMazeHallMemberItem item;
        if(!memberList.TryGetValue(info.uid, out item))
            return;
        if(item.isMaster) {
            GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_roomDismissed", string.Empty, delegate(int ret) {
                QuitRoomToHall();
            });
        }
        else {
            if(item == selectedMember)
                OnSelectMember(null);
            memberList.Remove(item.uid);
            UnityEngine.Object.DestroyImmediate(item.gameObject);
            MemberGrid.Reposition();
        }
    }

    /// <summary>
    /// The removed row is the current selectedMember, not one named in the ack. The selection must
    /// therefore stay on the kicked member between OnClickKick and this reply.
    /// </summary>
    void OnAckKickMember(short status) {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if(status != 1) {
            GameClient.Instance.PopGeneralMessageBox("passport_61103");
            return;
        }
        CoopMazeHallMemberItem item = selectedMember;
        OnSelectMember(null);
        memberList.Remove(item.uid);
        UnityEngine.Object.DestroyImmediate(item.gameObject);
        MemberGrid.Reposition();
    }

    /// <summary>
    /// Being kicked yourself sends you back to the hall after a message box. A kick of another
    /// member just removes that row.
    /// </summary>
    void OnMemberKickedNotify(CoopMazeMessageParser.MemberInfo info) {
        CoopMazeHallMemberItem item;
        if(!memberList.TryGetValue(info.uid, out item))
            return;
        if(item.uid == UserData.Instance.Info.UID) {
            GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_beKicked", string.Empty, delegate(int ret) {
                QuitRoomToHall();
            });
        }
        else {
            if(item == selectedMember)
                OnSelectMember(null);
            memberList.Remove(item.uid);
            UnityEngine.Object.DestroyImmediate(item.gameObject);
            MemberGrid.Reposition();
        }
    }

    /// <summary>
    /// Copies the new status onto the row. For the local player it also starts the row's cooldown
    /// and disables every bottom-bar button while ready, re-enabling them when not ready.
    /// </summary>
    void OnMemberPrepairedNotify(CoopMazeMessageParser.MemberInfo info) {
        CoopMazeHallMemberItem item;
        if(!memberList.TryGetValue(info.uid, out item))
            return;
        item.status = info.status;
        if(item.isMyself) {
            item.CoolDown();
            var buttons = BottomBar.GetComponentsInChildren<UIButton>();
            foreach(var button in buttons) {
                button.isEnabled = !myself.ready;
            }
        }
    }

    /// <summary>
    /// Sends a leave request only after the hall entry has been acknowledged.
    /// </summary>
    void LeaveHall() {
        if(inHall)
            CoopMazeMessageParser.RequestLeaveCoopMazeHall(this.hallId);
        ChatUI.Shutdown();
    }

    // button callback
    void OnClickCreateParty() {
        if(inRoom)
            return;

        UISystem.Instance.CreateMessageBox("GUI/CoopMaze/CoopMazeCreateRoomMessageBox", delegate(UIMessageBox layer) {            
            var messageBox = layer as CoopMazeThreeButtonMessageBox;
            layer.SetCallback(delegate(int ret) {
                if(ret == 0)
                    return;
                this.pendingCreate = true;
                this.JoinCnd = ret - 1;
                UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer2) {
                    var loadingLayer = layer2.GetComponent<RealtimeBattleLoading>();
                    loadingLayer.Init("ui_coopmaze_tryCreating", 15.0f, () => { pendingCreate = false; GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_createRoomFailed2"); });
                }
                );
                CoopMazeMessageParser.RequestCreateRoom(this.hallId, (short)(ret-1), this.user);     
            });
            
        }
        );        
    }
    /// <summary>
    /// Passing null clears the selection and disables Join. A non-null item is highlighted and
    /// enables Join.
    /// </summary>
    void OnSelectParty(CoopMazeHallPartyItem item) {
        if(selectedParty != null)
            selectedParty.selected = false;
        selectedParty = item;
        buttonJoin.isEnabled = selectedParty != null;
        if(selectedParty != null)
            selectedParty.selected = true;
    }
    void OnSelectMember(CoopMazeHallMemberItem item) {
        OnSelectMember(item, false);
    }
    /// <summary>
    /// Manual selections only work for the room master. isInit skips that check so a player's own
    /// row can be selected when it is created. Kick is enabled only for a non-master selection.
    /// Reselecting the same row does nothing.
    /// </summary>
    void OnSelectMember(CoopMazeHallMemberItem item, bool isInit) {
        if(!isInit) {
            // Uses Unity's object truth test, so a missing or destroyed row counts as false.
            if(!myself || !myself.isMaster)
                return;
        }
        if(selectedMember == item)
            return;
        if(selectedMember != null)
            selectedMember.selected = false;
        selectedMember = item;
        buttonKick.isEnabled = item != null && !item.isMaster;
        if(selectedMember != null)
            selectedMember.selected = true;
    }

    /// <summary>
    /// Requires a selected room while not in a room. pendingJoin lets OnAckJoinRoom act, and the
    /// 15-second timeout clears it.
    /// </summary>
    void OnClickJoinParty() {
        if(inRoom || selectedParty == null)
            return;
        pendingJoin = true;
        UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer2) {
            var loadingLayer = layer2.GetComponent<RealtimeBattleLoading>();
            loadingLayer.Init("ui_coopmaze_tryJoining", 15.0f, () => { pendingJoin = false; GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed5"); });
        }
        );
        CoopMazeMessageParser.RequestJoinRoom(this.hallId, selectedParty.id, this.user);
    }

    /// <summary>
    /// Joins the first room found that has fewer than 3 members and is either open to all legions
    /// or in the player's legion. If none qualifies, it shows noJoinable.
    /// </summary>
    void OnClickQuickJoin() {
        if(inRoom)
            return;
        foreach(var party in partyList) {
            if(party.Value.info.members >= 3)
                continue;
            if(party.Value.sameLegion && !user["legionId"].Equals(party.Value.info.legionId))
                continue;
            pendingJoin = true;
            UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer2) {
                var loadingLayer = layer2.GetComponent<RealtimeBattleLoading>();
                loadingLayer.Init("ui_coopmaze_tryJoining", 15.0f, () => { 
                    pendingJoin = false; 
                    GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_joinRoomFailed5"); 
                });
            }
            );
            CoopMazeMessageParser.RequestJoinRoom(this.hallId, party.Value.id, this.user);
            return;
        }
        GameClient.Instance.PopGeneralMessageBox("ui_coopmaze_noJoinable"); 
    }

    void OnClickDeck() {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
    }

    void OnClickStore() {
        UISystem.Instance.CreateWindow("GUI/Store/UIStore");
    }

    void OnClickRanks() {
        UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeRankInterface", delegate(UILayer cb) {
            cb.GetComponent<CoopMazeRankInterface>().GetDayRank(hallId);
        });
    }

    /// <summary>
    /// Only the room master can start. A team under 3 members needs confirmation, and button 1
    /// proceeds.
    /// </summary>
    void OnClickFight() {
        if(!inRoom || !myself.isMaster)
            return;
        if(memberList.Count < 3) {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer) {
                var msgbox = layer as Agree_Cancel_MsgBox;
                msgbox.Init("ui_coopmaze_teamNotFull");
                msgbox.SetCallback(delegate(int click) {
                    if(click == 1)
                        StartFight();
                });
            });
        }
        else {
            StartFight();
        }
    }

    /// <summary>
    /// Gets a team id over HTTP and then opens the maze main window. The uids array puts the caller
    /// first. Since only the master gets here, the caller is the master, and skipping isMaster
    /// fills the rest. With 3 members that gives uids[0] as self and slots 1 and 2 as the others.
    /// </summary>
    private void StartFight() {
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm post = new WWWForm();
        post.AddField("did", hallId);
        GameServer.Instance.Request("towerdup.php?do=GetTeamId", post, delegate(GameServer.Response ret) {
            if(!ret.Success) {
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }
            int tid = (int)ret.Data["tid"];
            UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeMain", delegate(UILayer layer) {
                var main = layer as CoopMazeMain;                
                var uids = new string[memberList.Count];
                uids[0] = this.myself.uid;
                int i = 1;
                foreach(var member in memberList) {
                    if(member.Value.isMaster)
                        continue;
                    uids[i++] = member.Key;
                }
                main.Init(this.hall, this.hallId, this.currRoomId, tid, uids);
            });
        });
    }

    /// <summary>
    /// Posts a world-chat link carrying the tower and team data as JSON. Double quotes are swapped
    /// for '@' so the JSON fits inside the quoted href. Invite is disabled and re-enabled through
    /// NextTick with a 10.0 argument.
    /// </summary>
    void OnClickInvite() {
        string text = Common.FillString(LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_inviteMember"), hall["name"].ToString());
        string link = LanguageSystem.Instance.IDTable.GetUIString("ui_coopmaze_clickToJoin");
        JsonData json = new JsonData();
        json["tower"] = this.hall;
        JsonData json2 = new JsonData();
        json2["Id"] = currRoomId;                               // INT
        json2["Uid"] = UserData.Instance.Info.UID;              // STRING
        json2["Uname"] = UserData.Instance.Info.UserName;       // STRING
        // int.Parse throws FormatException if legionId is not numeric.
        json2["LegionID"] = int.Parse(user["legionId"].ToString()); // INT
        json2["LegionName"] = user["legionName"].ToString();    // STRING
        json2["JoinCnd"] = JoinCnd;     // INT
        json["team"] = json2;
        string jsonStr = LitJson.JsonMapper.ToJson(json).Replace("\"", "@");
        string linkText = string.Format("{0}<a href=\"event:teammaze_{1}\"><u>{2}</u></a>", text, jsonStr, link);
        ChatServer.Instance.SendToWorldChannel(linkText);
        buttonInvite.isEnabled = false;
        GameClient.Instance.NextTick(delegate() {
            buttonInvite.isEnabled = true;
        }, 10.0f);
    }

    void OnClickPrepare() {
        // Sends 2 when the local player is ready and 1 when not, so each press toggles readiness.
        CoopMazeMessageParser.RequestPrepairedStatus(myself.ready ? (short)2 : (short)1);
    }

    /// <summary>
    /// The kick reply arrives in OnAckKickMember, which removes whatever is selected at that time.
    /// </summary>
    void OnClickKick() {
        if(!inRoom || selectedMember == null)
            return;
        UISystem.Instance.StartLoading(this.gameObject);
        CoopMazeMessageParser.RequestKickMember(currRoomId, selectedMember.uid);
    }

    /// <summary>
    /// The confirmation text differs for the master (dismiss) and for a member (quit). Any non-zero
    /// answer returns to the hall.
    /// </summary>
    void OnClickQuitRoom() {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer) {
            var msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
            msgbox.Init(myself && myself.isMaster ? "ui_coopmaze_dismiss" : "ui_coopmaze_quitParty");
            msgbox.SetCallback(delegate(int ret) {
                if(ret == 0)
                    return;
                QuitRoomToHall();
            });
        });
    }
}
