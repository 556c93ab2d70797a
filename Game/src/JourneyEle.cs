/*
 * Fills one list row for a journey entry from its JSON and forwards selection and reward actions.
 * setThief sets the colored name, the visible status widgets, the colored HP text, the other
 * labels and the gray state. OnClick sends the row's UserJourneyId up the hierarchy as
 * OnClickThieve, and OnCancelSelect grays the row again when that id is deselected. OnClickGet
 * opens a JourneykillPoint panel under the object passed to setThief.
 */
using UnityEngine;
using System;
using LitJson;
public class JourneyEle : MonoBehaviour
{
	public StringIDLabel m_strIDThieveType;
	public StringIDLabel m_strIDRunaway_1;
	public UITexture m_strIDRunaway_2;
	public StringIDLabel m_strIDRunaway_3;
	public StringIDLabel m_labelLevel;
	public UILabel m_labelAttack;
	public UILabel m_labelAttackNum;
	public StringIDLabel m_labelDiscoverer;
	public StringIDLabel m_labelLastAttack;
	public UITexture m_texHeaderPic;
	public TimeCountdown m_labelRunawayTime;
	public UISprite m_sprBackground;
	public UIButton m_btnGet;
	private string m_n32ID;
	private JsonData m_JsData;
	GameObject m_parent;
	
	public void setThief(JsonData thief, bool isSelect,GameObject obj)
    {
		m_parent = obj;
		m_n32ID = thief["UserJourneyId"].ToString();
		m_JsData = thief;
		if (thief["JourneyName"] == null)
        {
			m_strIDThieveType.text = string.Empty;
		}
		else
        {
			// Grade picks the color prefix of the name; any grade other than 1 to 5 leaves the
			// label text as it was.
			switch (int.Parse(thief["Grade"].ToString()))
            {
			case 1:
				m_strIDThieveType.text = "[ffffd0]" +(thief["JourneyName"] == null ? string.Empty : thief["JourneyName"].ToString());
				break;
			case 2:
				m_strIDThieveType.text = "[00ff00]" + thief["JourneyName"].ToString();
				break;
			case 3:
				m_strIDThieveType.text = "[0000ff]" + thief["JourneyName"].ToString();
				break;
			case 4:
				m_strIDThieveType.text = "[ff00ff]" + thief["JourneyName"].ToString();
				break;
			case 5:
				m_strIDThieveType.text = "[fff000]" + thief["JourneyName"].ToString();
				break;
			}
		}
		// A row with an award waiting shows only the get button. Otherwise exactly one status
		// display is shown: one for status "2", one for an expired flee time, or a running
		// countdown.
		if (thief["enableAward"].ToString() == "1")
        {
			m_labelRunawayTime.gameObject.SetActive(false);
			m_strIDRunaway_1.gameObject.SetActive(false);
			m_strIDRunaway_2.gameObject.SetActive(false);
			m_strIDRunaway_3.gameObject.SetActive(false);
			m_btnGet.gameObject.SetActive(true);
		}
		else
        {
			m_btnGet.gameObject.SetActive(false);
			
			if (thief["Status"].ToString() == "2")
            {
				m_labelRunawayTime.gameObject.SetActive(false);
				m_strIDRunaway_1.gameObject.SetActive(false);
				m_strIDRunaway_2.gameObject.SetActive(true);
				m_strIDRunaway_3.gameObject.SetActive(false);
			}
			else if (int.Parse(thief["FleeTime"].ToString()) <= 0)
            {
				m_labelRunawayTime.gameObject.SetActive(false);
				m_strIDRunaway_1.gameObject.SetActive(false);
				m_strIDRunaway_2.gameObject.SetActive(false);
				m_strIDRunaway_3.gameObject.SetActive(true);
			}
			else
            {
				m_labelRunawayTime.gameObject.SetActive(true);
				m_strIDRunaway_1.gameObject.SetActive(true);
				m_labelRunawayTime.setTime(int.Parse(thief["FleeTime"].ToString()));
				m_strIDRunaway_2.gameObject.SetActive(false);
				m_strIDRunaway_3.gameObject.SetActive(false);
			}
			
		}

		m_labelLevel.text = thief["Level"].ToString();
		// HP color: a share of the maximum above 0.2 and below 0.5 is yellow, 0.2 or less is red,
		// and anything else is plain. Example: 30/100 = 0.3 is yellow and 20/100 = 0.2 is red. A
		// maximum of 0 falls through to plain text.
		if ( int.Parse(thief["HPCount"].ToString()) > 0 && (float)int.Parse(thief["HPCurrent"].ToString()) / (float)int.Parse(thief["HPCount"].ToString()) < 0.5f && (float)int.Parse(thief["HPCurrent"].ToString()) / (float)int.Parse(thief["HPCount"].ToString()) > 0.2f) {
			m_labelAttack.text = "[ffff00]" + thief["HPCurrent"].ToString() + "[-]/" + thief["HPCount"].ToString();
		} else if (int.Parse(thief["HPCount"].ToString()) > 0 &&  (float)int.Parse(thief["HPCurrent"].ToString()) / (float)int.Parse(thief["HPCount"].ToString()) <= 0.2f) {
			m_labelAttack.text = "[ff0000]" + thief["HPCurrent"].ToString() + "[-]/" + thief["HPCount"].ToString();
		} else {
			m_labelAttack.text = thief["HPCurrent"].ToString() + "/" + thief["HPCount"].ToString();
		}
		m_labelAttackNum.text = thief["Round"].ToString();
		m_labelDiscoverer.text = thief["NickName"].ToString();
		m_labelLastAttack.text = thief["LastAttackerName"].ToString();
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(thief["JourneyAvatar"].ToString()), (asset) => {
			m_texHeaderPic.mainTexture = asset as Texture;
		});

		// A selected row keeps its normal color; the other rows are grayed.
		if(isSelect)
		   Common.setGrayColor(m_sprBackground.gameObject, false);
		else
		   Common.setGrayColor(m_sprBackground.gameObject, true);
	}


	void OnClick()
    {
		// Parents receive the id, and the row un-grays itself immediately.
		SendMessageUpwards("OnClickThieve",m_n32ID);
		Common.setGrayColor(m_sprBackground.gameObject, false);

	}
	/// <summary>
	/// Rows whose id differs ignore the call.
	/// </summary>
	private void OnCancelSelect(string id)
    {
		if(id.Equals(m_n32ID))
		    Common.setGrayColor(m_sprBackground.gameObject, true);
	}

	private void OnClickGet()
	{
		// The prefab is loaded asynchronously, parented to the object given to setThief, and
		// initialized with this row's journey id.
		ResourceSystem.LoadAsync("GUI/Journey/JourneykillPoint", prefab => {
			var go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = m_parent.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
			var panel = go.GetComponent<JourneykillPoint>();
			panel.Init(m_n32ID);
		});
	}
}
