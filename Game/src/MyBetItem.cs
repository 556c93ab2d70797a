/*
 * Fills one row of the player's bet history from a JSON entry: time, battle, chosen side and
 * stake. A result of "1" shows the win image, "2" shows the loss image, and any other value shows
 * neither.
 */
using UnityEngine;
using LitJson;

public class MyBetItem : MonoBehaviour
{
    public UILabel label0;
    public UILabel label1;
    public UILabel label2;
    public UILabel label3;
    public GameObject m_texfailure;//战败
    public GameObject m_texSuccess;//胜利

    public void Init(JsonData d)
    {
        label0.text = d["battleTime"].ToString();
        label1.text = d["battleInfo"].ToString();
        label2.text = d["betSide"].ToString();
        label3.text = d["betMoney"].ToString();
        if (d["result"].ToString() == "1")
        {
            m_texSuccess.SetActive(true);
            m_texfailure.SetActive(false);
        }
        else if (d["result"].ToString() == "2")
        {
            m_texSuccess.SetActive(false);
            m_texfailure.SetActive(true);
        }
        else
        {
            m_texSuccess.SetActive(false);
            m_texfailure.SetActive(false);
        }
    }
}
