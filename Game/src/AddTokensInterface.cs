/*
 * A popup that converts one of six preset cash amounts into tokens. Start works out each token
 * amount from the shared exchange rate. The arrow handlers step cnt between 0 and 5 and show the
 * matching pair. Confirming posts the shown cash amount, and the reply deducts cash and adds
 * tokens to the shared totals.
 */
using UnityEngine;
public class AddTokensInterface : MonoBehaviour {

	public UILabel m_labelCash;
	public UILabel m_labelToken;
	public int[] m_n32Cash = new int[6];
	int[] m_n32token = new int[6];
	int cnt;
	void Start () {
		// Amounts are fixed when the popup opens; e.g. cash 30 at rate 10 gives 300 tokens.
		m_n32token[0] = m_n32Cash[0] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		m_n32token[1] = m_n32Cash[1] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		m_n32token[2] = m_n32Cash[2] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		m_n32token[3] = m_n32Cash[3] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		m_n32token[4] = m_n32Cash[4] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		m_n32token[5] = m_n32Cash[5] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
		cnt = 0;
		m_labelCash.text = m_n32Cash[cnt].ToString();
		m_labelToken.text = m_n32token[cnt].ToString();
	}
	void OnClickLeft() {
		if (cnt == 0) return;
		cnt--;
		m_labelCash.text = m_n32Cash[cnt].ToString();
		m_labelToken.text = m_n32token[cnt].ToString();
	}
	void OnClickRight() {
		if (cnt >= 5) return;
		cnt++;
		m_labelCash.text = m_n32Cash[cnt].ToString();
		m_labelToken.text = m_n32token[cnt].ToString();
	}
	void OnCancelButton() {
		Destroy(gameObject);
	}
	void OnSureButton() {
		WWWForm dicPost = new WWWForm();
		// The count sent is the cash label's text, which is set to m_n32Cash[cnt] on open and
		// after every arrow step.
		dicPost.AddField("crystalCount",m_labelCash.text);
		dicPost.AddField("suid",Singleton<PlayGroundData>.Instance.m_strSuid);
		PlayGroundServer.Instance.Request2("login.php?do=exchangeTokens", dicPost, OnAckExchange);
		UISystem.Instance.StartLoading();
	}
	void OnAckExchange(PlayGroundServer.Response res) {
		UISystem.Instance.OnLoadOK();
		if (!res.Success) return;
		UserData.Instance.Info.Cash -= int.Parse(res.Data["crystalCount"].ToString()); 
		Singleton<PlayGroundData>.Instance.m_n32Tokens += int.Parse(res.Data["num"].ToString());
	}
}
