/*
 * Forwards a click upward to parent objects as an OnClickThieveWar message.
 */
using UnityEngine;

public class ThieveNoticeBtnMsg : MonoBehaviour
{
    void OnClick()
    {
        SendMessageUpwards("OnClickThieveWar");
    }
}
