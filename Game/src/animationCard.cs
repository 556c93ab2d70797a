/*
 * Drives one offer slot of the draft window. Init replaces the slot's card after a delay and
 * slides it in from the "from" marker to "to". A click shows the card's details, and the select
 * button sends OnSelectCard up the hierarchy. MoveCardEndpos slides the picked card toward the
 * parent's "endTo" marker and reports OnMoveCardEnd, while the other slots drop their cards.
 */
using UnityEngine;

public class animationCard : MonoBehaviour {

    CardObject m_cardObject;

    string m_strCardID;

    bool m_bIsMoving;

    float m_fSpeed = 0.5f;

    public void Init(string id,float time)
    {
        // Destroy old card firstly
        CardObject.Destroy(m_cardObject);
        
        m_strCardID = id;
        // The card is built on a later tick after the given delay, so m_cardObject stays null
        // until then and clicks are ignored.
        GameClient.Instance.NextTick(() =>
        {
            m_cardObject = CardObject.Create(CardObject.Type.Middle, transform);
            m_cardObject.Init(Singleton<CardDataBase>.Instance.GetCardForID(id));
            m_cardObject.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            
            TweenPosition tweenPos = m_cardObject.gameObject.AddComponent<TweenPosition>();
            tweenPos.from = transform.Find("from").localPosition;
            tweenPos.to = transform.Find("to").localPosition;
            tweenPos.duration = m_fSpeed;
            tweenPos.Play(true);

            tweenPos.onFinished = delegate(UITweener tween)
            {
                Destroy(tweenPos);
                m_bIsMoving = false;
            };
        }, time);
    }

    void OnSelectBtn()
    {
        if(m_cardObject == null)
        {
            return;
        }
        if(string.IsNullOrEmpty(m_strCardID))
        {
            return;
        }
        
        if(m_bIsMoving)
        {
            return;
        }

        SendMessageUpwards("OnSelectCard", m_strCardID);
    }

    

    void OnClick()
    {
        if(m_cardObject == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(m_strCardID))
        {
            return;
        }

        if (m_bIsMoving)
        {
            return;
        }

        // A temporary UserCardInfo for this card id feeds the detail popup, with both buttons
        // hidden.
        UserCardInfo _UserCard = new UserCardInfo("0", m_strCardID, 15, true, null, 0, 0, 0, 0);
        TiptopCardRuneDetails.ShowUserCard(_UserCard, TiptopCardRuneDetails.ButtonType.DontShow, TiptopCardRuneDetails.ButtonType.DontShow);
    }

    public void MoveCardEndpos(string id)
    {
        
        if(m_cardObject == null)
        {
            return;
        }

        if (m_strCardID == id)
        {
            TweenPosition tweenPos = m_cardObject.gameObject.AddComponent<TweenPosition>();
            tweenPos.from = transform.Find("to").localPosition;
            // endTo is in the parent's space, so the slot's own position is subtracted: endTo
            // (0,-200) with the slot at (150,0) gives (-150,-200).
            tweenPos.to = transform.parent.Find("endTo").localPosition - transform.localPosition;
            tweenPos.duration = m_fSpeed;


            // The id is copied because m_strCardID is cleared below, before the tween ends.
            string temID = m_strCardID;
            m_bIsMoving = true;
            tweenPos.onFinished = delegate(UITweener tween)
            {
                CardObject.Destroy(m_cardObject) ;
                m_bIsMoving = false;
                SendMessageUpwards("OnMoveCardEnd", temID);
            };
            tweenPos.Play(true);
        }
        else
        {
            CardObject.Destroy(m_cardObject);          
        }

        // Clearing the id makes the slot ignore clicks until the next Init.
        m_strCardID = string.Empty;
       

    }


}
