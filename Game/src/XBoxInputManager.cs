using UnityEngine;

/// <summary>
/// Plain singleton, not a MonoBehaviour; button, controller and user queries return fixed values.
/// </summary>
public class XBoxInputManager
{
    private static XBoxInputManager _instance = null;

    public enum KeyCode
    {
        /// <summary>
        /// A
        /// </summary>
        ButtonA = 0,
        /// <summary>
        /// B
        /// </summary>
        ButtonB = 1,
        /// <summary>
        /// X
        /// </summary>
        ButtonX = 2,
        /// <summary>
        /// Y
        /// </summary>
        ButtonY = 3,
        /// <summary>
        /// LB
        /// </summary>
        ButtonLeftShoulder = 4,
        /// <summary>
        /// RB
        /// </summary>
        ButtonRightShoulder = 5,
        /// <summary>
        /// LS
        /// </summary>
        ButtonLeftThumbstick = 6,
        /// <summary>
        /// RS
        /// </summary>
        ButtonRightThumbstick = 7,
        /// <summary>
        /// DPad Up
        /// </summary>
        ButtonDPadUp = 8,
        /// <summary>
        /// dpad down
        /// </summary>
        ButtonDPadDown = 9,
        /// <summary>
        /// dpad left
        /// </summary>
        ButtonDPadLeft = 10,
        /// <summary>
        /// dpad right
        /// </summary>
        ButtonDPadRight = 11,
        /// <summary>
        /// Number of buttons count
        /// </summary>
        Count = 12,
    }


    private GeneralMessageBox m_GeneralMessageBox;


    /// <summary>
    /// First controller id
    /// </summary>
    private ulong FirstControllerId { get; set; }

    /// <summary>
    /// Whether have main game pad
    /// </summary>
    private bool HaveMainGamepad { get; set; }

    /// <summary>
    /// the game main gamepad can active
    /// </summary>
    private bool CanShowPop
    {
        get
        {
            return !this.HaveMainGamepad && XBoxSDK.Instance.CurrentUser != null;
        }
    }

    /// <summary>
    /// push last click A, use judge double click
    /// </summary>
    private uint m_LastClickA;

    /// <summary>
    /// private construct
    /// </summary>
    private XBoxInputManager()
    { }

    /// <summary>
    /// The singleton instance of current class.
    /// </summary>
    public static XBoxInputManager Instance
    {
        get
        {
            // Not thread-safe; the inner check repeats the outer one with no lock.
            if (_instance == null)
            {
                // Because XBoxInputManager is not a MonoBehavior, we need to new it.
                if (_instance == null)
                    _instance = new XBoxInputManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Init set
    /// </summary>
    public void Init()
    {
        this.InitData();
    }

    /// <summary>
    /// Init Data
    /// </summary>
    public void InitData()
    {
        this.FirstControllerId = 0;
        this.HaveMainGamepad = false;
    }

    /// <summary>
    /// Get key
    /// </summary>
    /// <param name="code">code</param>
    /// <returns>return button down</returns>
    public bool GetKey(XBoxInputManager.KeyCode code)
    {

        return false;
    }

    /// <summary>
    /// Get Axis
    /// </summary>
    /// <param name="axis">axis string</param>
    /// <returns>value of axis</returns>
    public float GetAxis(string axis)
    {
        return Input.GetAxisRaw(axis);
    }

    /// <summary>
    /// have controller id
    /// </summary>
    /// <returns>controller id</returns>
    public ulong HaveValidControllerId()
    {
        return 0;
    }

    /// <summary>
    /// Get valid user ID
    /// </summary>
    /// <returns></returns>
    public int GetValidUserID()
    {
        return -1;
    }


    



    /// <summary>
    /// Popup game active UI
    /// </summary>
    public void PopupActiveGamepad()
    {
        if (!this.CanShowPop)
            return;

    }

    /// <summary>
    /// Set this gamepad as valid
    /// </summary>
    /// <param name="joystickid">joystick id</param>
    /// <returns>true when success, false when fail</returns>
    public bool SetThisGamepad(uint joystickid)
    {
       

        return true;

    }

    /// <summary>
    /// If need play operation close message box
    /// </summary>
    public void ClosePopupActiveGamepad()
    {
        if (this.m_GeneralMessageBox != null)
        {
            m_GeneralMessageBox.Cancel();
        }

        this.m_GeneralMessageBox = null;
    }


    /// <summary>
    /// Update All link gamepad
    /// </summary>
    private void UpdateAllLinkGamepad()
    {

    }

    /// <summary>
    /// when sign in complete
    /// </summary>
    public void SignInComplete()
    {

    }

    /// <summary>
    /// On Gamepad State Change
    /// </summary>
    /// <param name="ctrlIndex">joystick id</param>
    /// <param name="isConnected">is connect</param>
    public void OnGamepadStateChange(uint ctrlIndex, bool isConnected)
    {

    }
}
