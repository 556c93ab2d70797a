/*
 * Runs the game's scripted tutorials. At init it builds a table of guides from the player's saved
 * tutorial progress, and each guide is an ordered list of steps. Game code reports GuideEvent
 * values through GuideSystem.OnEvent, which queues them and handles one at a time. The head of the
 * active-guide queue sees each event first; then every idle guide is checked against its start
 * events, its required predecessor and the player level, and eligible ones are queued and the head
 * is activated. A Guide moves through its Step list with StepOver, and each Step shows a dialog or
 * award popup, can pause or drive a UI wrapper, and ends when its finish event arrives. Progress
 * goes to the server through user.php EditFresh requests at save points, at a guide's logic-finish
 * step and, when still needed, after its last step, and is mirrored locally with SetFreshStep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the guide table m_objGuidesData keyed by guide ID, the queue of prepared and running
/// guides, and the pending-event queue. A guide stays in the table until it finishes. Absence from
/// the table is what IsGuideComplete reports as complete, so the table doubles as the record of
/// which prerequisites are met.
/// </summary>
public class GuideSystem : Singleton<GuideSystem>
{
    /// <summary>
    /// Return code shared by Step and Guide methods. None means nothing to report or still waiting.
    /// Active means running or eligible to start. Finish means ended. Guide.OnEvent folds Active
    /// into None, so GuideSystem only reacts to Finish from a running guide.
    /// </summary>
    public enum Result
    {
        None = 0,
        Active = 1,            // process event
        Finish = 2,            // end of this process
    }

    /// <summary>
    /// Pairs a guide event with the wrapper that raised it and a processed flag; the dispatcher
    /// below queues EventInstance objects instead.
    /// </summary>
    public class Event
    {
        public GuideEvent condition;
        public IUIWrapper wrapper;
        public bool processed;
    }

    /// <summary>
    /// Snapshot of one OnEvent call kept in eventQueue. Calls that arrive while another event is
    /// being dispatched are handled afterwards, in arrival order, with their own wrapper.
    /// </summary>
    private class EventInstance
    {
        public GuideEvent condition;
        public IUIWrapper wrapper;
        public EventInstance(GuideEvent condition, IUIWrapper wrapper)
        {
            this.condition = condition;
            this.wrapper = wrapper;
        }
    }

    /// <summary>
    /// One tutorial step. It stays idle until its startCondition arrives, or starts at once when
    /// that is None. Activate then shows its dialog or award popup and may pause the wrapper. When
    /// finishCondition arrives, OnEvent may first post progress to the server, and only after a
    /// successful reply does Stop end the step so the owning Guide moves on. Dialog and popup
    /// callbacks re-send finishCondition through GuideSystem.OnEvent, so closing a popup counts as
    /// the finish event.
    /// </summary>
    public class Step : Dialogue
    {
        /// <summary>
        /// Compared with the saved fresh-step value and with the parent's m_LogicFinish, and sent
        /// in progress strings, so changing it changes which progress is written. Builders number
        /// from 1 and sometimes skip a value.
        /// </summary>
        public int n32Step;   // 本step的ID
        /// <summary>
        /// When true, the finish event first sends an EditFresh request, and the step only ends
        /// after a successful reply re-sends that event.
        /// </summary>
        public bool bEditPoint; // 本步骤是否为存档点
        public string opDialog; // 对话框
        /// <summary>
        /// When true and the parent's control queue is not empty, Activate dequeues one entry and
        /// passes it to the wrapper's Control. Consecutive steps with this flag therefore consume
        /// the queue in order.
        /// </summary>
        public bool bControlUIWrapper;  // 控制窗口显示新内容
        /// <summary>
        /// Parsed JSON whose Cards, Card_Merger, Runes and Coins keys fill the award popup. A
        /// non-null value replaces the dialog, control and auto-stop handling in Activate.
        /// </summary>
        public JsonData localAwards;    // 本地奖励显示
        /// <summary>
        /// Passed to the wrapper's Control on activation when it is not empty and a wrapper is
        /// present, before any queued entry is sent.
        /// </summary>
        public string controlParam;     // 控制参数
        /// <summary>
        /// A step that is entered while waiting for a different event stays idle. The guide then
        /// sits on it until Step.OnEvent sees that event.
        /// </summary>
        public GuideEvent startCondition;   // 开始条件(None为开始直接激活)
        /// <summary>
        /// Set on activation and cleared by Stop. It is also the wrapper passed back whenever a
        /// callback re-sends the finish event.
        /// </summary>
        private IUIWrapper uiWrapper;       // 指向该Step所依赖的窗口
        /// <summary>
        /// Pause is applied in Activate, and the matching Resume in Stop checks this same flag.
        /// </summary>
        public bool bPauseUIonStart = false; // 开始时暂停Wrapper
        public bool bResumeUIonFInish = false;
        
        /// <summary>
        /// True between Activate and Stop. Enter and OnEvent report Finish when Activate has
        /// already stopped the step.
        /// </summary>
        private bool m_bActive = false;
        /// <summary>
        /// Set after a successful save-point reply so that the re-sent finish event skips the
        /// request. GetCurStepReward also reads it.
        /// </summary>
        public bool m_bAwardReceived = false;
        /// <summary>
        /// Owning guide. It supplies the ID used in progress strings, the shared control queue,
        /// m_LogicFinish and m_StepMax.
        /// </summary>
        private Guide m_pobjParent;

		/// <summary>
		/// When not -1, this value replaces n32Step + 1 as the step number sent to the server at a
		/// save point. The local fresh step is still set to n32Step + 1.
		/// </summary>
		public int nEditPoint = -1; // 存档点
        /// <summary>
        /// When not -1, Stop sends this value as LostPoint to user.php?do=EditLostPoint. The reply
        /// is only logged.
        /// </summary>
        public int n32LastPoint = -1;   // 流失点
		/// <summary>
		/// Defaults to Tap. A value of None makes Activate call Stop at once, so the step passes
		/// without waiting.
		/// </summary>
		public GuideEvent finishCondition = GuideEvent.Tap;		// 结束条件

		/// <summary>
		/// Dialog object captured in the creation callback and dropped in Stop.
		/// </summary>
		private GameObject m_objDialog = null;

        /// <summary>
        /// Binds the step to its guide. Builders pass the guide already stored in m_objGuidesData.
        /// </summary>
        public Step(Guide parent) { m_pobjParent = parent; }

        /// <summary>
        /// Called by Guide.StepOver with the event that ended the previous step or started the
        /// guide. The step activates only when startCondition is None or equals that event. For
        /// example, a step with startCondition AttackerCardEnterWait that is entered on a Tap
        /// returns None and waits. Finish means Activate already stopped the step.
        /// </summary>
        public Result Enter(GuideEvent incomingEvent, IUIWrapper wrapper)
        {
            if (startCondition == GuideEvent.None || startCondition == incomingEvent)
            {
                // Activate can clear m_bActive through Stop when finishCondition is None, which is
                // why the flag is read again after the call.
                Activate(wrapper);
                if (m_bActive == false)
                    return Result.Finish;
                else
                    return Result.Active;
            }
            return Result.None;
        }

        /// <summary>
        /// Handles an event for the guide's current step. While idle, it works like a deferred
        /// Enter that only matches startCondition. Once active, only finishCondition matters, and
        /// any other event returns None so the guide stays on this step.
        /// </summary>
        public Result OnEvent(GuideEvent incomingEvent, IUIWrapper wrapper)
        {
            if (!m_bActive)
            {
                // A None startCondition never matches here, because such a step is already
                // activated inside Enter.
                if (incomingEvent == startCondition)
                {
                    Activate(wrapper);
                    if (!m_bActive)
                        return Result.Finish;
                    else
                        return Result.Active;
                }
                return Result.None;
            }
			// 进入Step结束阶段
			if (incomingEvent == finishCondition)
			{
				// Save-point branch. It is taken once per step while the saved fresh step is not
				// past n32Step; guide "5" step 3 is excluded and falls through to the checks
				// below. Returning None keeps the step active and the guide waiting until
				// OnAckEditFreshForAward re-sends the finish event. Example: guide "2" step 9 with
				// nEditPoint -1 posts FreshStep "2_10".
				if (bEditPoint && !m_bAwardReceived && UserData.Instance.Info.GetFreshStep(m_pobjParent.m_strGuideID) <= n32Step && !(m_pobjParent.m_strGuideID == "5" && this.n32Step == 3))
                {
                    WWWForm form = new WWWForm();
					// tID is the step number sent to the server. The initial "0" is always
					// overwritten by one of the two branches below.
					string tID = "0";
					if (nEditPoint == -1)
                    	tID = (n32Step + 1).ToString();
					else
						tID = nEditPoint.ToString();
                    // Uses the format guideID_step, the same form as every EditFresh request in
                    // this class.
                    form.AddField("FreshStep", m_pobjParent.m_strGuideID + "_" + tID);
                    GameServer.Instance.Request("user.php?do=EditFresh", form, OnAckEditFreshForAward);
                    // Loading is closed in OnAckEditFreshForAward whether or not the request
                    // succeeded.
                    UISystem.Instance.StartLoading();
                    return Result.None;
                }
				// Logic-finish branch. When this step's n32Step equals the guide's m_LogicFinish
				// and saved progress is below m_StepMax, the guide is marked finished on the
				// server before the step ends. The remaining steps then play without further
				// writes. Example: guide "4" has m_LogicFinish 9 and m_StepMax 13, so finishing
				// step 9 posts "4_13", and OnFinish later finds nothing to send.
				if (m_pobjParent.m_LogicFinish == n32Step && UserData.Instance.Info.GetFreshStep(m_pobjParent.m_strGuideID) < m_pobjParent.m_StepMax)
				{
					// 本次为逻辑完成判断
					WWWForm form = new WWWForm();
					form.AddField("FreshStep", m_pobjParent.m_strGuideID + "_" + m_pobjParent.m_StepMax);
					UISystem.Instance.StartLoading();
					GameServer.Instance.Request("user.php?do=EditFresh", form, delegate(GameServer.Response res) 
					{
						// On failure the step stays active, and nothing is re-sent until the
						// finish event arrives again.
						UISystem.Instance.OnLoadOK();
						if (!res.Success)
							return;
						// Recording m_StepMax locally makes the progress test above false, so the
						// re-sent event reaches Stop.
						ChangeFreshStep(m_pobjParent.m_StepMax);
						// The finish event goes back through the system queue instead of calling
						// Stop here, so the Guide sees Finish from this step and advances.
						Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
					});
					return Result.None;
				}
				else
				{
					// Normal end: Stop releases the wrapper and the dialog, and Guide.OnEvent then
					// enters the next step with the same event.
					Stop();
					return Result.Finish;
				}
			}
			return Result.None;
        }
        
        /// <summary>
        /// 允许领奖响应
        /// </summary>
        /// <param name="res"></param>
        private void OnAckEditFreshForAward(GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK();
            if (!res.Success)
                return;
            // Setting this flag before re-sending the event stops the save-point branch from
            // firing a second request.
            m_bAwardReceived = true;
            // Local progress becomes n32Step + 1, so a later GetFreshStep(...) <= n32Step check on
            // this step fails.
            ChangeFreshStep(n32Step + 1);

            // Server-granted items are queued as UserCard_ and UserRune_ entries. For example,
            // Cards "4_7" queues UserCard_4 and then UserCard_7. A non-empty queue also stops the
            // next award step from queuing its local entries.
            if (res.Data.Contains("Cards"))
            {
                string[] cardList = res.Data["Cards"].ToString().Split('_');
                for (int i = 0; i < cardList.Length; ++i)
                    m_pobjParent.m_queUIControllList.Enqueue("UserCard_" + cardList[i]);
            }
            if (res.Data.Contains("Runes"))
            {
                string[] runeList = res.Data["Runes"].ToString().Split('_');
                for (int i = 0; i < runeList.Length; ++i)
                    m_pobjParent.m_queUIControllList.Enqueue("UserRune_" + runeList[i]);
            }
            // Re-sending the finish event now reaches the logic-finish check or Stop, because
            // m_bAwardReceived is set.
            Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
        }
        
        /// <summary>
        /// Starts the step. It stores the wrapper and pauses it if requested. It then either shows
        /// an award popup from localAwards or applies control parameters and opens the dialog. Both
        /// the popup and the dialog report back through MessageBoxCallback, which raises the finish
        /// event.
        /// </summary>
        private void Activate(IUIWrapper wrapper)
        {
            m_bActive = true;
            uiWrapper = wrapper;
            
            if (bPauseUIonStart && uiWrapper != null)
                uiWrapper.Pause();
            if (localAwards != null)
            {
                // Local award entries are queued for later wrapper control only when the queue is
                // empty on entry. If a save-point reply has already queued server items, the local
                // ones are shown in the popup but not queued again.
                bool t_bQue = false;
                if (m_pobjParent.m_queUIControllList.Count == 0)
                    t_bQue = true;

                if (localAwards.Contains("Cards"))
                {
                    string[] cardList = localAwards["Cards"].ToString().Split('_');
                    for (int i = 0; i < cardList.Length; ++i)
                    {
                        // Each ID becomes a Card_ID popup entry and, when allowed, is queued as
                        // Card_ID too.
                        BonusShow.AddBonus("Card_" + cardList[i]);
                        if (t_bQue)
                            m_pobjParent.m_queUIControllList.Enqueue("Card_" + cardList[i]);
                    }
                }
                if (localAwards.Contains("Card_Merger"))
                {
                    string[] cardMerger = localAwards["Card_Merger"].ToString().Split('_');
                    // Card_Merger holds an ID and a count joined by '_'. For "5_3", the popup gets
                    // one Cards_5_3 entry and Card_5 is queued three times. The value needs at
                    // least two parts and a numeric count for the indexing and int.Parse to
                    // succeed.
                    BonusShow.AddBonus("Cards_" + cardMerger[0] + "_" + cardMerger[1]);
                    for (int i = 0; i < int.Parse(cardMerger[1].ToString()); ++i)
                    { 
                        if (t_bQue)
                            m_pobjParent.m_queUIControllList.Enqueue("Card_" + cardMerger[0]);
                    }
                    
                }
                if (localAwards.Contains("Runes"))
                {
                    // Runes work like Cards, with Rune_ entries for both the popup and the queue.
                    string[] runeList = localAwards["Runes"].ToString().Split('_');
                    for (int i = 0; i < runeList.Length; ++i)
                    {
                        BonusShow.AddBonus("Rune_" + runeList[i]);
                        if (t_bQue)
                            m_pobjParent.m_queUIControllList.Enqueue("Rune_" + runeList[i]);
                    }
                }
                if (localAwards.Contains("Coins"))
                {
                    // Coins become a single Coins_amount_0 popup entry and are never queued.
                    BonusShow.AddBonus("Coins_" + localAwards["Coins"].ToString() + "_0");
                }
                // The popup's close callback re-sends finishCondition. Every award step built here
                // finishes on Tap.
                BonusShow.Show(MessageBoxCallback);
                // Control is switched back on because the previous step's Stop switched it off.
                UISystem.Instance.EnableControl(true);
            }
            else
            {
                // controlParam is applied before the queued entry, so a step that uses both makes
                // two Control calls in that order.
                if (!string.IsNullOrEmpty(controlParam) && uiWrapper != null)
                    uiWrapper.Control(controlParam);
                // One entry per activation. Guide "3" has four ClickCard steps in a row with this
                // flag, and they take four entries.
                if (bControlUIWrapper && uiWrapper != null && m_pobjParent.m_queUIControllList.Count > 0)
                    uiWrapper.Control(m_pobjParent.m_queUIControllList.Dequeue());

                // A null opDialog means no dialog is created, and input is re-enabled instead.
                if (opDialog != null)
                {
                    // Console mode uses a separate creation call. Both callbacks set up the
                    // StepDialog the same way.
                    if (!GameClient.Instance.ConsoleMode)
                    {
                        UISystem.Instance.CreateDialogGuideBox(opDialog, delegate(StepDialog layer)
                        {
                            // The callback receives the created layer. The step ID, the step
                            // itself and MessageBoxCallback are handed to its StepDialog
                            // component.
                            m_objDialog = layer.gameObject;
                            m_objDialog.GetComponent<StepDialog>().stepId = n32Step.ToString();
                            m_objDialog.GetComponent<StepDialog>().Init(this);
                            m_objDialog.GetComponent<StepDialog>().SetCallback(MessageBoxCallback);
                        });
                    }
                    else
                    {
                        UISystem.Instance.CreateDialogGuideBoxForConsole(opDialog, delegate(StepDialog layer)
                        {
                            m_objDialog = layer.gameObject;
                            m_objDialog.GetComponent<StepDialog>().stepId = n32Step.ToString();
                            m_objDialog.GetComponent<StepDialog>().Init(this);
                            m_objDialog.GetComponent<StepDialog>().SetCallback(MessageBoxCallback);
                        });
                    }
                }
                else
                    UISystem.Instance.EnableControl(true);
				// With no finish event the step ends as soon as it starts, so Enter returns Finish
				// and StepOver moves straight on. Award steps never reach this check.
				if (finishCondition == GuideEvent.None)
					Stop();
            }
        }
        
        /// <summary>
        /// Ignores ret. Any close of the dialog or popup counts as the finish event and goes
        /// through the system queue with the stored wrapper.
        /// </summary>
        private void MessageBoxCallback(int ret)
        {
            Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
        }
        
        /// <summary>
        /// Ends the step. It resumes the wrapper if it was paused, releases it, disables UI
        /// control, removes the guide dialog, reports the lost point if one is set, and raises
        /// OnStep with guideID_step, for example "1_3".
        /// </summary>
        private void Stop()
        {
            m_bActive = false;
            // Resume depends on bPauseUIonStart, so every step that paused its wrapper also
            // resumes it here.
            if (bPauseUIonStart && uiWrapper != null)
                uiWrapper.Resume();
            uiWrapper = null;
            // Control stays off until the next step's Activate, or until GuideSystem turns it on
            // after the guide finishes.
            UISystem.Instance.EnableControl(false);
            
            if (opDialog != null)
            {
                UISystem.Instance.DestroyGuideDialog();
                m_objDialog = null;
            }
            if (n32LastPoint != -1)
            {
                WWWForm form = new WWWForm();
                form.AddField("LostPoint", n32LastPoint.ToString());
                GameServer.Instance.Request("user.php?do=EditLostPoint", form, OnAckLostPoint);
            }
            // Subscribers receive the step key only after the step has fully stopped and reported
            // its lost point.
            if (Singleton<GuideSystem>.Instance.OnStep != null)
                Singleton<GuideSystem>.Instance.OnStep(m_pobjParent.m_strGuideID + "_" + n32Step);
        }
        
        /// <summary>
        /// Only logs; a failed LostPoint request is not retried.
        /// </summary>
        private void OnAckLostPoint(GameServer.Response res)
        {
            DebugLog.Log("Receive Lost Point " + n32LastPoint.ToString());
        }
        
        /// <summary>
        /// Writes local progress only. Server progress changes through the EditFresh requests
        /// above.
        /// </summary>
        public void ChangeFreshStep(int step)
        {
            UserData.Instance.Info.SetFreshStep(m_pobjParent.m_strGuideID, step);
        }
    }

    /// <summary>
    /// An ordered tutorial made of Steps, plus the rules that start it. m_n32CurrStep indexes
    /// m_listSteps from zero, while each step carries its own one-based n32Step. While inactive,
    /// OnEvent only reports eligibility. GuideSystem then marks the guide Prepared, queues it and
    /// calls Activate.
    /// </summary>
    public class Guide
    {
        /// <summary>
        /// Key in m_objGuidesData and prefix of every progress string sent for this guide.
        /// </summary>
        public string m_strGuideID;
        /// <summary>
        /// ID of a guide that must be complete, that is, absent from the table, before this one can
        /// start. Null or empty means no prerequisite.
        /// </summary>
        public string m_strPrevious;
        /// <summary>
        /// Has two roles: the minimum player Level checked in OnEvent, and the sort key in
        /// GuideComparer. Example: guide "5" with 21 cannot start before level 21.
        /// </summary>
        public int m_n32Priority;
        /// <summary>
        /// Window the guide navigates to on activation. Null means the player stays where they are.
        /// </summary>
        public string m_strStartUIPath = null;
        /// <summary>
        /// n32Step at which m_StepMax is written to the server early. The default 0 matches no
        /// step, because builders number from 1.
        /// </summary>
        public int m_LogicFinish = 0;
        /// <summary>
        /// Progress value that marks the guide as finished. Step.OnEvent and OnFinish compare
        /// against it before writing.
        /// </summary>
        public int m_StepMax = 0;
        
        /// <summary>
        /// Zero-based index into m_listSteps. Activate resets it to -1 so that the first StepOver
        /// lands on index 0.
        /// </summary>
        public int m_n32CurrStep;
        public List<Step> m_listSteps = null;
        /// <summary>
        /// True from Activate onward. GuideSystem skips active guides when scanning for new ones.
        /// </summary>
        private bool m_bActive = false;
        /// <summary>
        /// Set while the guide waits in the active queue behind another guide. Activate clears it.
        /// </summary>
        private bool m_bPrepared = false;
        /// <summary>
        /// Events that can start the guide. AddCondition keeps the list free of duplicates.
        /// </summary>
        private List<GuideEvent> m_listStartConditions = new List<GuideEvent>();
        /// <summary>
        /// Shared by all steps. Award steps and save-point replies fill it, and steps with
        /// bControlUIWrapper drain it one entry per activation. Within the Guide it is cleared only
        /// by OnStepError.
        /// </summary>
        public Queue<string> m_queUIControllList = new Queue<string>();


		public bool Active
		{
			get { return m_bActive; }
		}

		public bool Prepared
		{
			get { return m_bPrepared; }
			set { m_bPrepared = value; }
		}

        /// <summary>
        /// Creates the list on first use. Steps play in the order they are added, not by n32Step.
        /// </summary>
        public void AddStep(Step step)
        {
            if (m_listSteps == null)
                m_listSteps = new List<Step>();
            m_listSteps.Add(step);
        }

        /// <summary>
        /// Clears the active and prepared flags, rewinds the step index and empties the control
        /// queue, then asks the system to send the UI back to the root window.
        /// </summary>
        public void OnStepError()
        {
            m_bActive = false;
            m_bPrepared = false;
            m_n32CurrStep = 0;
            m_queUIControllList.Clear();
            Singleton<GuideSystem>.Instance.OnGuideError();
        }

        public void AddCondition(GuideEvent condition)
        {
            if (!m_listStartConditions.Contains(condition))
                m_listStartConditions.Add(condition);
        }

        /// <summary>
        /// Starts the guide from its first step using the event that made it eligible. It then
        /// moves the UI to m_strStartUIPath when one is set. The result is Finish only when every
        /// step ended during entry.
        /// </summary>
        public Result Activate(GuideEvent incomingEvent, IUIWrapper wrapper)
        {
            m_bActive = true;
            m_bPrepared = false;
            m_n32CurrStep = -1;
            // Steps are entered with the starting event, so a first step whose startCondition
            // equals that event activates at once. Result.None, meaning the first step is waiting,
            // still counts as an active guide.
            Result result = StepOver(incomingEvent, wrapper);
            if (result == Result.None) 
                result = Result.Active;
            
            // Navigation runs after the first step is entered. The checks stop at the first that
            // succeeds: the window is already open, going back to it in the stack works, or it is
            // the root after BacktoRoot. Otherwise a new window is created.
            if (!string.IsNullOrEmpty(m_strStartUIPath))
            {
                if (UISystem.Instance.InWindow(m_strStartUIPath))
                    return result;
                if (UISystem.Instance.BackwardTo(m_strStartUIPath) != null)
                    return result;
                // Check if we need return to mainUI
                UISystem.Instance.BacktoRoot();
                if (UISystem.Instance.IsRootWindow(m_strStartUIPath))
                    return result;

                string newWindow = m_strStartUIPath;
                // Paths are normalised to the GUI/ folder; for example,
                // MainInterface/MainInterface opens GUI/MainInterface/MainInterface.
                if (!m_strStartUIPath.StartsWith("GUI/"))
                    newWindow = "GUI/" + newWindow;
                UISystem.Instance.CreateWindow(newWindow);
            }
            else
            {
                // Guide "7" has no start window, so a LoadMap message with argument "2" is sent to
                // the top window instead.
                if (m_strGuideID == "7")
                    UISystem.Instance.TopWindow.SendMessage("LoadMap", "2");
            }
            return result;
        }

        /// <summary>
        /// While inactive, it reports whether the guide may start: the event must be a start
        /// condition, the prerequisite guide must be complete, and the player level must reach
        /// m_n32Priority. While active, it forwards the event to the current step and advances on
        /// Finish.
        /// </summary>
        public Result OnEvent(GuideEvent condition, IUIWrapper wrapper)
        {
            if (!m_bActive)
            {
                if (!m_listStartConditions.Contains(condition))
                    return Result.None;
                if (!string.IsNullOrEmpty(m_strPrevious) && !Singleton<GuideSystem>.Instance.IsGuideComplete(m_strPrevious))
                    return Result.None;
                // m_n32Priority works as a level gate: at Level 6, a guide with priority 7 is not
                // yet eligible.
                if (UserData.Instance.Info.Level < m_n32Priority)
                    return Result.None;
                // Active here only means eligible. GuideSystem starts the guide later through
                // Activate.
                return Result.Active;
            }
            // Only the current step sees the event, so steps later in the list cannot react early.
            Result result = m_listSteps[m_n32CurrStep].OnEvent(condition, wrapper);
            if (result == Result.Finish)
                result = StepOver(condition, wrapper);
            
            // Active is folded into None so that callers act only on Finish.
            if (result == Result.Active)
                result = Result.None;
            
            return result;
        }

        /// <summary>
        /// Advances past finished steps. Each step is entered with the same event, and the loop
        /// continues while Enter reports Finish, meaning the step ended immediately. Running past
        /// the last step calls OnFinish and returns Finish, which makes GuideSystem drop the guide.
        /// </summary>
        private Result StepOver(GuideEvent condition, IUIWrapper wrapper)
        {
            Result result = Result.None;
            do
            {
                ++m_n32CurrStep;
                if (m_n32CurrStep >= m_listSteps.Count)
                {
                    OnFinish();
                    // Guide Over
                    return Result.Finish;
                }
                result = m_listSteps[m_n32CurrStep].Enter(condition, wrapper);
                
            } while (result == Result.Finish);
            return result;
        }

        /// <summary>
        /// Final progress write. If saved progress is still below m_StepMax, it posts
        /// guideID_StepMax and keeps retrying until a request succeeds. Guides whose logic-finish
        /// step already wrote m_StepMax send nothing.
        /// </summary>
        private void OnFinish()
        {
            // ChangeFreshStep uses the parent's ID, so any step would do; the last one is captured
            // for the callback. m_listSteps must not be empty here.
            Step lastStep = m_listSteps[m_listSteps.Count - 1];
            if (UserData.Instance.Info.GetFreshStep(m_strGuideID) < m_StepMax)
            {
                WWWForm form = new WWWForm();
                form.AddField("FreshStep", m_strGuideID + "_" + m_StepMax);
                GameServer.Instance.Request("user.php?do=EditFresh", form, delegate(GameServer.Response res) 
                {
                    if (!res.Success)
                    {
                        DebugLog.Log("EditFresh failed when guide finish! Retry in 3 seconds");
                        // Schedules OnFinish again with NextTick(OnFinish, 3), which the log text
                        // describes as 3 seconds. The retry re-checks progress before sending.
                        GameClient.Instance.NextTick(OnFinish, 3);
                        return;
                    }
                    lastStep.ChangeFreshStep(m_StepMax);
                });
            }
        }
    }

    /// <summary>
    /// Orders guides by ascending m_n32Priority, so lower values come first in the SortList used
    /// for queueing.
    /// </summary>
    private class GuideComparer : IComparer<Guide>
    {
        public int Compare(Guide a, Guide b)
        {
            return a.m_n32Priority - b.m_n32Priority;
        }
    }

    /// <summary>
    /// A guide counts as complete when it is not in the table. It was either never built because
    /// saved progress reached its threshold, or removed after finishing. An ID that never existed
    /// also returns true.
    /// </summary>
    public bool IsGuideComplete(string guideID)
    {
        return !(m_objGuidesData.ContainsKey(guideID));
    }

    /// <summary>
    /// Removing a guide makes it count as complete for every guide that names it in m_strPrevious.
    /// </summary>
    public void RemoveGuide(string id)
    {
        m_objGuidesData.Remove(id);
    }

    /// <summary>
    /// Counts guides that are running or still waiting behind the head.
    /// </summary>
    public bool InAnyGuide
    {
        get { return m_queActiveGuides.Count > 0; }
    }

    /// <summary>
    /// Called from Guide.OnStepError after that guide has reset its own state.
    /// </summary>
    public void OnGuideError()
    {
        UISystem.Instance.BacktoRoot();
    }

    /// <summary>
    /// Set at the end of InitGuideData and cleared by Clear. OnEvent refuses events while it is
    /// false.
    /// </summary>
    private bool m_bInit;
	/// <summary>
	/// Localised NPC names loaded in InitGuideData before any builder runs, because the builders
	/// copy them into step name fields.
	/// </summary>
	private string m_strNpc_Medis;
	private string m_strNpc_Wizard;
	private string m_strNpc_Wolf;
    /// <summary>
    /// Guides still to be completed, keyed by ID. Finished guides are removed in OnEvent.
    /// </summary>
    private Dictionary<string, Guide> m_objGuidesData = new Dictionary<string, Guide>();
    /// <summary>
    /// Head is the running guide. Guides behind it are Prepared and wait their turn.
    /// </summary>
    private Queue<Guide> m_queActiveGuides = new Queue<Guide>();

    /// <summary>
    /// Raised by Step.Stop with the key guideID_step once a step has ended.
    /// </summary>
    public event System.Action<string> OnStep;

    #region GuideSteps

	/// <summary>
	/// Guide "1": 21 steps numbered 1 to 21, matching the m_LogicFinish and m_StepMax of 21 set in
	/// InitGuideData, so finishing step 21 posts "1_21". It starts on EnterMainUI, runs dialogue
	/// lines, waits for the map, stage and battle screens, and inside battle pauses the wrapper for
	/// several explanation steps.
	/// </summary>
	private void BuildGuide_1Data()
	{
	    // step supplies n32Step in sequence. Each AddStep follows its own assignment, since list
	    // order decides play order.
	    int step = 1;
	    GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第一句";
	    // Portrait and name are read from UserData when the guide is built, so later changes only
	    // show after Clear and a new InitGuideData.
	    s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
	    s.leftName = UserData.Instance.Info.NickName;
	    s.opDialog = "Guide/White_Dialog";
	    // Matches the guide's start condition, so this step activates on the same event that
	    // starts the guide.
	    s.startCondition = GuideEvent.EnterMainUI;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);
	    
	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第二句";
	    s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
	    s.leftName = UserData.Instance.Info.NickName;
	    s.opDialog = "Guide/White_Dialog";
	    // None lets this step start as soon as the previous one ends on Tap.
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Map_Dialog";
        s.startCondition = GuideEvent.None;
        // Ends when the map selector screen reports in, rather than on a tap.
        s.finishCondition = GuideEvent.EnterMapSelectorUI;
        // Stop of this step reports lost point 4; the next step reports the same value.
        s.n32LastPoint = 4;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Map_SelectorUI_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterMapUI;
        s.n32LastPoint = 4;
        m_objGuidesData["1"].AddStep(s);

	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第三句";
	    s.leftPerson = "2_0";
	    s.leftName = m_strNpc_Wolf;
	    s.opDialog = "Guide/White_Dialog";
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第四句";
	    s.rightPerson = "1_4";
	    s.rightName = m_strNpc_Wizard;
	    s.opDialog = "Guide/White_Dialog";
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第五句";
	    s.leftPerson = "2_0";
	    s.leftName = m_strNpc_Wolf;
	    s.opDialog = "Guide/White_Dialog";
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第六句";
	    s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
	    s.leftName = UserData.Instance.Info.NickName;
	    s.opDialog = "Guide/White_Dialog";
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

	    s = new GuideSystem.Step(m_objGuidesData["1"]);
	    s.n32Step = step++;
	    s.strId = "战斗引导第七句";
	    s.rightPerson = "1_4";
	    s.rightName = m_strNpc_Wizard;
	    s.opDialog = "Guide/White_Dialog";
	    s.startCondition = GuideEvent.None;
	    s.finishCondition = GuideEvent.Tap;
	    m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickStage1_1";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStageUI;
        // Each of steps 10 and 11 reports its own lost point when it stops.
        s.n32LastPoint = 5;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Battle_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterBattleUI;
        s.n32LastPoint = 6;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide2";
        s.opDialog = "Guide/Battle_Mid_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Pauses the battle wrapper while the explanation is shown; Stop resumes it.
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide3";
        s.opDialog = "Guide/Battle_Card_Dialog";
        // Step 13 is entered on the Tap that ends step 12, so it waits idle until
        // AttackerCardEnterWait arrives.
        s.startCondition = GuideEvent.AttackerCardEnterWait;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide4";
        s.opDialog = "Guide/Battle_Card_Dialog";
        s.startCondition = GuideEvent.AttackerCardWaitReady;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide5";
        s.opDialog = "Guide/Battle_Card1_Dialog";
        s.startCondition = GuideEvent.None;
        // Ends when the waiting card is clicked. The next step is then entered on that click and
        // waits for CardManualEnterBattleArea.
        s.finishCondition = GuideEvent.ClickWaitingCard;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide6";
        s.opDialog = "Guide/Battle_Card2_Dialog";
        s.startCondition = GuideEvent.CardManualEnterBattleArea;
        s.finishCondition = GuideEvent.ClickButtonManualBattle;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide7";
        s.opDialog = "Guide/Battle_Card3_Dialog";
        // Steps 17 to 19 each wait for a different battle event, then pause the wrapper until
        // tapped.
        s.startCondition = GuideEvent.AttackerCardPrepareFight;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide8";
        s.opDialog = "Guide/Battle_Card3_Dialog";
        s.startCondition = GuideEvent.DenfenderHPLost;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide9";
        s.opDialog = "Guide/Battle_Card3_Dialog";
        s.startCondition = GuideEvent.AttackerCardHPLost;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Box";
        s.startCondition = GuideEvent.None;
        // Step 20 shows its dialog right after step 19 and ends on the next AttackerCardWaitReady.
        s.finishCondition = GuideEvent.AttackerCardWaitReady;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide11";
        s.opDialog = "Guide/Battle_Card5_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Step 21 is the guide's m_LogicFinish, so its Tap posts "1_21" before the guide ends.
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);
	}
		
	/// <summary>
	/// Guide "2": 18 steps. Step 9 is a save point and step 10 a local award popup. m_LogicFinish
	/// 16 makes the ClickButtonBack at step 16 post "2_17", and steps 17 and 18 then lead into the
	/// stage and battle screens.
	/// </summary>
	private void BuildGuide_2Data()
	{
		int step = 1;
		GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["2"]);
		s.n32Step = step++;
        s.strId = "卡组引导第一句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Wizard;
        s.opDialog = "Guide/White_Dialog";
		// The guide can start on EnterMainUI or EnterMapUI, but this first step waits for
		// EnterMapUI. A start from the main screen leaves it idle while Guide.Activate opens
		// MapStage/MapUI.
		s.startCondition = GuideEvent.EnterMapUI;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第二句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第三句";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Wizard;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第四句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第五句";
        s.rightPerson = "1_2";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第六句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第七句";
        s.rightPerson = "1_4";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第八句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "卡组引导第九句";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Save point: finishing this step posts "2_10" and waits for the reply before moving on.
        s.bEditPoint = true;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = null;
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Award-only step with no dialog. The Cards value is shown in the popup and is queued as a
        // control entry only when the control queue is empty at activation.
        s.localAwards = JsonMapper.ToObject("{\"Cards\":3}");
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickButtonCardGroup";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardRuneGroup;
        // Steps 11, 12, 15, 17 and 18 report increasing lost points when they stop.
        s.n32LastPoint = 8;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/CardSetting_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterSetCard;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        s.n32LastPoint = 9;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        // Fixed control parameter sent to the wrapper on activation.
        s.controlParam = "EquipCard_31";
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        // Takes the next control-queue entry, filled by step 10's award or by the save-point
        // reply.
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickButtonSave";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardRuneGroup;
        s.n32LastPoint = 10;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Button_Back";
        s.startCondition = GuideEvent.None;
        // Step 16 is m_LogicFinish, so this click posts "2_17" before the step stops.
        s.finishCondition = GuideEvent.ClickButtonBack;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickStage1_2";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStageUI;
        s.n32LastPoint = 11;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Battle_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterBattleUI;
        s.n32LastPoint = 12;
        m_objGuidesData["2"].AddStep(s);
	}

    /// <summary>
    /// 引导3数据
    /// </summary>
    private void BuildGuide_3Data()
    {
        // Guide "3": 18 steps, but IDs run to 19 because the fourth step skips one. Its save point
        // is ID 5 and posts "3_6". The step with ID 18 ends on EnterStrengthResult and, while
        // saved progress is below 17, posts m_StepMax as "3_17".
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.strId = "强化引导第一句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.strId = "强化引导第二句";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.strId = "强化引导第三句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        // This extra increment skips ID 4, so the save-point step below gets n32Step 5.
        step++;
        s.n32Step = step++;
        s.strId = "强化引导第四句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Save point: with nEditPoint -1, finishing it posts "3_6" and records 6 locally.
        s.bEditPoint = true;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = null;
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Award popup with a card, a merged entry and coins. The Card_Merger value queues several
        // identical card entries that the following ClickCard steps pass to the wrapper one per
        // step.
        s.localAwards = JsonMapper.ToObject("{\"Cards\":\"9\",\"Card_Merger\":\"62_4\",\"Coins\":\"1000\"}");
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStrengthRoom;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/StrengthCard_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectTarget";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterSelectInterface;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectCard1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        // Each of these ClickCard steps dequeues one entry, so they follow the award queue order.
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Button_Back";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectMaterial_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterSelectInterface;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectCard1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectCard1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectCard1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_SelectCard1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickCard;
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Button_Back";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Strength_Dialog1";
        s.startCondition = GuideEvent.None;
        // ID 18, the guide's m_LogicFinish; its finish event triggers the early write.
        s.finishCondition = GuideEvent.EnterStrengthResult;
        m_objGuidesData["3"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["3"]);
        s.n32Step = step++;
        s.strId = "强化引导第五句";
        s.leftPerson = "1_1";
        s.leftName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        // The last step is entered on EnterStrengthResult and waits for FinishStrengthCard.
        s.startCondition = GuideEvent.FinishStrengthCard;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["3"].AddStep(s);
    }

    /// <summary>
    /// 引导4数据
    /// </summary>
    private void BuildGuide_4Data()
    {
        // Guide "4": 13 steps numbered 1 to 13. Step 4 is a save point posting "4_5", step 5 shows
        // a local rune award, and step 9 is m_LogicFinish, posting "4_13" when the card and rune
        // group screen reopens.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第一句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第二句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第三句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第四句";
        s.rightPerson = "1_2";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Save point: finishing this step posts "4_5".
        s.bEditPoint = true;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.opDialog = null;
        s.n32Step = step++;
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        // Rune award shown in the popup and queued as a Rune_ entry for step 8's wrapper control.
        s.localAwards = JsonMapper.ToObject("{\"Runes\":11}");
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickButtonMainCardGroup";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardRuneGroup;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickButtonSetRune";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterSetRune;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickRune;
        // Hands the queued rune entry to the wrapper.
        s.bControlUIWrapper = true;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickButtonSave";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardRuneGroup;
        // Step 9, where the guide's m_StepMax is written early.
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第五句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第六句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Rune_Detail_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.ClickRune;
        m_objGuidesData["4"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["4"]);
        s.n32Step = step++;
        s.strId = "符文引导第七句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["4"].AddStep(s);
    }

	/// <summary>
	/// 引导5数据
	/// </summary>
	private void BuildGuide_5Data()
	{
		// Guide "5": 17 steps. Step 3 is flagged as a save point, step 4 shows a local coin award,
		// and step 16 is m_LogicFinish, posting "5_16" when ClickMuseHandleResult arrives.
		int step = 1;
		GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.strId = "冥想引导第一句";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.strId = "冥想引导第二句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.strId = "冥想引导第三句";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
		// bEditPoint is set, but Step.OnEvent skips the request for guide "5" step 3, so a Tap
		// just ends the step.
		s.bEditPoint = true;
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.opDialog = null;		
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		// Coins are shown in the popup only; no control entry is queued.
		s.localAwards = JsonMapper.ToObject("{\"Coins\":6000}");
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.opDialog = "Guide/Dialog_ClickMainMenu";
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.CilckMainMenu;
		// Pauses the wrapper for this step only; Stop resumes it before the next step pauses it
		// again.
		s.bPauseUIonStart = true;
		s.bResumeUIonFInish = false;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.opDialog = "Guide/ClickMuse_Dialog";
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.EnterMuse;
		s.bPauseUIonStart = true;
		s.bResumeUIonFInish = false;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第四句";
		s.rightPerson = "1_0";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		s.bPauseUIonStart = true;
		s.bResumeUIonFInish = false;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.opDialog = "Guide/ClickMuse1_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		// Ends on GetMuseResult instead of a tap.
		s.finishCondition = GuideEvent.GetMuseResult;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第五句";
		s.rightPerson = "1_0";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第六句";
		s.rightPerson = "1_0";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.strId = "冥想引导第七句";
		s.rightPerson = "1_0";
		s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第八句";
		s.rightPerson = "1_0";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.startCondition = GuideEvent.None;
		s.bPauseUIonStart = true;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.opDialog = "Guide/ClickMuse1_Dialog";
		s.startCondition = GuideEvent.None;
		s.bPauseUIonStart = true;
		s.finishCondition = GuideEvent.GetMuseResult;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第九句";
		s.rightPerson = "1_1";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
        s.opDialog = "Guide/ClickMuseHandler_Dialog";
		s.bPauseUIonStart = true;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.ClickButtonMuseHandle;
		m_objGuidesData["5"].AddStep(s);

		// Step 16 has no opDialog, so input is re-enabled on activation instead of showing a
		// dialog. It is also the guide's m_LogicFinish.
		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.ClickMuseHandleResult;
		s.bPauseUIonStart = true;
		m_objGuidesData["5"].AddStep(s);

		s = new GuideSystem.Step(m_objGuidesData["5"]);
		s.n32Step = step++;
		s.strId = "冥想引导第十句";
		s.rightPerson = "1_1";
		s.rightName = m_strNpc_Medis;
		s.opDialog = "Guide/White_Dialog";
		s.startCondition = GuideEvent.None;
		s.finishCondition = GuideEvent.Tap;
		m_objGuidesData["5"].AddStep(s);
	}

    /// <summary>
    /// 碎片引导6
    /// </summary>
    private void BuildGuide_6Data()
    {
        // Guide "6": starts on GetPiece and needs guide "5" to be complete. It has four steps with
        // IDs 1, 2, 3 and 5, and the last is m_LogicFinish.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["6"]);
        s.n32Step = step++;
        s.strId = "碎片引导第一句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.GetPiece;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["6"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["6"]);
        s.n32Step = step++;
        s.opDialog = "Guide/Piece1_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterExchangePieceUI;
        m_objGuidesData["6"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["6"]);
        s.n32Step = step++;
        s.strId = "碎片引导第二句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["6"].AddStep(s);
        // Skips ID 4, so the last step gets 5, the guide's m_LogicFinish.
        step++;

        s = new GuideSystem.Step(m_objGuidesData["6"]);
        s.n32Step = step++;
        s.strId = "碎片引导第三句";
        s.rightPerson = "1_1";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["6"].AddStep(s);
    }

    /// <summary>
    /// 迷宫解锁数据引导7
    /// </summary>
    private void BuildGuide_7Data()
    {
        // Guide "7": starts on MazeStageUnlock after guide "2" is complete. It has six steps with
        // IDs 1 to 5 and 7, and it has no start window, so Guide.Activate sends LoadMap instead.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide4";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.MazeStageUnlock;
        s.finishCondition = GuideEvent.Tap;
        // Stop resumes this wrapper because bPauseUIonStart is set.
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = false;
        m_objGuidesData["7"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide5";
        s.rightPerson = "1_4";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["7"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide6";
        s.opDialog = "Guide/ClickMazeButton_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterMaze;
        m_objGuidesData["7"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide7";
        s.opDialog = "Guide/ClickMazeEntrance_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterMazeEntrance;
        m_objGuidesData["7"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide8";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["7"].AddStep(s);
        // Skips ID 6, so the last step gets 7, the guide's m_LogicFinish.
        step++;

        s = new GuideSystem.Step(m_objGuidesData["7"]);
        s.n32Step = step++;
        s.strId = "mazeGuide9";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["7"].AddStep(s);
    }

    /// <summary>
    /// 迷宫内部引导8
    /// </summary>
    private void BuildGuide_8Data()
    {
        // Guide "8": three dialogue steps after MazeStairsExplore, which can start once guide "7"
        // is complete. Step 3 is m_LogicFinish.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["8"]);
        s.n32Step = step++;
        s.strId = "mazeGuide1";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0":"m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";		
        s.startCondition = GuideEvent.MazeStairsExplore;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["8"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["8"]);
        s.n32Step = step++;
        s.strId = "mazeGuide2";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";		
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["8"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["8"]);
        s.n32Step = step++;
        s.strId = "mazeGuide3";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1":"m_0_1";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";		
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["8"].AddStep(s);
    }
    /// <summary>
    /// 竞技场引导9
    /// </summary>
    private void BuildGuide_9Data()
    {
        // Guide "9": nine steps, gated by level 11 through m_n32Priority. It waits for the arena
        // and rank screens between dialogue lines, and step 9 is m_LogicFinish.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide1";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide2";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide3";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_2" : "m_0_2";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.opDialog = "Guide/ClickArenaButton_Dialog";
        s.startCondition = GuideEvent.None;
        // Ends when the arena screen reports in.
        s.finishCondition = GuideEvent.EnterArena;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide5";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide6";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.opDialog = "Guide/ClickRankButton_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterRankBattleInterface;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide8";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["9"]);
        s.n32Step = step++;
        s.strId = "arenaGuide9";
        s.rightPerson = "1_0";
        s.rightName = m_strNpc_Medis;
        s.opDialog = "Guide/White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["9"].AddStep(s);
    }
    /// <summary>
    /// 体力引导10
    /// </summary>
    private void BuildGuide_10Data()
    {
        // Guide "10": four steps started by LackOfCost once guide "2" is complete. Step 4 is
        // m_LogicFinish.
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["10"]);
        s.n32Step = step++;
        s.strId = "cost引导第一句";
        s.opDialog = "Guide/Cost1_Dialog";
        s.startCondition = GuideEvent.LackOfCost;
        s.finishCondition = GuideEvent.Tap;
        // Step 1 pauses the wrapper and resumes it when it stops; the later steps leave it
        // running.
        s.bPauseUIonStart = true;
        m_objGuidesData["10"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["10"]);
        s.n32Step = step++;
        s.strId = "cost引导第二句";
        s.opDialog = "Guide/Cost2_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["10"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["10"]);
        s.n32Step = step++;
        s.strId = "cost引导第三句";
        s.opDialog = "Guide/Cost2_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["10"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["10"]);
        s.n32Step = step++;
        s.strId = "cost引导第四句";
        s.opDialog = "Guide/Cost3_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bResumeUIonFInish = true;
        m_objGuidesData["10"].AddStep(s);
    }
    #endregion

    /// <summary>
    /// Same test as InAnyGuide.
    /// </summary>
    public bool hasActiveGuide()
    {
        return m_queActiveGuides.Count > 0;
    }

    /// <summary>
    /// 控制台专用的第一个引导
    /// </summary>
    private void InitGuideForConsole()
    {
        // Console-mode table: only guides "1" and "2", built from the console step lists, with
        // thresholds 20 and 16 on saved progress.
        if (UserData.Instance.Info.GetFreshStep("1") < 20)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "1";
            guide.m_strPrevious = null;
            guide.m_n32Priority = 1;
            guide.AddCondition(GuideEvent.EnterMainUI);
            guide.m_strStartUIPath = "mainInterface_New";
            // No step in the console guide "1" list has n32Step 29, so the logic-finish branch
            // does not fire. The write of 29 is made by Guide.OnFinish after the last step.
            guide.m_LogicFinish = 29;
            guide.m_StepMax = 29;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_1DataForConsole();
        }

        // Prerequisite "1" means this guide becomes eligible only after guide "1" has left the
        // table.
        if (UserData.Instance.Info.GetFreshStep("2") < 16)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "2";
            guide.m_strPrevious = "1";
            guide.m_n32Priority = 1;
            guide.AddCondition(GuideEvent.EnterMainUI);
            guide.AddCondition(GuideEvent.EnterMapUI);
            guide.m_strStartUIPath = "mainInterface_New";
            guide.m_LogicFinish = 17;
            guide.m_StepMax = 17;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_2DataForConsole();
        }
    }

    /// <summary>
    /// Console version of guide "1": 27 steps using GuideDialogs prefabs. The "##wait" steps with
    /// HD_None end on a game event rather than a tap. The startFuns, finishFuns, b_Callback,
    /// b_topWindow and uiSpriteName_btn fields are Dialogue members not read in this class; the
    /// whole step goes to StepDialog.Init.
    /// </summary>
    private void BuildGuide_1DataForConsole()
    {
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第一句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第二句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        // Ends on EnterMapUISuccess instead of a tap.
        s.finishCondition = GuideEvent.EnterMapUISuccess;
        s.finishFuns = new List<string>();
        s.finishFuns.Add("OnBtnCampaign");
        s.b_Callback = false;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第三句";
        s.leftPerson = "2_0";
        s.leftName = m_strNpc_Wolf;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第四句";
        s.rightPerson = "1_4";
        s.rightName = m_strNpc_Wizard;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第五句";
        s.leftPerson = "2_0";
        s.leftName = m_strNpc_Wolf;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第六句";
        s.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        s.leftName = UserData.Instance.Info.NickName;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "战斗引导第七句";
        s.rightPerson = "1_4";
        s.rightName = m_strNpc_Wizard;
        s.opDialog = "GuideDialogs/HD_White_Dialog";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterStageUISucess;
        s.startFuns = new List<string>();
        s.startFuns.Add("OnOpenSubMap");
        s.startFuns.Add("OpenStageDetails");
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "HD_zhandouyindao3#StageBattle";
        s.opDialog = "GuideDialogs/HD_BattleGuide1";
        s.startCondition = GuideEvent.None;
        // Step 9 ends on GetBattleResultOK. Step 10 is entered on that event and waits for
        // EnterBattleUI.
        s.finishCondition = GuideEvent.GetBattleResultOK;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "HD_zhandouyindao2";
        s.opDialog = "GuideDialogs/HD_BattleGuide2";
        s.startCondition = GuideEvent.EnterBattleUI;
        s.finishCondition = GuideEvent.BattleGuide2Over;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.AttackerCardEnterWait;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "btn_RT#HD_zhandouyindao4";
        s.opDialog = "GuideDialogs/HD_Handle";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardDetailInterface;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = string.Empty;
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.b_Callback = false;
        s.startFuns = new List<string>();
        s.startFuns.Add("ActiveTipTopHelp");
        s.b_topWindow = false;
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.LeaveTopTipCard;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.AttackerCardWaitReady;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "btn_A#HD_zhandouyindao5";
        s.opDialog = "GuideDialogs/HD_Handle";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.CardManualEnterBattleArea;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "HD_zhandouyindao8";
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.GetBattleResultOK;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        s.uiSpriteName_btn = "Y";
        s.finishFuns = new List<string>();
        s.finishFuns.Add("GuideCardAttack");
        s.b_Callback = false;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.DenfenderHPLost;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide8";
        s.opDialog = "GuideDialogs/HD_GuideTap";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.AttackerCardHPLost;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide9";
        s.opDialog = "GuideDialogs/HD_GuideTap";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.AttackerCardWaitReady;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "btn_A#HD_zhandouyindao5";
        s.opDialog = "GuideDialogs/HD_Handle";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.CardManualEnterBattleArea;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "btn_B#HD_zhandouyindao6";
        s.opDialog = "GuideDialogs/HD_Handle";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.bPauseUIonStart = true;
        s.bResumeUIonFInish = true;
        m_objGuidesData["1"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["1"]);
        s.n32Step = step++;
        s.strId = "fightGuide10";
        s.b_Callback = false;
        s.finishFuns = new List<string>();
        s.finishFuns.Add("AutoBattle");
        s.b_topWindow = true;
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.GetBattleResultOK;
        m_objGuidesData["1"].AddStep(s);
    }

    /// <summary>
    /// Console version of guide "2": nine steps. Step 1 is a save point with nEditPoint 10, so
    /// finishing it posts "2_10" while local progress becomes 2. After the ninth step,
    /// Guide.OnFinish posts "2_17".
    /// </summary>
    private void BuildGuide_2DataForConsole()
    {
        int step = 1;
        GuideSystem.Step s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_1";
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.EnterMainUI;
        s.finishCondition = GuideEvent.Tap;
        // Overrides the server step number: "2_10" is sent instead of "2_2".
        s.nEditPoint = 10;
        s.bEditPoint = true;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_6";
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterCardRuneGroup;
        s.b_Callback = false;
        s.b_topWindow = true;
        s.finishFuns = new List<string>();
        s.finishFuns.Add("OnBtnTempleSubMenu0");
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_2";
        s.opDialog = "GuideDialogs/HD_ShowTipAndTap";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = string.Empty;
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.SelectFirstCard;
        s.startFuns = new List<string>();
        s.startFuns.Add("GuideSelectFirstCard");
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_3#teachChangeCard";
        s.opDialog = "GuideDialogs/HD_ShowTipAndTap";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "##wait";
        s.opDialog = "GuideDialogs/HD_None";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.EnterBookPage;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_zhandouyindao_A";
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        s.b_topWindow = false;
        s.b_Callback = true;
        s.finishFuns = new List<string>();
        s.finishFuns.Add("SetKeyA");
        s.uiSpriteName_btn = "A";
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_4";
        s.opDialog = "GuideDialogs/HD_ShowTipAndTap";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.Tap;
        m_objGuidesData["2"].AddStep(s);

        s = new GuideSystem.Step(m_objGuidesData["2"]);
        s.n32Step = step++;
        s.strId = "HD_kazuyindao_5";
        s.b_Callback = false;
        s.finishFuns = new List<string>();
        s.finishFuns.Add("Guide_SetCard");
        s.b_topWindow = true;
        s.opDialog = "GuideDialogs/HD_CommonGuide";
        s.startCondition = GuideEvent.None;
        s.finishCondition = GuideEvent.SetCardGroupSucess;
        m_objGuidesData["2"].AddStep(s);
    }

    /// <summary>
    /// Builds the guide table once. It returns early when already initialised; otherwise it clears
    /// leftovers and loads the localised NPC names the builders need. Outside console mode, it then
    /// creates each guide whose saved progress is below its threshold and fills its steps. Each
    /// Guide is added to m_objGuidesData before its BuildGuide_N call, because the builders look it
    /// up by ID.
    /// </summary>
    public void InitGuideData()
    {
        if (m_bInit)
            return;
        // Clear also resets m_bInit, destroys any guide dialog and turns UI control on.
        Clear();

		m_strNpc_Medis = LanguageSystem.Instance.IDTable.GetUIString("npc_Medis");
		m_strNpc_Wizard = LanguageSystem.Instance.IDTable.GetUIString("魔法精灵");
		m_strNpc_Wolf =LanguageSystem.Instance.IDTable.GetUIString("森林狼");

        // Console mode builds its own guide set and stops here.
        if (GameClient.Instance.ConsoleMode)
        {
            InitGuideForConsole();
            m_bInit = true;
            return;
        }

        // Guide "1" is built while saved progress is below 20. A player with progress 21 skips it,
        // so IsGuideComplete("1") is true and guide "2" can start.
        if (UserData.Instance.Info.GetFreshStep("1") < 20)
		{
		    Guide guide = new Guide();
		    guide.m_strGuideID = "1";
		    guide.m_strPrevious = null;
		    guide.m_n32Priority = 1;
		    guide.AddCondition(GuideEvent.EnterMainUI);
		    guide.m_strStartUIPath = "MainInterface/MainInterface";
            guide.m_LogicFinish = 21;
            guide.m_StepMax = 21;
		    m_objGuidesData.Add(guide.m_strGuideID, guide);
		    BuildGuide_1Data();
		}

		if (UserData.Instance.Info.GetFreshStep("2") < 16)
		{
		    Guide guide = new Guide();
		    guide.m_strGuideID = "2";
		    guide.m_strPrevious = "1";
		    guide.m_n32Priority = 1;
		    guide.AddCondition(GuideEvent.EnterMainUI);
		    guide.AddCondition(GuideEvent.EnterMapUI);
		    guide.m_strStartUIPath = "MapStage/MapUI";
            guide.m_LogicFinish = 16;
            // The logic finish at step 16 writes 17, which is at or above the build threshold of
            // 16, so the guide is not rebuilt.
            guide.m_StepMax = 17;
		    m_objGuidesData.Add(guide.m_strGuideID, guide);
		    BuildGuide_2Data();
		}

        // 强化引导
        if (UserData.Instance.Info.GetFreshStep("3") < 17)
        { 
            Guide guide = new Guide();
            guide.m_strGuideID = "3";
            guide.m_strPrevious = null;
            if (GameClient.Instance.m_strLanguage == "en")
                guide.m_n32Priority = 7;
            else guide.m_n32Priority = 7;
            // Start events are reaching a level or returning to the main screen; the level gate is
            // m_n32Priority.
            guide.AddCondition(GuideEvent.UserLevelUP);
            guide.AddCondition(GuideEvent.EnterMainUI);
            guide.m_strStartUIPath = "MainInterface/MainInterface";
            guide.m_LogicFinish = 18;
            guide.m_StepMax = 17;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_3Data();
        }

        // 神符引导
        if (UserData.Instance.Info.GetFreshStep("4") < 9)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "4";
            guide.m_strPrevious = null;
            guide.m_n32Priority = 6;
            guide.AddCondition(GuideEvent.UserLevelUP);
            guide.AddCondition(GuideEvent.EnterMainUI);
            guide.m_strStartUIPath = "MainInterface/MainInterface";
            guide.m_LogicFinish = 9;
            guide.m_StepMax = 13;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_4Data();
        }

        // 冥想引导
		if(UserData.Instance.Info.GetFreshStep("5") < 16)
		{
			Guide guide = new Guide();
			guide.m_strGuideID = "5";
			guide.m_strPrevious = null;
			// Level 21 is needed because m_n32Priority is also the level gate.
			guide.m_n32Priority = 21;
			guide.AddCondition(GuideEvent.UserLevelUP);
			guide.AddCondition(GuideEvent.EnterMainUI);
			guide.m_strStartUIPath = "MainInterface/MainInterface";
            guide.m_LogicFinish = 16;
            guide.m_StepMax = 16;
			m_objGuidesData.Add(guide.m_strGuideID, guide);
			BuildGuide_5Data();
		}

        // 碎片引导
        if (UserData.Instance.Info.GetFreshStep("6") < 5)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "6";
            // Requires guide "5" to be complete before GetPiece can start it.
            guide.m_strPrevious = "5";
            guide.m_n32Priority = 21;
            guide.AddCondition(GuideEvent.GetPiece);
            guide.m_LogicFinish = 5;
            guide.m_StepMax = 5;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_6Data();
        }

        // 迷宫引导
        if (UserData.Instance.Info.GetFreshStep("7") < 7)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "7";
            guide.m_strPrevious = "2";
            guide.m_n32Priority = 1;
            guide.AddCondition(GuideEvent.MazeStageUnlock);
            guide.m_LogicFinish = 7;
            guide.m_StepMax = 7;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_7Data();
        }

        // 迷宫
        if (UserData.Instance.Info.GetFreshStep("8") < 3)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "8";
            guide.m_strPrevious = "7";
            guide.m_n32Priority = 1;
            guide.AddCondition(GuideEvent.MazeStairsExplore);
            guide.m_LogicFinish = 3;
            guide.m_StepMax = 3;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_8Data();
        }
        // 竞技场
        if (UserData.Instance.Info.GetFreshStep("9") < 9)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "9";
            guide.m_strPrevious = null;
            guide.m_n32Priority = 11;
            guide.AddCondition(GuideEvent.UserLevelUP);
            guide.AddCondition(GuideEvent.EnterMainUI);
            guide.m_strStartUIPath = "MainInterface/MainInterface";
            guide.m_LogicFinish = 9;
            guide.m_StepMax = 9;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_9Data();
        }
        // 体力引导
        if (UserData.Instance.Info.GetFreshStep("10") < 4)
        {
            Guide guide = new Guide();
            guide.m_strGuideID = "10";
            guide.m_strPrevious = "2";
            guide.m_n32Priority = 1;
            guide.AddCondition(GuideEvent.LackOfCost);
            guide.m_LogicFinish = 4;
            guide.m_StepMax = 4;
            m_objGuidesData.Add(guide.m_strGuideID, guide);
            BuildGuide_10Data();
        }
        // Set only after every builder has run, so events arriving during the build are refused.
        m_bInit = true;
	}

    /// <summary>
    /// Drops every guide and pending active guide, removes any guide dialog and enables UI control.
    /// Resetting m_bInit makes the next InitGuideData rebuild from saved progress.
    /// </summary>
    public void Clear()
    {
        m_objGuidesData.Clear();
        m_queActiveGuides.Clear();
        UISystem.Instance.DestroyGuideDialog();
        UISystem.Instance.EnableControl(true);
        m_bInit = false;
    }

    /// <summary>
    /// Logs the response data of a successful EditFresh request and ignores failures.
    /// </summary>
    private void OnAckEditFresh(GameServer.Response res)
    {
        if (res.NetError || !res.Success)
            return;
        DebugLog.Log("EditFresh " + res.Data.ToJson());
    }

    private Queue<EventInstance> eventQueue = new Queue<EventInstance>();    // 导致循环引用的问题，暂时采用该方案

    /// <summary>
    /// Shortcut for events that carry no wrapper.
    /// </summary>
    public void OnEvent(GuideEvent condition)
    {
        OnEvent(condition, null);
    }

    /// <summary>
    /// Central dispatcher. Each queued event is offered first to the head running guide, which is
    /// dropped from the queue and the table when it reports Finish. Then every idle guide is tested
    /// for eligibility, and the eligible ones are queued by priority. Finally the head is activated
    /// if it is not running yet. Events are ignored before init and when no guides are left.
    /// </summary>
    public void OnEvent(GuideEvent condition, IUIWrapper wrapper)
    {
        if (!m_bInit)
        {
            DebugLog.LogError("Error: Receive event when GuideSystem is not Inited");
            return;
        }
        if (m_objGuidesData.Count == 0)     // 数据为空时无需引导
            return;
        // If another event is already being dispatched, the new one only waits in the queue. For
        // example, a call to OnEvent(Tap) made while EnterMainUI is being handled finds two
        // entries and returns, and the loop below handles Tap after EnterMainUI is dequeued.
        eventQueue.Enqueue(new EventInstance(condition, wrapper));
        // 防止循环调用导致栈溢出
        if (eventQueue.Count > 1) return;
        while (eventQueue.Count > 0)
        {
            // The entry stays in the queue until the end of this pass, which keeps the count above
            // one for nested calls.
            EventInstance evt = eventQueue.Peek();
            condition = evt.condition;
            wrapper = evt.wrapper;
            // Pass the event to the active queue
            if (m_queActiveGuides.Count > 0)
            {
                Guide activeGuide = m_queActiveGuides.Peek();
                // Finish from the head guide means it ran past its last step. UI control is turned
                // back on, and removing the guide from the table makes IsGuideComplete true for
                // guides that name it as m_strPrevious, so the same event can start them in the
                // scan below.
                if (activeGuide.OnEvent(condition, wrapper) == Result.Finish)
                {
                    UISystem.Instance.EnableControl(true);
                    m_queActiveGuides.Dequeue();
                    m_objGuidesData.Remove(activeGuide.m_strGuideID);
                }
            }

            // Sort the rest of guides by priority and push active one to the queue
            SortList<Guide> sortedList = new SortList<Guide>(new GuideComparer());
            // Each remaining guide checks its start condition, prerequisite and level against the
            // current event.
            foreach (KeyValuePair<string, Guide> kvp in m_objGuidesData)
            {
                // Guides that are running or already queued are skipped, so none is queued twice.
                if (kvp.Value.Active || kvp.Value.Prepared)
                    continue;

                if (kvp.Value.OnEvent(condition, wrapper) == Result.Active)
                {
                    sortedList.Add(kvp.Value);
                }
            }

            foreach (Guide guide in sortedList)
            {
                // Prepared keeps the guide out of later scans while it waits behind the head.
                guide.Prepared = true;
                m_queActiveGuides.Enqueue(guide);
            }

            // Activate the first inactive guide instance that we can find
            while (m_queActiveGuides.Count > 0 && !m_queActiveGuides.Peek().Active)
            {
                // The loop stops at the first guide that stays running. A guide that finishes
                // during Activate, for example one whose steps all end at once, is dequeued and
                // the next one is tried with the same event.
                if (m_queActiveGuides.Peek().Activate(condition, wrapper) == Result.Finish)
                {
                    m_queActiveGuides.Dequeue();
                }
            }
            // Dequeuing last lets the outer while pick up any event queued by nested calls during
            // this pass.
            eventQueue.Dequeue();
        }

    }

    /// <summary>
    /// Reports whether the head guide's current step has its save-point reward settled. Steps that
    /// are not save points return true. A save point returns true when saved progress is above the
    /// current zero-based step index, or when its award reply has succeeded.
    /// </summary>
    public bool GetCurStepReward()
    {
        Guide guide = m_queActiveGuides.Peek();
        if (guide == null)
            return true;
        if (guide.m_listSteps[guide.m_n32CurrStep].bEditPoint)
        {
            if (UserData.Instance.Info.GetFreshStep(guide.m_strGuideID) > guide.m_n32CurrStep)
                return true;
            return guide.m_listSteps[guide.m_n32CurrStep].m_bAwardReceived;
        }
        return true;
    }

    /// <summary>
    /// True only while guide "1" is at the head of the active queue.
    /// </summary>
    public bool IsBattleGuide()
    {
        if (m_queActiveGuides.Count < 1)
            return false;
        Guide guide = m_queActiveGuides.Peek();
        if (guide == null)
            return false;
        if (guide.m_strGuideID == "1")
            return true;
        return false;
    }
}
