/*
 * Switches the album screen between a cards panel and a runes panel; each click handler swaps the
 * two buttons' sprites and depths and shows one panel while hiding the other. OnLoad clears
 * m_bCurIsCards before calling OnClickCards, so the early-return guard lets the call through and
 * the cards tab opens first. Update rescales the content whenever the screen width changes.
 */
using UnityEngine;

public class AlbumInterface : UILayer
{
	public UISprite			m_sprBtnBgCard;
	public UISprite			m_sprBtnBgRune;

	public Menu_Cards		m_cardsInterface;
	public Menu_Runes		m_runesInterface;

    //Transform locate in layer may change size  
    public Transform m_tsfContent;

	private int      m_nWidthRecord;
	private bool     m_bCurIsCards = true;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		
		m_bCurIsCards = false;
		OnClickCards();
    }

    void OnClickCards()
    {
		if(m_bCurIsCards)	return;
		
        m_bCurIsCards = true;
        m_sprBtnBgCard.spriteName = "button_huodong1";
        m_sprBtnBgCard.depth = 2;
        m_sprBtnBgRune.spriteName = "button_huodong2";
        m_sprBtnBgRune.depth = 0;

		m_cardsInterface.Show(true);
		m_runesInterface.Show(false);
    }

    void OnClickRunes()
    {
		if(!m_bCurIsCards)	return;
		
        m_bCurIsCards = false;
        m_sprBtnBgRune.spriteName = "button_huodong1";
        m_sprBtnBgRune.depth = 2;
        m_sprBtnBgCard.spriteName = "button_huodong2";
        m_sprBtnBgCard.depth = 0;

		m_runesInterface.Show(true);
		m_cardsInterface.Show(false);
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
	
    //in 16:9 screen shotcut edge of buttons
	private void Update()
	{
		base.Update();
		
        if(Screen.width == m_nWidthRecord ) return;
        m_nWidthRecord = Screen.width;
		
		// Tall screens shrink the content: 1280x800 gives 0.625, which is above 0.59375, so the
		// scale is 0.9; 1920x1080 gives 0.5625, so the scale is 1.
		float f = (float)Screen.height / (float)Screen.width;
		f = (f > 0.59375f) ? 0.9f : 1f;
		m_tsfContent.localScale = new Vector3(f, f, 1);
	}
}
