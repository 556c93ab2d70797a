/*
 * Keeps the game's interface as a stack of full-screen windows under the UI camera. Alongside the
 * stack it holds five priority queues of message boxes, one quit box, one guide dialog, a queue of
 * notice banners and a loading overlay. Init must run first: it finds the UIRoot and UICamera,
 * sets up the camera and adopts the one layer already under the camera as the root of the stack.
 * Windows and boxes are loaded asynchronously through ResourceSystem, parented to the camera, and
 * told about each transition with a Navigation object passed to Load, Atop or WindowDown. OnUpdate
 * runs every frame: it refits the camera viewport and sends joystick input and Escape to whatever
 * TopLayer currently is.
 */
using UnityEngine;
using System.Collections.Generic;

// 游戏界面系统,管理界面打开、关闭等操作。
public class UISystem
{
	#region 通用信息
	/// <summary>
	/// Created on first access to Instance; creating it does not run Init, so callers still have to
	/// call Init before any window or box method.
	/// </summary>
	private static UISystem s_Instance = null;
	public static UISystem Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new UISystem ();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Set once by Init so that a second Init call cannot wipe the window stack.
	/// </summary>
	public bool inited
	{
		get;
		protected set;
	}

	public UIRoot uiRoot
	{
		get;
		protected set;
	}

	public UICamera uiCamera
	{
		get;
		protected set;
	}

	/// <summary>
	/// The UIRoot tagged "Debug"; it is kept apart so it is never picked as uiRoot.
	/// </summary>
	public UIRoot debugRoot
	{
		get;
		protected set;
	}

	/// <summary>
	/// True from StartLoading until OnLoadOK or OnWindowLoadFailedAndBackward. While it is set,
	/// Escape opens the quit box and joystick input never reaches windows or the guide dialog.
	/// </summary>
	public bool inLoading
	{
		get;
		protected set;
	}

	/// <summary>
	/// Aspect bounds that SetScreenRect uses to letterbox screens narrower than MIN_ASPECT and
	/// pillarbox screens wider than MAX_ASPECT.
	/// </summary>
	public const float MIN_ASPECT = 1.6f;
	public const float MAX_ASPECT = 1.7777778f;

	public float Height
	{
		get
		{
			return uiRoot.manualHeight;
		}
	}

	/// <summary>
	/// Example: on a 1024x768 screen the ratio is 1.333, which AspectRatio raises to 1.6, so with a
	/// manualHeight of 720 Width is 1152. On 1280x720, Width is 1.7778 * 720 = 1280.
	/// </summary>
	public float Width 
	{
		get
		{
			return AspectRatio * Height;
		}
	}

	/// <summary>
	/// Only raised to MIN_ASPECT; screens wider than MAX_ASPECT return their real ratio here, even
	/// though SetScreenRect pillarboxes them.
	/// </summary>
	public float AspectRatio
	{
		get
		{
			float aspectRatio = (float)Screen.width / (float)Screen.height;

			if(aspectRatio < MIN_ASPECT)
				return MIN_ASPECT;

			return aspectRatio;
		}
	}

	public Vector3 uniformScale
	{
		get
		{
			// The reciprocal of the root's scale on each axis; multiplying a local scale by it
			// cancels the root's scaling. A zero scale component gives infinity.
			return new Vector3 (1 / uiRoot.transform.localScale.x, 1 / uiRoot.transform.localScale.y, 1 / uiRoot.transform.localScale.z);
		}
	}

	/// <summary>
	/// Set by the two CreateDialogGuideBox methods and cleared by DestroyGuideDialog. At most one
	/// exists, because both creators return null while it is set.
	/// </summary>
	public StepDialog Dialogue
	{
		get;
		protected set;
	}
	#endregion

	#region 窗口 弹窗信息
	// 当前界面堆栈，栈底是RootWindow
	private Dictionary<string, UILayer> m_dictWindows;
	/// <summary>
	/// Stack order, with index 0 the root and the last entry the top. m_dictWindows maps each
	/// window's last path segment to the same objects, so two windows with the same name cannot be
	/// on the stack at once; every push and pop updates both collections.
	/// </summary>
	private List<UILayer> m_listWindows;
	/// <summary>
	/// Describes one transition and is handed to a layer's Load, Atop or WindowDown. What previous
	/// and next mean depends on the caller: in CreateWindow previous is the old top and next the
	/// new window, while in OnNewWindowReady next is the new top and previous steps through each
	/// lower window.
	/// </summary>
	public class Navigation
	{
		public enum Status
		{
			Create = 0,
			// go to this layer
			WindowTop,
			// go out this layer
			WindowDown,
			// use for medium messagebox
			CoverByBox,
			// use after a medium messagebox destoryed
			UnCover ,
		}

		public bool startLoading = false;
		public Status status;
		public UILayer previous;
		public UILayer next;
		public bool resetSprite = true;
	}

	/// <summary>
	/// Null before Init has filled the list, or while CreateRootWindow has it cleared.
	/// </summary>
	public UILayer RootWindow
	{
		get
		{
			if(m_listWindows != null && m_listWindows.Count > 0)
				return m_listWindows[0];
			return null;
		}
	}

	public UILayer TopWindow
	{
		get
		{
			if(m_listWindows != null && m_listWindows.Count > 0)
				return m_listWindows[m_listWindows.Count - 1];
			return null;
		}
	}

	/// <summary>
	/// The window just under the top; null while the stack holds fewer than two windows.
	/// </summary>
	public UILayer SecondWindow
	{
		get
		{
			if(m_listWindows != null && m_listWindows.Count > 1)
				return m_listWindows[m_listWindows.Count - 2];
			return null;
		}
	} 

