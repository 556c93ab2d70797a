/*
 * Forwards a click as the OnClickBossWar message to this object and its parents.
 */
using UnityEngine;

public class bossNoticeBtnMsg : MonoBehaviour 
{
	void OnClick ()
	{
		SendMessageUpwards ("OnClickBossWar");
	}
}
