/*
 * A click opens chat with z and Mode, then sends CloseCampaign to the root window, which may
 * ignore it.
 */
using UnityEngine;

public class ChatHints : MonoBehaviour {

    public string Mode = string.Empty;

    public float z = -100;

    private void OnClick()
    {
        ChatUI.Instance.Open(z, Mode);
        UISystem.Instance.RootWindow.SendMessage("CloseCampaign", SendMessageOptions.DontRequireReceiver);
    }
}