	/// <summary>
	/// Windows already taken off the stack whose GameObjects are kept alive until a fade completes.
	/// DestroyPendingWindows then destroys them, so the old screen stays visible during the
	/// transition.
	/// </summary>
	private List<UILayer> pendingDestroyWindows = new List<UILayer>();

	// 弹窗
	private UIMessageBox m_pobjQuitMessageBox = null;
	/// <summary>
	/// Five queues indexed by GetBoxQue, with index 0 as the highest priority. Only the head of a
	/// queue is the shown box; later entries stay hidden until the heads before them are destroyed.
	/// The array slots stay null until Init fills them.
	/// </summary>
	private Queue<UIMessageBox>[] m_pqueMessageBox = new Queue<UIMessageBox>[5];

	// 当前最上层，可能为CommonWindow或MessageBox
	public UILayer TopLayer
	{
		// Priority: the quit box, then the head of the first non-empty queue in index order, then
		// the top window. Example: with boxes queued at Layer_Dialogue (index 2) and
		// Layer_MessageBox_Low (index 4), the Dialogue-layer box is returned.
		get
		{
			if(m_pobjQuitMessageBox != null)
			{
				return m_pobjQuitMessageBox;
			}

			for(int i = 0; i < m_pqueMessageBox.Length; ++i)
			{
				if(m_pqueMessageBox[i] != null && m_pqueMessageBox[i].Count > 0)
				{
					return m_pqueMessageBox[i].Peek();
				}
			}

			return TopWindow;
		}
	}
	#endregion

	#region 窗口 定制
	// 初始化UISystem
	public void Init()
	{
		// Repeat calls do nothing, even when the first call stopped early because no root or
		// camera was found.
		if(inited) return;
		inited = true;
		
		m_dictWindows = new Dictionary<string, UILayer>();
		m_listWindows = new List<UILayer>();

		for(int i = 0; i < m_pqueMessageBox.Length; ++i)
		{
			m_pqueMessageBox[i] = new Queue<UIMessageBox>();
		}

		m_queNotices = new Queue<GameObject>();

		// Any root not tagged "Debug" becomes uiRoot. If there are several, the last one found
		// wins and a warning is logged.
		UIRoot[] roots = Object.FindObjectsOfType(typeof(UIRoot)) as UIRoot[];
		foreach(UIRoot root in roots)
		{
			if(root.tag == "Debug")
			{
				debugRoot = root;
			}
			else
			{
				if(uiRoot != null) DebugLog.LogWarning("UIRoot has more than 1!");
				uiRoot = root;
			}
		}

		// root为空时，以下代码报错
		if(uiRoot == null)
		{
            DebugLog.LogWarning("No UIRoot found!");
			// Returning here leaves inited true, so the camera is never configured and later Init
			// calls will not retry.
			return;
		}

		uiCamera = uiRoot.GetComponentInChildren<UICamera>();
		if(uiCamera == null)
		{
            DebugLog.LogWarning("No UICamera found!");
			return;
		}
        // 设为负的原因：Inverted的层在camera后面
		uiCamera.GetComponent<Camera>().nearClipPlane = -50;
		uiCamera.GetComponent<Camera>().farClipPlane = 5;

		// Clearing only depth keeps whatever earlier cameras drew behind the UI.
		uiCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		uiCamera.GetComponent<Camera>().backgroundColor = Color.black;
		uiCamera.GetComponent<Camera>().useOcclusionCulling = false;

		// Adds the "Inverted" layer to both the rendering and event masks, so objects on it are
		// drawn and receive input.
		uiCamera.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("Inverted");
		uiCamera.eventReceiverMask |= 1 << LayerMask.NameToLayer("Inverted");
        
		// Fits the viewport at once; OnUpdate repeats this every frame so later screen changes are
		// also handled.
		SetScreenRect();
		
		m_dictWindows.Clear();
		m_listWindows.Clear();

		// Walks from the last child backwards, destroying extras until one child is left, which
		// becomes the root window. Example: with children A, B and C, C and B are destroyed and A
		// is adopted. DestroyImmediate is needed so childCount drops inside the loop. With no
		// children at all, the stack stays empty.
		while(uiCamera.transform.childCount > 0)
		{
			GameObject child = uiCamera.transform.GetChild(uiCamera.transform.childCount - 1).gameObject;
			UILayer childComp = child.GetComponent<UILayer>();

			if(uiCamera.transform.childCount == 1)
			{
				m_dictWindows.Add(child.name, childComp);
				m_listWindows.Add(childComp);
				break;
			}

            DebugLog.LogWarning("Multiple origin layer in scene " + Application.loadedLevelName + "! Have destroy " + child.name);
			GameObject.DestroyImmediate(child);
		}
	}

	// 初始化场景首屏界面
	public void topWindowLoadNavigation()
	{
		// Gives the adopted root the Create navigation it never received, because it did not come
		// through CreateWindow; previous stays null.
		if(TopWindow != null)
		{
			Navigation nav = new Navigation();
			nav.next = TopWindow;
			nav.status = Navigation.Status.Create;
			
			TopWindow.Load(nav);
		}
	}

	/// <summary>
	/// Computes the raw ratio rather than using AspectRatio, and applies it to the UI camera and
	/// every camera below it. Example: at 1024x768 the ratio 1.333 gives a scale of 0.833 and a
	/// rect at y 0.083 with height 0.833. At 2560x1080 the ratio 2.37 gives a scale of 0.75 and a
	/// rect at x 0.125 with width 0.75.
	/// </summary>
	public void SetScreenRect () 
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		Camera[] cams = uiCamera.GetComponentsInChildren<Camera>();

