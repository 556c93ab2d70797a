/*
 * Connects Unity to a Java-side Android plugin for account login and controller input. Init binds
 * the plugin under the same Name the singleton GameObject carries, and the public one-string
 * methods such as onInitFinish, onLoginCallback and onDKey take the replies by that name. Login
 * stores its callback and starts authorization. The chain goes onLoginCallback, then getUserInfo,
 * then onGetUserInfoCallback, which fills the user properties and calls the stored callback. Init
 * must run first, because Login only uses the plugin when Ready is true. Key and axis messages
 * write into static arrays that GetKey and GetAxisRaw read back.
 */
using UnityEngine;

public class AliYunSDK : MonoBehaviour
{
	private static AliYunSDK _instance;
	public static AliYunSDK Instance
	{
		get
		{
			if(null == _instance)
			{
				_instance = new GameObject().AddComponent<AliYunSDK>();
				DontDestroyOnLoad(_instance.gameObject);
				// The name must equal the Name string passed to Bind in Init.
				_instance.gameObject.name = Name;
			}
			return _instance;
		}
	}

	public bool Ready { get; protected set; }

	public enum AliyunKeyCode
	{
		A = 0,
		B = 1,
		X = 2,
		Y = 3,
		LB = 4,
		RB = 5,
		MENU = 6,
		UP = 7,
		DOWN = 8,
		LEFT = 9,
		RIGHT = 10,
		CENTER = 11,
		BACK = 12,
		HOME = 13,
		Count = 14,
	}

	public enum AxisValues
	{
		lx = 0,
		ly = 1,
		rx = 2,
		ry = 3,
		lt = 4,
		rt = 5,
	}

	/// <summary>
	/// onDKey converts these numbers to AliyunKeyCode by member name, so each member here needs a
	/// same-named AliyunKeyCode member.
	/// </summary>
	private enum KeyNumCode
	{
		A = 96,
		B = 97,	
		X = 99,
		Y = 100,
		LB = 102,
		RB = 103,
		MENU = 110,
		UP = 19,
		DOWN = 20,
		LEFT = 21,
		RIGHT = 22,
		CENTER = 23,
		BACK = 4,
		HOME = 3,

	}

	private static string Name = "AliYunSDK";
	private static string strKeycodes = "mKeyCodes[0]=";
	private static string strActions = "mActions[0]=";
	private static string strEnd = ",";

	private bool bLogin = false;
	public bool IsLogin
	{
		get
		{
			return bLogin;
		}
	}

	public string UserId { get; protected set; }

	public string UserAuthCode { get; protected set; }

	public string Credit { get; protected set; }

	public string NickName { get; protected set; }
	
	private static AndroidJavaObject AliYunPlugin = null;
	
	private static AndroidJavaObject AliYunSDKJavaObject = null;
	
	/// <summary>
	/// Holds one flag per AliyunKeyCode, indexed by its value. onDKey sets a flag to true when the
	/// reported state is 0.
	/// </summary>
	private static bool[] AliyunKeyFlags = new bool[(int)AliyunKeyCode.Count];
	
	private static float[] AxisValuesFlags = new float[(int)AliyunKeyCode.Count];

	public void Init()
	{
		Ready = false;
		bLogin = false;
		try {
			AliYunPlugin=new AndroidJavaClass("com.laserAliyun.DeviceMain");
			// Ready takes Bind's result. If Bind throws, the exception is swallowed and Ready
			// stays false.
			Ready = AliYunPlugin.CallStatic<bool>("Bind",Name);
		}catch(System.Exception e){
			
		}
	}
	
	public void onInitFinish(string str)
	{
		bool initOk = false;
		if(str.Equals("1"))
		{
			initOk = true;
		}
		
		// Uses &= so this reply can only clear Ready, never set it. "1" keeps Bind's result and
		// any other string makes it false.
		Ready &= initOk;
		
		DebugLog.Log("onInitFinish: " + Ready);
	}
	
	protected System.Action onLogin = null;
	
	public void Login(System.Action onLogin)
	{
		// When not ready, the callback runs at once and IsLogin stays false.
		if(!Ready)
		{
			onLogin();
			return;
		}
		
		this.onLogin = onLogin;
		
		try {
			AliYunSDKJavaObject = new AndroidJavaClass ("com.laserAliyun.LaserAliyunSdk");
			
			// If isAuth is true, checkAuthAndLogin is skipped and the code goes straight to
			// getUserInfo. The result arrives in onGetUserInfoCallback.
			bool authorized = AliYunSDKJavaObject.CallStatic<bool>("isAuth");
			
			if(authorized)
			{
				DebugLog.Log("C#isAuth: true");
				AliYunSDKJavaObject.CallStatic ("getUserInfo");
				return;
			}
			
			authorized = AliYunSDKJavaObject.CallStatic<bool>("checkAuthAndLogin");
			
			if(authorized)
			{
				DebugLog.Log("C#checkAuthAndLogin: true");
				AliYunSDKJavaObject.CallStatic ("getUserInfo");
			}
			else{
				DebugLog.Log("C#checkAuthAndLogin: false");
				
				GameClient.Instance.PopGeneralMessageBox(string.Empty, "Login err", null);

				bLogin = false;
				onLogin();
			}
			
		}catch(System.Exception e) {
			DebugLog.Log("C#Login err: " + e.ToString());
			bLogin = false;
			onLogin();
		}
	}
	
