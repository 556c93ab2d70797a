/*
 * Provides one persistent DevicePlugin that returns a device identifier. It asks the SDK for a
 * device id, falls back to the MAC address, and then falls back to Unity's device identifier. In
 * the editor it returns Unity's identifier directly.
 */
using UnityEngine;
public class DevicePlugin : MonoBehaviour
{
    static DevicePlugin _instance = null;
    public static DevicePlugin Instance
    {
        get
        {
            if (_instance == null)
            {

                // A DevicePlugin already in the scene is reused before a new one is created.
                // Either way it is kept across scene loads.
                _instance = FindObjectOfType(typeof(DevicePlugin)) as DevicePlugin;
                if (_instance == null)
                {
                    var go = new GameObject();
                    _instance = go.AddComponent<DevicePlugin>();
                    _instance.gameObject.name = "DevicePlugin";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    ///  获取设备Id
    /// </summary>
    /// <returns></returns>
    public string getDeviceUniqueId()
    {
		string strDeviceId = string.Empty;
        if (Application.isEditor)
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
		strDeviceId = allSdk.AllSdkMain.instance().getDeviceId();
		// Each fallback runs only when the previous result is null or empty.
		if (strDeviceId == string.Empty || strDeviceId == null){
			strDeviceId = allSdk.AllSdkMain.instance().getMacAddress();
		} 
		if (strDeviceId == string.Empty || strDeviceId == null) {
			strDeviceId = SystemInfo.deviceUniqueIdentifier;
		}
        return strDeviceId;
    }
    /// <summary>
    ///  获取机器唯一广告Id
    /// </summary>
    public string IDFA
    {
        // Always returns an empty string.
        get { return string.Empty; }
    }
}