		// Too narrow
		if (aspectRatio < MIN_ASPECT)
		{
			float scale = aspectRatio / MIN_ASPECT;

			foreach(Camera cam in cams)
				cam.rect = new Rect(0, (1 - scale) / 2, 1, scale);
		}
		else if(aspectRatio > MAX_ASPECT)
		{
			float scale = Mathf.Clamp01(MAX_ASPECT / aspectRatio);

			foreach(Camera cam in cams)
				cam.rect = new Rect((1 - scale) / 2, 0, scale, 1);
		}
		else
		{
			foreach(Camera cam in cams)
				cam.rect = new Rect(0, 0, 1, 1);
		}
	}
	#endregion

	#region 内部实现
	/// <summary>
	/// The loading overlay spawned by StartLoading. It is destroyed by OnNewWindowReady, Backward,
	/// OnLoadOK or OnWindowLoadFailedAndBackward, whichever finishes the load.
	/// </summary>
	private GameObject m_pobjLoadingUI = null;
	/// <summary>
	/// The blocking board that exists while controls are disabled; at most one instance is kept.
	/// </summary>
	private GameObject m_pobjDisableBox = null;
	
	// 暂停UI全操作
	public void EnableControl(bool enable)
	{
		// Repeated calls with false reuse the one board, and calls with true when there is no
		// board just clear the reference. The board is placed at z -1195 under the camera.
		if(enable)
		{
			if(m_pobjDisableBox != null)
				Object.Destroy(m_pobjDisableBox);
			
			m_pobjDisableBox = null;
		}
		else if(m_pobjDisableBox == null)
		{
			GameObject box = ResourceSystem.Load<GameObject>("GUI/Internal/_static_board");

			m_pobjDisableBox = Object.Instantiate(box) as GameObject;
			
			m_pobjDisableBox.transform.parent = uiCamera.transform;
			m_pobjDisableBox.transform.localPosition = new Vector3(0.0f, 0.0f, -1195.0f);
			m_pobjDisableBox.transform.localScale = Vector3.one;
		}
	}

    /// <summary>
    /// Only active in console mode. Input goes to the first match in this order: a top message box
    /// below the loading layer, nothing while loading, the guide dialog, then TopLayer. Checking
    /// the box before inLoading lets such boxes keep working during a load.
    /// </summary>
    void UpdateJoystickInput()
    {
        if (!GameClient.Instance.ConsoleMode)
        {
            return;
        }   
        if (TopLayer == null)
        {
            return;
        }
        UIMessageBox messageBox = TopLayer as UIMessageBox;
        if (messageBox != null && messageBox.zOrder < UILayer.ZOrder.Layer_Loading)
        {
            messageBox.UpdateJoystickInput();
            return;
        }

        if(inLoading)
        {
            return;
        }

        if(Dialogue != null)
        {
            Dialogue.UpdateJoystickInput();
            return;
        }

        TopLayer.UpdateJoystickInput();
    }
    
    /// <summary>
    /// Escape goes to the first match in this order: the quit box is cancelled through SendMessage,
    /// then the head of the first non-empty queue is cancelled, then the quit box opens during a
    /// guide, a dialog, a load or at the root window, and otherwise the top window handles
    /// OnEscape. Pressing Escape while the quit box is open therefore closes it rather than opening
    /// a second one.
    /// </summary>
    public void OnUpdate()
    {
		SetScreenRect();

        UpdateJoystickInput();

        if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(m_pobjQuitMessageBox != null)
			{
				m_pobjQuitMessageBox.SendMessage("OnCancelButton");
				return;
			}

			for(int i = 0; i < m_pqueMessageBox.Length; ++i)
			{
				if(m_pqueMessageBox[i].Count > 0)
				{
					UIMessageBox box = m_pqueMessageBox[i].Peek();

					if(box != null)
					{
						box.Cancel();
						return;
					}
				}
			}

			if(Singleton<GuideSystem>.Instance.InAnyGuide || Dialogue != null || inLoading || TopWindow == RootWindow)
			{
				CreateQuitMessageBox();
			}
			else
			{
				TopWindow.OnEscape();
			}
		}
    }

    public bool InWindow(string name)
    {
        // Only the last path segment is compared, so "GUI/CommonWindows/Shop" and "Shop" name the
        // same window. HasWindow and IsRootWindow use the same rule.
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = name.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string layerName = parts[parts.Length - 1];

        return TopWindow.name == layerName;
    }
    public bool HasWindow(string name)
	{
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = name.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string layerName = parts[parts.Length - 1];

        return m_dictWindows.ContainsKey(layerName);
	}

    public bool IsRootWindow(string name)
    {
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = name.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string layerName = parts[parts.Length - 1];

        return (RootWindow.name == layerName);
    }

	// 创建界面
	public void CreateWindow(string path, Color exchangeColor = new Color())
	{
		// The default Color() is transparent black and is later passed to the fade effect as the
		// window's exchangeColor.
		CreateWindow(path, null, exchangeColor);
	}

	// 为更换账号或重回初始界面添加的销毁所有界面
	public void CreateRootWindow(string path, Color exchangeColor = new Color())
	{
		// Each current window gets Destroy() at once, but its GameObject is only queued. The
		// objects are destroyed when the new root's fade completes in OnNewWindowReady, so the old
		// screen stays up while the new one loads.
		foreach (UILayer s in m_listWindows)
		{
			pendingDestroyWindows.Add(s);
			s.Destroy();
		}

		m_dictWindows.Clear();
		m_listWindows.Clear();

		GameClient.Instance.GC(true);
		CreateWindow(path, exchangeColor);
	}
	
	// 异步创建界面
	public void CreateWindow(string path, System.Action<UILayer> cb, Color exchangeColor = new Color())
    {
        // The name is checked both before and after the async load, because another request for
        // the same name may finish first in between. If the prefab is missing, a warning is logged
        // and cb is never called.
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = path.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string layerName = parts[parts.Length - 1];

        UILayer window = null;
		if(m_dictWindows.TryGetValue (layerName, out window))
		{
			Debug.Log("Window named " + layerName + " already exists");
			return;
		}

		ResourceSystem.LoadAsync (path, (prefab) => 
		{
			if(prefab == null) 
			{
				DebugLog.LogWarning("GUI prefab "+path+" could not found!");
				return;
			}

			if(m_dictWindows.ContainsKey(layerName))
			{
				Debug.Log("Window named " + layerName + " already exists");
				return;
			}

			GameObject layer = Object.Instantiate(prefab) as GameObject;

			window = layer.GetComponent<UILayer>();
			
			window.transform.parent = uiCamera.transform;
			// Parked at the hidden position until OnNewWindowReady shows it.
			window.transform.localPosition = UILayer.hidePosition;
			window.transform.localScale = Vector3.one;
			window.transform.localEulerAngles = Vector3.zero;	
			window.name = layerName;
			window.exchangeColor = exchangeColor;
            
			// nav
			Navigation nav = new Navigation();
			nav.status = Navigation.Status.Create;
			nav.previous = m_listWindows.Count > 0 ? m_listWindows[m_listWindows.Count - 1] : null;
			nav.next = window;
			
			// Pushed before Load so that TopWindow is already the new window while it loads;
			// OnLoadOK and OnNewWindowReady rely on this.
			m_dictWindows.Add(layerName, window);
			m_listWindows.Add(window);
			
			// new window loading
			window.Load(nav);
			
			if(cb != null)
			{
				cb(window);
			}
		});
	}
	
	// 获得某类型的第一个界面，主要用于查找非栈顶界面
	public T FindWindow<T>() where T : UILayer
	{
		// Scans from the root upward, so the lowest matching window on the stack is returned.
		if(m_listWindows == null || m_listWindows.Count == 0) return null;
		foreach(UILayer window in m_listWindows)
		{
			if(window is T) return window as T;
		}
		return null;
	}
    
	public void OnNewWindowReady(UILayer window)
	{
		// Marks the window as loaded; Backward and OnLoadOK read inited to tell whether its first
		// load finished.
		if(window == null) return;

		window.inited = true;
        
		Singleton<TransferViewEffect>.Instance.showFadeChangeViewEffect(window.exchangeColor, () => 
		{
            // If another window was pushed during the fade, this one is no longer the top and the
            // handover is skipped.
            if(window != TopWindow) return;

			// The overlay is kept when a new load started during the fade, because that load still
			// needs it.
			if(m_pobjLoadingUI != null && !inLoading) 
			{
				Object.Destroy(m_pobjLoadingUI);
				m_pobjLoadingUI = null;
			}

			DestroyPendingWindows();
            
			Navigation nav = new Navigation();
			nav.status = Navigation.Status.WindowDown;
			nav.next = TopWindow;

			// Every lower window gets WindowDown along with its distance from the top. With three
			// windows, the root gets 3 and the middle one gets 2. One Navigation object is shared,
			// with previous reassigned on each pass.
			for(int i = 0; i < m_listWindows.Count - 1; ++i)
			{
				nav.previous = m_listWindows[i];
				m_listWindows[i].WindowDown(nav, m_listWindows.Count - i);
			}
            
			nav = new Navigation();
			nav.status = Navigation.Status.Create;
			nav.next = SecondWindow;
			nav.previous = TopWindow;

			TopWindow.hide = false;
			TopWindow.Atop(nav);
		});
	}

	// 本窗口销毁，栈顶界面出栈
	private void DestroyWindow(UILayer layer)
    {
        if(layer == null) return;

		RemoveWindow(layer);
		Object.Destroy(layer.gameObject);
    }
	private void RemoveWindow(UILayer layer)
    {
        if(layer == null) return;

        // Layers already marked destroyed are skipped, which avoids calling Destroy twice.
        if (layer.destroyed)
            return;

		// Removal is keyed by layer.name, so the name must still match the key it was added under;
		// if it does not, the layer stays in the list.
		if(m_dictWindows.ContainsKey(layer.name)) 
        {
			Debug.Log("移除了窗口 "+layer.name);
			// important!
			layer.Destroy();

			m_dictWindows.Remove(layer.name);
			m_listWindows.Remove(layer);
		}
    }

	private void DestroyPendingWindows()
	{
		if(pendingDestroyWindows.Count == 0)
		{
			return;
		}

		foreach(UILayer window in pendingDestroyWindows)
		{
			Object.Destroy(window.gameObject);
		}

		pendingDestroyWindows.Clear();
	}

	// pop界面
    public UILayer Backward(GameObject source)
    {
		// Acts only when the source object belongs to the top window and there is more than one
		// window. The top window leaves the stack at once, so the returned TopWindow is the window
		// now exposed, while the old one's GameObject waits for the fade.
		if(m_listWindows.Count > 1 && source.transform.IsChildOf(m_listWindows[m_listWindows.Count - 1].transform))
		{
			pendingDestroyWindows.Add(TopWindow);
			RemoveWindow(TopWindow);
			
			Navigation op = new Navigation();
			op.status = Navigation.Status.WindowTop;
			
			Singleton<TransferViewEffect>.Instance.showFadeChangeViewEffect(Color.black, () =>
			{
				DestroyPendingWindows();

				// 销毁loading是因为，返回进来的界面没有loading流程
				if(m_pobjLoadingUI != null && !inLoading) 
				{
					Object.Destroy(m_pobjLoadingUI);
					m_pobjLoadingUI = null;
				}

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    GameClient.Instance.GC(false);
                }

				// A window exposed before its own first load finished (inited false) does not get
				// Atop here; its OnNewWindowReady handles that later.
				if(TopWindow.inited)
				{
					TopWindow.Atop(op);
				}
			});

			return TopWindow;
		}

		if(m_listWindows.Count == 1 && source.transform.IsChildOf(m_listWindows[m_listWindows.Count - 1].transform))
		{
			DebugLog.LogWarning("Have backward to the root layer");
		}

		// A source outside the top window logs an error, and both fall-through cases return null.
		if(!source.transform.IsChildOf(m_listWindows[m_listWindows.Count - 1].transform))
		{
			DebugLog.LogError("Backward operation from wrong layer");
		}

        return null;
    }
	
	public UILayer BackwardTo(string name)
	{
		if(m_listWindows.Count > 1)
		{
            char[] sep = new char[2] { '/', '\\' };
            string[] parts = name.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
            string layerName = parts[parts.Length - 1];
            
			UILayer target = null;
			if(!m_dictWindows.TryGetValue(layerName, out target))
			{
				DebugLog.LogError("Try to backward to an unexist layer");
				return null;
			}
            
			// Example: for the stack [Root, A, B, C], BackwardTo("A") finds index 1 and pops C and
			// then B with no fade. If the target is already on top, nothing is popped but Atop is
			// still called.
			int index = m_listWindows.LastIndexOf(target);
			while(m_listWindows.Count > index + 1)
			{
				DestroyWindow(m_listWindows[m_listWindows.Count - 1]);
			}

            // Garbage collection runs here only on iPhone, whereas BacktoRoot runs it on every
            // platform.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameClient.Instance.GC(false);
            }

			Navigation op = new Navigation();
			op.status = Navigation.Status.WindowTop;

			target.Atop(op);

			return target;
		}

		if(m_listWindows.Count == 1)
		{
			DebugLog.LogWarning("Have backward to the root layer");
		}

		return null;
	}
	
	public void BacktoRoot()
	{
		if(m_listWindows.Count > 1)
		{
			// Pops every window above the root at once, then gives the root WindowTop. Nothing
			// happens when the root is already the top.
			while(m_listWindows.Count > 1)
			{
				DestroyWindow (m_listWindows[m_listWindows.Count - 1]);
			}
            
			GameClient.Instance.GC(false);
            
			Navigation nav = new Navigation();
			nav.status = Navigation.Status.WindowTop;
            
			m_listWindows[0].Atop(nav);
		}
	}
    #endregion

    #region 弹窗 定制

    /// <summary>
    /// The order of these checks sets the priority used by TopLayer, Escape and broadcasts. Any
    /// other zOrder gives -1, which callers treat as invalid.
    /// </summary>
    private int GetBoxQue(UILayer.ZOrder layer)
    {
        if (layer == UILayer.ZOrder.Layer_MessageBox_Top) 	{ return 0; }
        if (layer == UILayer.ZOrder.Layer_MessageBox_High) 	{ return 1; }
        if (layer == UILayer.ZOrder.Layer_Dialogue) 		{ return 2; }
        if (layer == UILayer.ZOrder.Layer_MessageBox_Medium){ return 3; }
        if (layer == UILayer.ZOrder.Layer_MessageBox_Low) 	{ return 4; }
        
		return -1;
    }

	public T FindMessageBox<T>() where T : UIMessageBox
	{
		// The quit box is searched first, then each queue in priority order from head to tail.
		if(m_pobjQuitMessageBox is T)
		{
			return m_pobjQuitMessageBox as T;
		}

		for(int i = 0; i < m_pqueMessageBox.Length; ++i)
		{
			if(m_pqueMessageBox[i] == null)
			{
				continue;
			}

			foreach(UIMessageBox box in m_pqueMessageBox[i])
			{
				if(box is T)
					return box as T;
			}
		}

		return null;
	}

    public void CreateMessageBox(string path, System.Action<UIMessageBox> cb)
    {
        CreateMessageBox(path, UILayer.ZOrder.Layer_MessageBox_Low, cb);
    }

    public void CreateMessageBox(string path, UILayer.ZOrder layerIndex, System.Action<UIMessageBox> cb)
    {
        // A zOrder with no queue logs an error and falls back to the Low queue.
        if (GetBoxQue(layerIndex) == -1)
        {
            Debug.LogErrorFormat("Create message box:{0} in wrong layer:{1}", path, layerIndex);
            layerIndex = UILayer.ZOrder.Layer_MessageBox_Low;
        }
		
		_createMessageBox(path, layerIndex, (box) => 
		{
			// The current top is captured before enqueueing, so it can be told it is now covered.
			UILayer oldTop = TopLayer;
			
			m_pqueMessageBox[GetBoxQue(layerIndex)].Enqueue(box);
			
			Navigation nav = new Navigation();
			nav.previous = TopWindow;
			nav.next = box;
			nav.status = Navigation.Status.Create;
			
			box.Load(nav);
			
			// The new box is shown only if it became TopLayer. Otherwise it stays hidden behind
			// higher or earlier boxes until DestroyMessageBox reveals it. cb runs in both cases.
			if(box != TopLayer)
			{
				box.hide = true;
			}
			else
			{
				box.Atop(nav);
				
				nav.status = Navigation.Status.CoverByBox;
				oldTop.WindowDown(nav);
			}
			
			cb(box);
		});
    }

	private void CreateQuitMessageBox()
	{
        // The two Android platforms named in this check show a confirm box whose agree choice
        // quits the game. Any other platform other than None quits through the plugin and logs out
        // at once, with no box. With no platform, a confirm box calls Application.Quit.
        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_YIJIE || 
            GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_WANME)
		{
			_createMessageBox ("GUI/CommonWindows/Agree_Cancel_MsgBox", UILayer.ZOrder.Layer_MessageBox_Top, (layer) => 
		    {
				// The quit box is not queued. Holding it in its own field puts it above every
				// queue in TopLayer and Escape handling.
				m_pobjQuitMessageBox = layer;
				
				Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox> ();
				
				Navigation nav = new Navigation ();
				nav.previous = TopWindow;
				nav.next = box;
				nav.status = Navigation.Status.CoverByBox;
				
				// The window is covered before the box loads and comes on top.
				TopWindow.WindowDown (nav);
				
				nav.status = Navigation.Status.Create;
				
				box.Load (nav);
				box.Atop (nav);

				box.Init("app_back");

				box.SetCallback ((ret) => 
				{
                    if(ret == 1)
                    {
                        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_WANME)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            Debug.Log("YIJIE QuiteGame");
                            PluginConnect.Instance.QuitGame();
                            PlatformController.Instance().Logout();
                        }
                    }
                    else
                    {
                        // Cancelling resumes a top window that is a BattleGroundBase.
                        BattleGroundBase BTM = TopWindow as BattleGroundBase;
                        if (BTM != null)
                        {
                            BTM.Wrapper.Resume();
                        }
                    }
				});
		    });
			return;
		}

        if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None)
		{
			PluginConnect.Instance.QuitGame();
            PlatformController.Instance().Logout();
			return;
		}

		{
			_createMessageBox ("GUI/CommonWindows/Agree_Cancel_MsgBox", UILayer.ZOrder.Layer_MessageBox_Top, (layer) => 
            {
                m_pobjQuitMessageBox = layer;
                
                Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox> ();
                
                Navigation nav = new Navigation ();
                nav.previous = TopWindow;
                nav.next = box;
                nav.status = Navigation.Status.CoverByBox;
                
                TopWindow.WindowDown (nav);
                
                nav.status = Navigation.Status.Create;
                
                box.Load (nav);
                box.Atop (nav);
                
                box.Init("app_back");
                
                box.SetCallback ((ret) => 
                                 {
                    if(ret == 1)
                    {
                        Debug.Log("UISystem QuiteGame");
                        Application.Quit();
                    }
                    else
                    {
                        BattleGroundBase BTM = TopWindow as BattleGroundBase;
                        if (BTM != null)
                        {
                            BTM.Wrapper.Resume();
                        }
                    }
                });
            });
		}
	}
	
	private void _createMessageBox(string path, UILayer.ZOrder layerIndex, System.Action<UIMessageBox> cb)
	{
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = path.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string boxName = parts[parts.Length - 1];

		ResourceSystem.LoadAsync (path, (prefab) => 
		{
			if(prefab == null)
			{
				DebugLog.LogWarning ("GUI prefab " + path + " could not found!");
                cb(null);
                return;
			}
			
			GameObject box = Object.Instantiate(prefab) as GameObject;
			
			box.transform.parent = uiCamera.transform;
			box.transform.localScale = Vector3.one;
			// The numeric zOrder value becomes the box's depth under the camera, so the enum
			// values double as z positions.
			box.transform.localPosition = new Vector3(0.0f, 0.0f, (float)layerIndex);
			box.transform.localEulerAngles = Vector3.zero;
			box.name = boxName;
			
			GameObject board = ResourceSystem.Load<GameObject>("GUI/Internal/_static_board");

			// Each box gets its own board child, scaled to 4096 x 4096 so it covers the screen
			// behind the box.
			GameObject boardObj = Object.Instantiate(board) as GameObject;
			boardObj.transform.parent = box.transform;
			boardObj.transform.localPosition = Vector3.zero;
			boardObj.transform.localScale = new Vector3(4096.0f, 4096.0f, 1.0f);
			
			UIMessageBox layerComp = box.GetComponent<UIMessageBox>();
            // Stored so that DestroyMessageBox and UpdateJoystickInput can find the box's queue
            // and layer later.
            layerComp.zOrder = layerIndex;
			
			cb(layerComp);
		});
	}

	// 销毁弹窗
	public void DestroyMessageBox(GameObject pobjBox)
	{
		if(pobjBox == null)
			return;
		
		// Any object inside a box may be passed in; the box is found by searching upward from it.
		UIMessageBox box = pobjBox.GetComponentInParent<UIMessageBox>();
		
		if(box == null)
		{
			DebugLog.LogError("Try to destroy an object that is not a MessageBox");
			return;
		}
		
		if(m_pobjQuitMessageBox == box)
		{
			m_pobjQuitMessageBox = null;
		}
		else
		{
			int quenum = GetBoxQue(box.zOrder);
			
			// Only the head of its queue may be removed; a box further back is refused with an
			// error and stays queued.
			if(m_pqueMessageBox[quenum].Count < 1 || m_pqueMessageBox[quenum].Peek() != box)
			{
				DebugLog.LogError("Try to destroy a non-top MessageBox");
				return;
			}
			
			m_pqueMessageBox[quenum].Dequeue();
		}
		
		// Once the box finishes destroying, TopLayer is re-read. A hidden box that is now at the
		// front is revealed with Create navigation; anything else gets UnCover.
		box.Destroy(() => 
		{
			UILayer layer = TopLayer;
			
			if(layer.hide && layer is UIMessageBox)
			{
				Navigation nav = new Navigation();
				
				nav.previous = layer;
				nav.next = layer;
				nav.status = Navigation.Status.Create;
				layer.Atop(nav);
				layer.hide = false;
			}
			else
			{
				Navigation nav = new Navigation();
				nav.status = Navigation.Status.UnCover;
				layer.Atop(nav);
			}
		});
	}
    
	public void CloseAllMessagebox(UILayer.ZOrder layer)
	{
		// A zOrder that has no queue is ignored.
		int que = GetBoxQue(layer);

		if(que < 0)
			return;

		// The loop ends only because each Cancel takes the head off the queue, so every box is
		// closed head first.
		while(m_pqueMessageBox[que].Count > 0)
		{
			m_pqueMessageBox[que].Peek().Cancel();
		}
    }
    #endregion
    #region  引导盒
    // 生成引导弹窗
    public void CreateDialogGuideBox(string path, System.Action<StepDialog> cb)
    {
        // While a guide dialog exists, cb gets null at once and nothing is loaded.
        if (Dialogue != null) { cb(null); return; }

        // Controls stay disabled while the prefab loads. On success they are enabled again, and
        // the object is named after the last segment of the original path, without the "GUI/"
        // prefix.
        EnableControl(false);
		
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = path.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string boxName = parts[parts.Length - 1];

        ResourceSystem.LoadAsync("GUI/" + path, (prefab) => 
        {
            if(prefab == null)
            {
                DebugLog.LogWarning ("GUI prefab GUI/" + path + " could not found!");
                cb(null);
                return;
            }
            
            Dialogue = (Object.Instantiate(prefab) as GameObject).GetComponent<StepDialog>();
            
            Dialogue.transform.parent = uiCamera.transform;
            Dialogue.transform.localScale = Vector3.one;
            Dialogue.transform.localPosition = new Vector3(0.0f, 0.0f, (float)UILayer.ZOrder.Layer_Dialogue);
            Dialogue.transform.localEulerAngles = Vector3.zero;
            Dialogue.name = boxName;
            
            EnableControl(true);
            
            cb(Dialogue);
        });
    }
    // 生成给console用的引导弹窗
    public void CreateDialogGuideBoxForConsole(string path, System.Action<StepDialog> cb)
    {
        // Works the same way as CreateDialogGuideBox, but loads from under "Console/GUI/".
        if (Dialogue != null) { cb(null); return; }

        EnableControl(false);
		
        char[] sep = new char[2] { '/', '\\' };
        string[] parts = path.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        string boxName = parts[parts.Length - 1];

        ResourceSystem.LoadAsync("Console/GUI/" + path, (prefab) => 
        {
            if(prefab == null)
            {
                DebugLog.LogWarning ("Console/GUI prefab Console/GUI/" + path + " could not found!");
                cb(null);
                return;
            }
            
            Dialogue = (Object.Instantiate(prefab) as GameObject).GetComponent<StepDialog>();
            
            Dialogue.transform.parent = uiCamera.transform;
            Dialogue.transform.localScale = Vector3.one;
            Dialogue.transform.localPosition = new Vector3(0.0f, 0.0f, (float)UILayer.ZOrder.Layer_Dialogue);
            Dialogue.transform.localEulerAngles = Vector3.zero;
            Dialogue.name = boxName;
            
            EnableControl(true);
            
            cb(Dialogue);
        });
    }
    public void DestroyGuideDialog()
    {
        // With no dialog present, this only logs a warning.
        if (Dialogue != null)
        {
            Object.Destroy(Dialogue.gameObject);
            Dialogue = null;
        }
        else
        {
            DebugLog.LogWarning("Try to destroy an unmatched DialogGuide");
        }
    }

    #endregion

    #region 横幅 信息
    /// <summary>
    /// Created in Init. Only the head notice is active; later ones stay inactive until the notices
    /// ahead of them are destroyed.
    /// </summary>
    private Queue<GameObject> m_queNotices;
    #endregion

    #region 横幅 定制
    public void CreateNotice(System.Action<GameObject> cb)
    {
        ResourceSystem.LoadAsync("GUI/CommonWindows/NoticeUI", (prefab) => 
        {
			GameObject box = Object.Instantiate(prefab) as GameObject;
			
			box.transform.parent = uiCamera.transform;
			box.transform.localScale = Vector3.one;
			box.transform.localPosition = new Vector3(0.0f, 0.0f, -700.0f);
			box.transform.localEulerAngles = Vector3.zero;

			m_queNotices.Enqueue(box);

			// Only the first queued notice is shown; later ones wait inactive for DestroyNotice.
			if(m_queNotices.Count > 1) 
			{
				box.SetActive(false);
			}

			cb(box);
		});
	}

	public void DestroyNotice(GameObject notice)
	{
		// Only the head notice can be destroyed. After that, the next one is activated.
		if(m_queNotices.Count > 0 && m_queNotices.Peek() == notice)
		{
			Object.Destroy(notice);
			m_queNotices.Dequeue();

			if(m_queNotices.Count > 0) 
			{
				m_queNotices.Peek().SetActive(true);
			}
		}
		else
		{
			DebugLog.LogWarning ("Try to destroy an unmatched NoticeUI");
		}
	}
    #endregion

    #region  Loading界面
	public void StartLoading(GameObject pobjLayer = null)
    {
		if(inLoading) return;

		// A layer that is not the top only triggers a warning; loading still starts with the
		// default overlay.
		if(pobjLayer != null && !pobjLayer.transform.IsChildOf(m_listWindows[m_listWindows.Count - 1].transform))
        {
			DebugLog.LogWarning("ShowLoading not happen on the top layer");
		}
		// 加载阻挡界面
		StartLoading (null, null);
    }

	public void StartLoading(string loadbox, System.Action<GameObject> callback)
	{
		if(inLoading) return;

		// Set before the async load, so a second StartLoading call during the load is ignored.
		inLoading = true;

		if (string.IsNullOrEmpty (loadbox)) 
		{
			loadbox = "GUI/CommonWindows/LoadingUI";
		}

		// 加载阻挡界面
		ResourceSystem.LoadAsync (loadbox, (prefab) => 
		{
			// If OnLoadOK already ended the load, no overlay is spawned and callback is not
			// called.
			if(!inLoading)
			{
				return;
			}

			// An overlay that already exists is reused, and callback is skipped.
			if(m_pobjLoadingUI != null)
			{
				return;
			}

			m_pobjLoadingUI = (Object.Instantiate(prefab) as GameObject);

			m_pobjLoadingUI.transform.parent = uiCamera.transform;
			m_pobjLoadingUI.transform.localScale = Vector3.one;
			m_pobjLoadingUI.transform.localPosition = new Vector3(0.0f, 0.0f, (float)UILayer.ZOrder.Layer_Loading);
			m_pobjLoadingUI.transform.localEulerAngles = Vector3.zero;

			if(callback != null)
			{
				callback(m_pobjLoadingUI);
			}
		});
	}
    
	public void OnLoadOK(GameObject pobjLayer = null)
    {
        if(!inLoading)
        {
            return;
        }

		inLoading = false;

		// A load that belongs to a top window still doing its first load hands over to
		// OnNewWindowReady, which removes the overlay after the fade. Any other load removes the
		// overlay here.
		if (pobjLayer != null && pobjLayer.transform.IsChildOf(TopWindow.transform) && !TopWindow.inited)
        {
            OnNewWindowReady(TopWindow);
        }
        else 
        {
            // 对应ShowLoading没有加载新创建窗口的情况
            // 销毁窗口阻挡界面
            if(m_pobjLoadingUI != null)
            {
                Object.Destroy(m_pobjLoadingUI);
                m_pobjLoadingUI = null;
            }
        }
    }

	public void OnWindowLoadFailedAndBackward(UILayer window)
	{
		if(!inLoading)
		{
			return;
		}
		
		inLoading = false;

		// inLoading is cleared even when the window is not the uninitialised top; in that case
		// nothing else changes.
		if(window != TopWindow || window.inited)
		{
			return;
		}

		if(m_pobjLoadingUI != null)
		{
			Object.Destroy(m_pobjLoadingUI);
			m_pobjLoadingUI = null;
		}

		DestroyPendingWindows();

		// The failed window is popped at once. The remaining stack then gets the same WindowDown
		// and Atop sequence as OnNewWindowReady, but without a fade.
		DestroyWindow(window);
		
		Navigation nav = new Navigation();
		nav.status = Navigation.Status.WindowDown;
		nav.next = TopWindow;
		
		for(int i = 0; i < m_listWindows.Count - 1; ++i)
		{
			nav.previous = m_listWindows[i];
			m_listWindows[i].WindowDown(nav, m_listWindows.Count - i);
		}
		
		nav = new Navigation();
		nav.status = Navigation.Status.Create;
		nav.next =  SecondWindow;
		nav.previous = TopWindow;
		
		TopWindow.hide = false;
		TopWindow.Atop(nav);
    }
    #endregion

    #region 消息
    // 广播内容到所有界面
    public void BroadcastMessage(string function, System.Object param)
    {
        // The list and queues are copied into arrays first, so a handler that opens or closes
        // windows or boxes cannot break the iteration. The quit box is not included.
        UILayer[] arrLayers = new UILayer[m_listWindows.Count];
        m_listWindows.CopyTo(arrLayers);
        foreach (UILayer s in arrLayers)
        {
            BroadCast(s.gameObject, function, param);
        }

        foreach (Queue<UIMessageBox> que in m_pqueMessageBox)
        {
            UIMessageBox[] arrMsgs = new UIMessageBox[que.Count];
            que.CopyTo(arrMsgs, 0);
            foreach (UIMessageBox s in arrMsgs)
            {
                BroadCast(s.gameObject, function, param);
            }
        }
    }

    // 广播内容到所有界面
    public void BroadcastMessage(string function)
    {
        // The same as the overload above, but sends the message with no argument.
        UILayer[] arrLayers = new UILayer[m_listWindows.Count];
        m_listWindows.CopyTo(arrLayers);

        foreach (UILayer s in arrLayers)
        {
            BroadCast(s.gameObject, function);
        }

        foreach (Queue<UIMessageBox> que in m_pqueMessageBox)
        {
            UIMessageBox[] arrMsgs = new UIMessageBox[que.Count];
            que.CopyTo(arrMsgs, 0);

            foreach (UIMessageBox s in arrMsgs)
            {
                BroadCast(s.gameObject, function);
            }
        }
    }

    // 向子节点广播消息
    private void BroadCast(GameObject go, string function, params System.Object[] param)
    {
        // Includes inactive children. Each SendMessage is wrapped so that an exception in one
        // receiver does not stop the rest; only the first element of param is sent.
        Transform[] arrTrans = go.transform.GetComponentsInChildren<Transform>(true);

        for (int i = 0, iMax = arrTrans.Length; i < iMax; ++i)
        {
            try
            {
                if (param != null && param.Length > 0)
                {
                    arrTrans[i].SendMessage(function, param[0], SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    arrTrans[i].SendMessage(function, SendMessageOptions.DontRequireReceiver);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
    #endregion
}