	public void onLoginCallback(string str)
	{
		DebugLog.Log("C#onLoginCallback: " + str);
		
		int nRetcode = -1;
		// A positive code fetches the user info, and zero or a negative code ends login as failed.
		// A non-numeric string is ignored and does not call onLogin.
		if(int.TryParse(str, out nRetcode))
		{
			if(nRetcode > 0)
			{
				AliYunSDKJavaObject.CallStatic ("getUserInfo");
			}
			else
			{
				bLogin = false;
				onLogin();
			}
		}

	}
	
	public void onGetUserInfoCallback(string str)
	{
		int nRetcode = -1;
		// A reply that parses as an integer is treated as an error code. Anything else is read as
		// the user record.
		if(int.TryParse(str, out nRetcode))
		{
			DebugLog.Log("C#onGetUserInfoCallback err: " + str);
			
			bLogin = false;

			onLogin();
			return;
		}
		
		// The record has the fields id|authcode|credit|nickname. Any extra fields are joined onto
		// NickName without the pipes, so "7|k|100|Bo|b" gives NickName "Bob".
		string[] strs = str.Split('|');
		
		if(strs.Length >= 4)
		{
			UserId = strs[0];
			UserAuthCode = strs[1];
			
			Credit = strs[2];
			NickName = strs[3];
			if(strs.Length > 4)
			{
				for(int i = 4; i < strs.Length; i ++)
				{
					NickName += strs[i];
				}
			}
		}
		
		DebugLog.Log("C#UserInfo: " + UserId + "_" + Credit +  "_" + NickName);
		
		bLogin = true;
		
		onLogin();
	}
	
	public void Logout()
	{
	}

	public void changeAccount()
	{
		// Uses the Java class set in Login, so Login must have run first.
		AliYunSDKJavaObject.CallStatic("changeAccount");
	}

	public void onMSensor(string str)
	{
	}
	
	public void onCombKey(string str)
	{		
	}

	public void log(string str)
	{		
		DebugLog.Log(str);
	}
	
	public void onDKey(string str)
	{	
		DebugLog.Log("AliYunSDKonDKey:" + str);
		
		// The expected format is "code=state". For example, "96=0" parses to KeyNumCode.A, then to
		// AliyunKeyCode.A, and sets its flag to true.
		string[] strs = str.Split('=');
		
		if(strs.Length == 2)
		{
			KeyNumCode KeyNumCodes = (KeyNumCode)System.Enum.Parse(typeof(KeyNumCode), strs[0].ToString());
			AliyunKeyCode aliyunKeyCode = (AliyunKeyCode)System.Enum.Parse(typeof(AliyunKeyCode), KeyNumCodes.ToString());
			int n = 0;
			// If the state is not an integer, the flag keeps its previous value.
			if(int.TryParse(strs[1], out n))
			{
				AliyunKeyFlags[(int)aliyunKeyCode] = n == 0;
			}
			
			if(AliyunKeyFlags[(int)aliyunKeyCode])
			{
				DebugLog.Log(aliyunKeyCode.ToString() + ": " + AliyunKeyFlags[(int)aliyunKeyCode]);
			}
		}

	}
	
	public void onJMotion(string str)
	{	
		if(string.IsNullOrEmpty(str))
			return;
		
		// Reads comma-separated "axis=value" pairs. "lx=0.5,ly=0.2" stores lx 0.5 and ly -0.2,
		// because the ly and ry values are negated. An unknown axis name or a bad number makes
		// Parse throw.
		string[] strs = str.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < strs.Length; i ++)
		{
			string[] values = strs[i].Split('=');
			if(values.Length == 2)
			{
				AxisValues axisValue = (AxisValues)System.Enum.Parse(typeof(AxisValues), values[0]);
				float f = float.Parse(values[1]);
				
				if(axisValue == AxisValues.ly || axisValue == AxisValues.ry)
				{
					f = -f;
				}
				AxisValuesFlags[(int)axisValue] = f;
		
				// The 0.1 threshold only limits logging. The stored value is kept as is.
				if(Mathf.Abs(f) > 0.1f)
				{
					DebugLog.Log(axisValue.ToString() + ": " + f);
				}
			}
		}
	}
	
	public void onAMouse(string str)
	{	
	}

	public bool GetKey(AliyunKeyCode key)
	{
		// Returns the last state onDKey reported. Nothing resets it per frame, so it stays true
		// until a release message arrives.
		if(AliyunKeyFlags[(int)key])
		{
			DebugLog.Log("C#GetKey: " + AliyunKeyFlags[(int)key]);
		}
		return AliyunKeyFlags[(int)key];
	}
	public float GetAxisRaw(AxisValues axis)
	{
		if(Mathf.Abs(AxisValuesFlags[(int)axis]) > 0.1f)
		{
			DebugLog.Log("GetAxisRaw: " + axis.ToString() + "  " + AxisValuesFlags[(int)axis]);
		}
		return AxisValuesFlags[(int)axis];
	}
}
