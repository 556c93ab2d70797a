/*
 * Provides the base behaviour for NGUI screens that UISystem stacks as windows or message boxes,
 * showing or hiding each one by moving it between the local origin and a far-off z position.
 * UISystem drives the lifecycle through Load, Atop, WindowDown and Destroy, and each of these
 * forwards to a protected On* hook that subclasses override. In console mode a cursor follows the
 * selected button. Each UpdateJoystickInput call polls the sticks and buttons, turns button
 * changes into KeyEvents for OnXboxKey, and moves the selection to the best button in the stick's
 * direction. The static XboxKeyFlags array is shared by every layer, so KeyDown reports the state
 * from the latest poll made by any layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class UILayer : MonoBehaviour
{
	public enum Type
	{
		Window,
		MessageBox
	}

	public enum ZOrder
	{
		Layer_Normal = 0,
		Layer_MessageBox_Low = -500,
		Layer_MessageBox_Medium = -600,
		Layer_Dialogue = -700,
		Layer_Loading = -800,
		Layer_MessageBox_High = -900,
        Layer_MessageBox_Top = -1200,
	}

	/// <summary>
	/// Backing field for Index: zero means the layer is shown at its local origin, and any other
	/// value hides it.
	/// </summary>
	protected int bpp;
    
	public virtual Type type
	{
		get
		{
			return Type.Window;
		}
	}
	public Color exchangeColor
	{
		get;
		set;
	}
    /// <summary>
    /// Setting Index also sets hide, so Index = 0 shows the layer and WindowDown's default of -1
    /// hides it.
    /// </summary>
    public int Index                
    {
        get
        {
            return bpp;
        }

        set
        {
            bpp = value;
            hide = bpp == 0 ? false : true;
        }
    }

    /// <summary>
    /// Visibility is purely positional, and the getter compares against the exact hide position, so
    /// a layer moved anywhere else reports itself as shown.
    /// </summary>
    public virtual bool hide
    {
        get
        {
			return transform.localPosition == UILayer.hidePosition;
        }

        set
        {
			transform.localPosition = value ? hidePosition : Vector3.zero;
        }
    }

	/// <summary>
	/// Built fresh on each read; the z of 100000 moves a hidden layer far along its parent's z axis
	/// instead of deactivating it.
	/// </summary>
	public static Vector3 hidePosition
	{
		get
		{
			return new Vector3(0, 0, 100000);
		}
	}

	public bool resetSprite
	{
		get;
		protected set;
	}
	public virtual bool inited
	{
		get;
		set;
	}
	public bool destroyed
	{
		get;
		protected set;
	}

	public bool isTopWindow
	{
		get
		{
            return UISystem.Instance.TopWindow == this;
		}
	}

    public bool isTopLayer
    {
        get
        {
            return UISystem.Instance.TopLayer == this;
        }
    }

	private GameObject m_pobjSelectLast;
	private GameObject m_pobjSelected;

    /// <summary>
    /// Repeat state for the left stick: firstBlood is set once a move has fired during the current
    /// deflection, secondBlood once the first repeat has fired, and startAxis holds the unscaled
    /// time of the last fired move.
    /// </summary>
    private bool firstBlood_l;
    private bool secondBlood_l;
    private float startAxis_l;

    private bool firstBlood_r;
    private bool secondBlood_r;
    private float startAxis_r;

    public enum XboxKeyCode
    {
        A = 0,
        B = 1,
        X = 2,
        Y = 3,
        LB = 4,
        RB = 5,
        MENU = 6,
        HELP = 7,
        LT = 8,
        RT = 9,
        UP = 10,
        DOWN = 11,
        LEFT = 12,
        RIGHT = 13,
        Count = 14,
    };

    /// <summary>
    /// Shared by all layers. ProcessJoystickButton replaces the array on each poll instead of
    /// clearing it, so it can keep the previous array for detecting changes.
    /// </summary>
    private static bool[] XboxKeyFlags = new bool[(int)XboxKeyCode.Count];

    /// <summary>
    /// Returns the held state from the most recent poll, not a press edge.
    /// </summary>
    public static bool KeyDown(XboxKeyCode key)
    {
        return XboxKeyFlags[(int)key];
    }

    public GameObject selected
    {
        get
        {
            return m_pobjSelected;
        }
        // The setter does nothing outside console mode, because the cursor only exists there. It
        // retargets the cursor even when the value is unchanged. On a real change it remembers the
        // old object, scrolls the draggable panel, sends OnCursorSelected(false) to the old object
        // and OnCursorSelected(true) to the new one, then calls OnSelectChange.
        protected set
        {
			if(!GameClient.Instance.ConsoleMode)
				return ;
            bool changeIt = m_pobjSelected != value;
            GameObject gLast = m_pobjSelected;
            m_pobjSelected = value;
            cursor.target = selected;
            if(changeIt)
            {
                m_pobjSelectLast = gLast;
                ProcessDraggablePanel();
                // On the first selection the previous object is null; the catch lets the rest of
                // the change go ahead.
                try
                {
                    m_pobjSelectLast.SendMessage("OnCursorSelected", false, SendMessageOptions.DontRequireReceiver);
                }
                catch(Exception e){}

                if(m_pobjSelected != null)
                    m_pobjSelected.SendMessage("OnCursorSelected", true, SendMessageOptions.DontRequireReceiver);

                OnSelectChange();
            }
        }
    }

    public GameObject selectedLast
    {
        get
        {
            return m_pobjSelectLast;
        }
    }

    public Cursor cursor
    {
        get;
        protected set;
    }

    /// <summary>
    /// Called by UISystem when the layer is created. A window starts hidden and waits until
    /// UISystem reports it ready, while a message box is shown at once. The cursor is created
    /// before OnLoad so that subclasses can use it there.
    /// </summary>
    public void Load(UISystem.Navigation op)
    {
		if(GetComponent<UIAnchor>()!=null)
		{
			// Removing the anchor now leaves the layer's position to the hide property alone.
			DestroyImmediate(GetComponent<UIAnchor>());
		}
        inited = false;
        if (type == Type.Window)
            hide = true;
        else
            hide = false;

		if(GameClient.Instance.ConsoleMode)
        	CreateCursor();
        
        OnLoad(op);
        
        // This is copied after OnLoad, so OnLoad still sees the previous value.
        resetSprite = op.resetSprite;

        // If the navigation starts a loading screen, UISystem is not told that the window is ready
        // from here.
        if (op.startLoading)
            UISystem.Instance.StartLoading(gameObject);
        else if (type == Type.Window)
            UISystem.Instance.OnNewWindowReady(this);
    }

	protected abstract void OnLoad(UISystem.Navigation op);

    /// <summary>
    /// Called when the layer comes to the top. UnCover re-shows a window and refreshes its panels;
    /// WindowTop shows the layer, runs OnAtop, and then publishes it as op.next before OnRefresh.
    /// </summary>
    public void Atop(UISystem.Navigation op)
    {
        if (op.status == UISystem.Navigation.Status.UnCover)
        {                 
            if (type == Type.Window)
                Index = 0;

            
            // Passing true includes inactive children. Toggling enabled makes each panel run its
            // OnDisable and then its OnEnable again after being covered.
            UIPanel[] children = GetComponentsInChildren<UIPanel>(true);
            foreach (UIPanel panel in children)
            {
                panel.enabled = false;
                panel.enabled = true;
            }
        }

        if (op.status == UISystem.Navigation.Status.WindowTop)
            Index = 0;
        
        OnAtop(op);
        
        if (op.status == UISystem.Navigation.Status.WindowTop)
        {
            // Set before OnRefresh so the hook can read op.next.
            op.next = this;

            OnRefresh(op);
            
            if (op.startLoading)
                UISystem.Instance.StartLoading(gameObject);
        }
    }

    public void WindowDown(UISystem.Navigation op)
    {
        WindowDown(op, -1);
    }

    /// <summary>
    /// Does nothing when only a message box covers the layer, so the window stays visible beneath
    /// it, and nothing for message boxes. Otherwise Index = index hides the layer for any nonzero
    /// index, and op.previous is set before OnHide runs.
    /// </summary>
    public void WindowDown(UISystem.Navigation op, int index)
    {
        if (op.status == UISystem.Navigation.Status.CoverByBox)
            return;

        if (type == Type.MessageBox)
            return;

        Index = index;

        op.previous = this;
        OnHide(op);
    }

    /// <summary>
    /// Can be called more than once, but OnUnload runs only the first time. It does not destroy the
    /// GameObject.
    /// </summary>
    public void Destroy()
    {
        if (destroyed)
            return;

        destroyed = true;

        OnUnload();
    }

	/// <summary>
	/// By default only windows report activity 0, and SendActivity has an empty body here.
	/// </summary>
	protected virtual void OnAtop(UISystem.Navigation op)
	{
		if (type == Type.Window)
			SendActivity(0);
	}

	protected virtual void OnRefresh(UISystem.Navigation op)
	{
	}

	protected virtual void OnHide(UISystem.Navigation op)
	{
	}

    protected virtual void OnSelectChange()
    {
    }

	protected virtual void OnUnload()
    {
    }

	protected void SendActivity(int activity)
	{
	}

    /// <summary>
    /// Navigates back from this layer through UISystem.
    /// </summary>
    public virtual void OnEscape()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// Instantiates the cursor prefab from resources, parents it under this layer at unit scale,
    /// then binds it to this layer.
    /// </summary>
    void CreateCursor()
    {
        UnityEngine.Object o = ResourceSystem.Load("Console/GUI/Cursor/Cursor");
        GameObject cursorPrefab = Instantiate(o) as GameObject;
        cursor = cursorPrefab.GetComponent<Cursor>();
        cursor.transform.parent = this.transform;
        cursor.transform.localScale = Vector3.one;
        cursor.Init(this);
    }

    /// <summary>
    /// Unity calls this every frame. Joystick polling is not done here; it happens only when
    /// UpdateJoystickInput is called.
    /// </summary>
    protected void Update()
    {
        UpdateSelected();
    }

    /// <summary>
    /// Keeps the current selection while it is active and its UIButtonMessage is enabled. Otherwise
    /// it picks FindDefaultButton again, so a selection without a UIButtonMessage is replaced on
    /// every frame. The catch covers a selected object that has been destroyed.
    /// </summary>
    public void UpdateSelected()
    {
		if (!GameClient.Instance.ConsoleMode)
			return;
        try
        {
            if (selected != null && selected.activeInHierarchy)
            {
                UIButtonMessage buttonMessage = selected.GetComponent<UIButtonMessage>();
                if (buttonMessage != null && buttonMessage.enabled)
                    return;
            }
        }
        catch(Exception e){}
        selected = FindDefaultButton();
    }
    
    /// <summary>
    /// In the editor or the Windows player, all controller processing is skipped while an NGUI text
    /// input has focus, so typing does not navigate.
    /// </summary>
    public void UpdateJoystickInput()
    {
        if ((Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) &&
            UICamera.selectedObject != null && UICamera.selectedObject.GetComponent<UIInput>())
            return;

        ProcessLAxis();
        ProcessRAxis();
        ProcessJoystickButton();
    }
    
    /// <summary>
    /// Reads from XBoxInputManager on the Xbox platform, otherwise from AliYunSDK when it is ready,
    /// and otherwise from Unity Input. A reading of 0.1 or less on both axes counts as neutral and
    /// resets the repeat state.
    /// </summary>
    private void ProcessLAxis()
    {
        Vector2 delta;
        if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.XBox))
        {
            delta = new Vector2(XBoxInputManager.Instance.GetAxis("Horizontal"), XBoxInputManager.Instance.GetAxis("Vertical"));
        }
        else
        {
            if(AliYunSDK.Instance.Ready)
                delta = new Vector2(AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.lx), AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.ly));
            else
                delta = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        }
        
        if (!(Mathf.Abs(delta.x) > 0.1f || Mathf.Abs(delta.y) > 0.1f))
        {
            firstBlood_l = secondBlood_l = false;
            return;
        }

        // Held input fires at once, then after 0.5 s, then every 0.15 s. For example, a stick held
        // from t = 0 fires at 0, 0.5, 0.65, 0.8 and so on. Unscaled time keeps this working while
        // timeScale is 0.
        if (firstBlood_l)
        {
            float cd = 0.15f;
            if (!secondBlood_l)
                cd = 0.5f;
            if (Time.unscaledTime - startAxis_l < cd)
                return;
            secondBlood_l = true;
        }

        firstBlood_l = true;
        startAxis_l = Time.unscaledTime;

        // The timer has already advanced at this point, so a move blocked by a dialogue is
        // dropped, not deferred.
        if (type == Type.Window && UISystem.Instance.Dialogue && UISystem.Instance.Dialogue.blockXboxKey)
            return;

        OnLAxisMove(delta);
    }

    /// <summary>
    /// Mirrors ProcessLAxis with the right-stick axes and its own timing state; the default
    /// OnRAxisMove ignores the result.
    /// </summary>
    private void ProcessRAxis()
    {
        Vector2 delta;
        if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.XBox))
        {
            delta = new Vector2(XBoxInputManager.Instance.GetAxis("Horizontal_r"), XBoxInputManager.Instance.GetAxis("Vertical_r"));
        }
        else
        {
            if(AliYunSDK.Instance.Ready)
                delta = new Vector2(AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.rx), AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.ry));
            else
                delta = new Vector2(Input.GetAxisRaw("Horizontal_r"), Input.GetAxisRaw("Vertical_r"));
        }
        
        if (!(Mathf.Abs(delta.x) > 0.1f || Mathf.Abs(delta.y) > 0.1f))
        {
            firstBlood_r = secondBlood_r = false;
            return;
        }

        if (firstBlood_r)
        {
            float cd = 0.15f;
            if (!secondBlood_r)
                cd = 0.5f;
            if (Time.unscaledTime - startAxis_r < cd)
                return;
            secondBlood_r = true;
        }

        firstBlood_r = true;
        startAxis_r = Time.unscaledTime;

        if (type == Type.Window && UISystem.Instance.Dialogue && UISystem.Instance.Dialogue.blockXboxKey)
            return;

        OnRAxisMove(delta);
    }

    /// <summary>
    /// When true, D-pad presses also move the selection through OnLAxisMove.
    /// </summary>
    protected bool d_padAutomatic = true;
    /// <summary>
    /// When true, a layer that is not UISystem's top layer sends no key events.
    /// </summary>
    protected bool m_bAutoCheckIsTopLayer = true;
    public struct KeyEvent
    {
        public XboxKeyCode key;
        public bool pressDown;
    }
    /// <summary>
    /// Keeps the previous flags, then builds a new array by ORing every input source together, so a
    /// key counts as held if any source holds it. Only changes between the two arrays are sent as
    /// KeyEvents.
    /// </summary>
    private void ProcessJoystickButton()
    {
        bool[] flags = XboxKeyFlags;
        XboxKeyFlags = new bool[(int)XboxKeyCode.Count];

        // XBoxInputManager is read on every platform. MENU and HELP get no input from it, and a
        // trigger counts as held at 0.1 or more.
        XboxKeyFlags[(int)XboxKeyCode.A]    |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonA);
        XboxKeyFlags[(int)XboxKeyCode.B]    |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonB);
        XboxKeyFlags[(int)XboxKeyCode.X]    |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonX);
        XboxKeyFlags[(int)XboxKeyCode.Y]    |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonY);
        XboxKeyFlags[(int)XboxKeyCode.LB]   |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonLeftShoulder);
        XboxKeyFlags[(int)XboxKeyCode.RB]   |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonRightShoulder);
        XboxKeyFlags[(int)XboxKeyCode.LT]   |= XBoxInputManager.Instance.GetAxis("Left Trigger") >= 0.1f;
        XboxKeyFlags[(int)XboxKeyCode.RT]   |= XBoxInputManager.Instance.GetAxis("Right Trigger") >= 0.1f;
        XboxKeyFlags[(int)XboxKeyCode.UP]   |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonDPadUp);
        XboxKeyFlags[(int)XboxKeyCode.DOWN] |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonDPadDown);
        XboxKeyFlags[(int)XboxKeyCode.LEFT] |= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonDPadLeft);
        XboxKeyFlags[(int)XboxKeyCode.RIGHT]|= XBoxInputManager.Instance.GetKey(XBoxInputManager.KeyCode.ButtonDPadRight);

        if ((Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) &&
            UICamera.selectedObject != null && UICamera.selectedObject.GetComponent<UIInput>())
            return;
        
        // The keyboard stands in for the controller only in the editor and the Windows player.
        if ((Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer))
        {
            XboxKeyFlags[(int)XboxKeyCode.A]    |= Input.GetKey(KeyCode.K);
            XboxKeyFlags[(int)XboxKeyCode.B]    |= Input.GetKey(KeyCode.L);
            XboxKeyFlags[(int)XboxKeyCode.X]    |= Input.GetKey(KeyCode.J);
            XboxKeyFlags[(int)XboxKeyCode.Y]    |= Input.GetKey(KeyCode.I);
            XboxKeyFlags[(int)XboxKeyCode.LB]   |= Input.GetKey(KeyCode.Alpha2);
            XboxKeyFlags[(int)XboxKeyCode.RB]   |= Input.GetKey(KeyCode.Alpha9);
            XboxKeyFlags[(int)XboxKeyCode.MENU] |= Input.GetKey(KeyCode.Alpha6);
            XboxKeyFlags[(int)XboxKeyCode.HELP] |= Input.GetKey(KeyCode.Alpha7);
            XboxKeyFlags[(int)XboxKeyCode.LT]   |= Input.GetKey(KeyCode.Alpha1);
            XboxKeyFlags[(int)XboxKeyCode.RT]   |= Input.GetKey(KeyCode.Alpha0);
            XboxKeyFlags[(int)XboxKeyCode.UP]   |= Input.GetKey(KeyCode.T);
            XboxKeyFlags[(int)XboxKeyCode.DOWN] |= Input.GetKey(KeyCode.G);
            XboxKeyFlags[(int)XboxKeyCode.LEFT] |= Input.GetKey(KeyCode.F);
            XboxKeyFlags[(int)XboxKeyCode.RIGHT]|= Input.GetKey(KeyCode.H);
        }

        if (AliYunSDK.Instance.Ready)
        {
            XboxKeyFlags[(int)XboxKeyCode.A] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.A);
            XboxKeyFlags[(int)XboxKeyCode.B] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.B);
            XboxKeyFlags[(int)XboxKeyCode.X] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.X);
            XboxKeyFlags[(int)XboxKeyCode.Y] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.Y);
            XboxKeyFlags[(int)XboxKeyCode.LB] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.LB);
            XboxKeyFlags[(int)XboxKeyCode.RB] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.RB);
            XboxKeyFlags[(int)XboxKeyCode.LT] |= (AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.lt) >= 0.1f);
            XboxKeyFlags[(int)XboxKeyCode.RT] |= (AliYunSDK.Instance.GetAxisRaw(AliYunSDK.AxisValues.rt) >= 0.1f);
            XboxKeyFlags[(int)XboxKeyCode.UP] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.UP);
            XboxKeyFlags[(int)XboxKeyCode.DOWN] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.DOWN);
            XboxKeyFlags[(int)XboxKeyCode.LEFT] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.LEFT);
            XboxKeyFlags[(int)XboxKeyCode.RIGHT] |= AliYunSDK.Instance.GetKey(AliYunSDK.AliyunKeyCode.RIGHT);
        }

        // Breaking early still leaves the new flags stored, so a key pressed while the layer is
        // covered does not fire once the layer is on top again.
        for (int i = 0; i < XboxKeyFlags.Length; ++i)
        {
            if (m_bAutoCheckIsTopLayer && !isTopLayer)
            {
                break;
            }

            if (flags[i] == XboxKeyFlags[i])
                continue;

            KeyEvent evt;
            evt.key = (XboxKeyCode)i;
            evt.pressDown = XboxKeyFlags[i];

            Debug.Log("按键 " + evt.key + " 被" + (evt.pressDown ? "按下": "弹起"));
            // During any guide, an LB press changes the Xbox user (outside the editor) or logs
            // out. The break drops any remaining key changes in this poll, and LB never reaches
            // OnXboxKey.
            if (Singleton<GuideSystem>.Instance.InAnyGuide 
                && evt.key == XboxKeyCode.LB 
                && evt.pressDown)
            {
                if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.XBox) && !Application.isEditor)
                {
                    XBoxSDK.Instance.ChangeUser();
                }
                else
                {
                    GameClient.Instance.Logout();
                }
                break;
            }

            OnXboxKey(evt);
            // Fires once per D-pad press edge, with no hold-to-repeat as the stick has.
            if (evt.pressDown && d_padAutomatic)
            {
                if (evt.key == XboxKeyCode.UP)
                {
                    OnLAxisMove(new Vector2(0, 1));
                }
                else if (evt.key == XboxKeyCode.DOWN)
                {
                    OnLAxisMove(new Vector2(0, -1));
                }
                else if (evt.key == XboxKeyCode.LEFT)
                {
                    OnLAxisMove(new Vector2(-1, 0));
                }
                else if (evt.key == XboxKeyCode.RIGHT)
                {
                    OnLAxisMove(new Vector2(1, 0));
                }
            }
        }
    }

    protected enum Direc
    {
        Up,
        Down,
        Left,
        Right,
        Unkonw,
    }

	/// <summary>
	/// Does nothing if nothing is selected or while LB, RB, LT or RT is held. Centers come from
	/// BoxCollider bounds, or else from NGUI widget bounds, and objects on the World layer use x
	/// and z. Candidates must lie within 60 degrees of the stick (dot of at least 0.5). Cost is
	/// distance / 10^dot: a button straight ahead at 100 units costs 10, while one at 45 degrees
	/// and 50 units costs about 50 / 5.09 ≈ 9.8 and wins.
	/// </summary>
	protected virtual void OnLAxisMove(Vector2 delta)
	{
        if (selected == null)
            return;

        if (KeyDown(XboxKeyCode.LB) || KeyDown(XboxKeyCode.RB) || KeyDown(XboxKeyCode.LT) || KeyDown(XboxKeyCode.RT))
            return;
        
        delta.Normalize();

        Bounds bds;
        BoxCollider boxCollider = selected.GetComponent<BoxCollider>();
        if (boxCollider != null)
            bds = boxCollider.bounds;
        else
            bds = NGUIMath.CalculateAbsoluteWidgetBounds(selected.transform);

        Vector2 current;
        if (selected.layer != LayerMask.NameToLayer("World"))
        {
            current = bds.center;
        }
        else
        {
            current = new Vector2(bds.center.x, bds.center.z);
        }

        UIDraggablePanel udp = selected.GetComponentInParent<UIDraggablePanel>();

        var buttons = FindButtons();

        float cost = float.MaxValue;
        GameObject minDistanceButton = null;
        bool specialResolution = false;

        foreach (var button in buttons)
        {
            if (button.gameObject == selected)
                continue;

            boxCollider = button.GetComponent<BoxCollider>();
            if (boxCollider != null)
                bds = boxCollider.bounds;
            else
                bds = NGUIMath.CalculateAbsoluteWidgetBounds(button.transform);
            
            Vector2 target;
            if (button.gameObject.layer != LayerMask.NameToLayer("World"))
            {
                target = bds.center;
            }
            else
            {
                target = new Vector2(bds.center.x, bds.center.z);
            }
            Vector2 direc = target - current;

            float tarDot = Vector2.Dot(delta, direc.normalized);
            if (tarDot < 0.5f)
                continue;

            // Applies only inside a draggable panel, because udp1 must be non-null. The first
            // candidate in the same panel resets cost, which discards earlier outside picks, and
            // from then on only same-panel buttons are considered.
            var udp1 = button.GetComponentInParent<UIDraggablePanel>();
            if (udp1 != null && udp1 == udp)
            {
                if (!specialResolution)
                {
                    cost = float.MaxValue;
                    specialResolution = true;
                }
            }
            else if (specialResolution)
                continue;

            var tarCost = direc.magnitude / Mathf.Pow(10, tarDot);
            if (tarCost < cost)
            {
                cost = tarCost;
                minDistanceButton = button.gameObject;
            }
        }

        // If no candidate passes the filters, the selection stays where it is.
        if (minDistanceButton != null)
            selected = minDistanceButton;
    }

    protected virtual void OnRAxisMove(Vector2 delta)
    {}

    /// <summary>
    /// The default mapping: pressing A sends OnClick to the selection, and pressing B navigates
    /// back, but only for windows. Releases are ignored.
    /// </summary>
    protected virtual void OnXboxKey(KeyEvent env)
    {
        switch (env.key)
        {
            case XboxKeyCode.A:
                {
                    if (!env.pressDown)
                        return;
                    if (selected != null)
                        selected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                break;

            case XboxKeyCode.B:
                {
                    if (!env.pressDown)
                        return;
                    
                    if (type == Type.Window)
                        UISystem.Instance.Backward(gameObject);
                    break;
                }
        }
    }

    /// <summary>
    /// Picks the top-left button: the highest center y, with ties going to the smaller x. The start
    /// values make the first button win the first comparison, and the method returns null when
    /// there are no buttons. It uses x and y even for objects on the World layer.
    /// </summary>
    protected virtual GameObject FindDefaultButton()
    {
        List<Transform> buttons = FindButtons();
        Vector2 curPos = new Vector2(float.MaxValue, float.MinValue);
        GameObject minCurButton = null;
        foreach(var button in buttons)
        {
            Bounds bounds;
            var boxCollider = button.GetComponent<BoxCollider>();
            if (boxCollider)
                bounds = boxCollider.bounds;
            else
                bounds = NGUIMath.CalculateAbsoluteWidgetBounds(button.transform);

            Vector2 buttonCur = bounds.center;

            if (buttonCur.y > curPos.y || (buttonCur.y == curPos.y && buttonCur.x < curPos.x))
            {
                curPos = buttonCur;
                minCurButton = button.gameObject;
            }
        }
        return minCurButton;
    }

    /// <summary>
    /// Treats the target as hidden when the panel would have to shift it by at least half its size
    /// on either axis to fit the clip area. For example, a widget 40 wide (extents 20) that needs a
    /// shift of 25 is hidden.
    /// </summary>
    private bool IsVisible(UIPanel panel, GameObject target)
    {
        Bounds bds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, target.transform);
        Vector2 off = panel.CalculateConstrainOffset(bds.min, bds.max);
        if (Mathf.Abs(off.x) >= bds.extents.x || Mathf.Abs(off.y) >= bds.extents.y)
            return false;
        return true;
    }

    /// <summary>
    /// Collects the active, enabled UIButtonMessage children whose UIButton, if any, is enabled.
    /// Clipped buttons in other draggable panels are dropped, but buttons in the selection's own
    /// panel are kept even when clipped, and selecting one scrolls it into view through
    /// ProcessDraggablePanel.
    /// </summary>
    protected List<Transform> FindButtons()
    {
        UIButtonMessage[] buttons = GetComponentsInChildren<UIButtonMessage>();
        List<Transform> scriptButtons = new List<Transform>();
        UIDraggablePanel udp = null;
        if (selected != null)
            udp = selected.GetComponentInParent<UIDraggablePanel>();
        foreach (UIButtonMessage button in buttons)
        {
            if (!button.isActiveAndEnabled)
				continue;

            UIButton bt = button.GetComponent<UIButton>();
			if (bt != null && !bt.isEnabled)
                continue;

            UIDraggablePanel udp1 = button.GetComponentInParent<UIDraggablePanel>();
            if (udp1 != udp && udp1 != null && !IsVisible(udp1.panel, button.gameObject))
                continue;

            scriptButtons.Add(button.transform);
        }
        return scriptButtons;
    }

    /// <summary>
    /// Springs the draggable panel around the selection so that the selection, or its enclosing
    /// UIDragPanelContents object, fits the panel's clip. It scrolls horizontally when scale.x is
    /// nonzero and vertically otherwise, with a spring strength of 13.
    /// </summary>
    protected virtual void ProcessDraggablePanel()
    {
        if (selected == null)
            return;
        
        UIDraggablePanel udp = NGUITools.FindInParents<UIDraggablePanel>(selected.gameObject);
        if (udp == null)
            return;

        GameObject obj = selected.gameObject;
        UIDragPanelContents selDPC = selected.transform.GetComponentInParent<UIDragPanelContents>();
        if (selDPC != null)
            obj = selDPC.gameObject;
            
        UIPanel pane = udp.GetComponent<UIPanel>();
        BoxCollider bc = obj.GetComponent<BoxCollider>();

        Bounds targetBounds = NGUIMath.CalculateRelativeWidgetBounds(pane.transform, obj.transform);

        if (bc != null)
        {
            // Collider bounds are in world space, so they are moved into panel space before they
            // are merged into the widget bounds.
            Vector3 min = pane.transform.InverseTransformPoint(bc.bounds.min);
            Vector3 max = pane.transform.InverseTransformPoint(bc.bounds.max);
            targetBounds.Encapsulate(min);
            targetBounds.Encapsulate(max);
        }

        Vector3 off = pane.CalculateConstrainOffset(targetBounds.min, targetBounds.max);
        int increase = 0;
        if(udp.scale.x != 0f)
        {
            float width;
            if(NGUITools.FindInParents<UIGrid>(obj))
                width = NGUITools.FindInParents<UIGrid>(obj).cellWidth;
            else if(NGUITools.FindInParents<CardLoop>(obj))
                width = NGUITools.FindInParents<CardLoop>(obj).m_f32CellWidth;
            else
                width = 0f;
            // A zero offset means the target already fits, so no spring is started.
            if(off.magnitude != 0f)
            {
                Vector3 to = udp.gameObject.transform.localPosition + new Vector3(off.x + (off.x > 0 ? increase * width : -increase * width), 0, 0);
                SpringPanel sp = SpringPanel.Begin(udp.gameObject,to, 13.0f);
                if(increase > 0 )
                {
                    sp.onFinished += ()=>{
                        udp.RestrictWithinBounds(false);
                    };
                }
            }
        }
        else if (udp.scale.y != 0f)
        {
            UIGrid grid = NGUITools.FindInParents<UIGrid>(obj);
            float height = grid != null ? grid.cellHeight : 0f;
            if (off.magnitude != 0f)
            {
                SpringPanel sp = SpringPanel.Begin(udp.gameObject,
                    udp.gameObject.transform.localPosition + new Vector3(0, off.y + (off.y > 0 ? increase * height : -increase * height), 0),
                    13.0f);
                if (increase > 0)
                {
                    sp.onFinished += () =>
                    {
                        udp.RestrictWithinBounds(false);
                    };
                }
            }
        }
    }
}
