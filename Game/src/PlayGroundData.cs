/*
 * Shared playground values, filled from the account check and read by other screens.
 */
using UnityEngine;

public class PlayGroundData : Singleton<PlayGroundData> {
	public int m_n32Exchange;
	public int m_n32Tokens;
	public string m_strSuid = string.Empty;
}
