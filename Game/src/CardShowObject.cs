/*
 * Shows either a card face or a card back on a prefab that Create instantiates under a parent
 * transform. Init with a UserCardInfo passes its fields to the CardData overload, which fills in
 * the name, stars, wait and an optional skill row. The frame, art and skill-icon textures load
 * asynchronously, and each is applied only if its target still exists and the asset arrived. A
 * null card falls back to InitBack, which shows the back and clears the state.
 */
using UnityEngine;
using System;

public class CardShowObject : MonoBehaviour
{
	static private int SkillNameMaxSize = 19;
	static private int SkillNameMaxWidth = 100;
	
	public int Level { get; protected set; }
	public bool IsEvolution { get; protected set; }
	public string NewSkill { get; protected set; }

	public int WashTime { get; protected set; }
	public int SuperWashTime { get; protected set; }
    public int AddAtk { get; protected set; }
    public int AddHp { get; protected set; }

    public UserCardInfo UserCard { get; protected set; }
	public CardData Card {get; protected set;}

    public UserCardInfo UserCardInfoForShow
    {
        // With no stored user card but a set Card, a new UserCardInfo with id "0" is built on
        // every read.
        get { return UserCard != null ? UserCard : Card == null ? null : new UserCardInfo("0", Card.CardId, Level, IsEvolution, NewSkill, WashTime, SuperWashTime, AddAtk, AddHp); }
    }

    public enum Type
	{
		Middle,
	}
	
	public Type m_type;
	public GameObject m_objCardBack;
	public UILabel m_labCardName;
	public UITexture m_texFrame;
	public UITexture m_texCard;
	public StarNumManager m_stars;
	public UILabel m_labWaitRound;
	public UITexture m_texSkillIcon;
	public UILabel m_labSkillName;

	public bool Inited { get { return Card != null; } }
    public bool IndependentPanel
    {
        get
        {
            // The Unity object converts to bool, so this is true only when a UIPanel component is
            // attached.
            return GetComponent<UIPanel>();
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (value)
            {
                if (!panel)
                {
                    gameObject.AddComponent<UIPanel>();
                }
            }
            else
            {
                DestroyImmediate(panel);
            }
        }
    }

	public void Init(UserCardInfo userCard)
	{
		UserCard = userCard;
		if (UserCard == null)
			InitBack();
		else
		{
           // The overload sets UserCard to null, so it is restored afterwards only when BaseCard
           // produced a card; attack and hp bonuses are passed as 0.
           Init(UserCard.BaseCard, UserCard.Level, UserCard.Evolution, UserCard.SkillNew, UserCard.WashTime, UserCard.SuperWashTime, 0, 0);
           if (Card != null)
               UserCard = userCard;
		}
	}

	public void Init(CardData card, int level = 0, bool isEvolution = false, string newSkill = null, int washTime = 0, int superWashTime = 0, int addAtk = 0, int addHp = 0)
	{
		Card = card;
		UserCard = null;
		if (Card == null)
		{
			InitBack();
			return;
		}
		Level = level;
		IsEvolution = isEvolution;
		NewSkill = newSkill;
		WashTime = washTime;
		SuperWashTime = superWashTime;
        AddAtk = addAtk;
        AddHp = addHp;
		m_objCardBack.SetActive(false);
		m_labCardName.text = card.CardName;
		ResourceSystem.LoadAsync(Common.GetCardShowFramePath(card.Race), (asset)=>{
			if (m_texFrame && asset)
			{
				m_texFrame.mainTexture = asset as Texture;
			}
		});
		ResourceSystem.LoadAsync(Common.GetCardImgPath(card.CardId), (asset)=>{
			if (m_texCard && asset)
			{
				m_texCard.mainTexture = asset as Texture;
			}
		});
		m_stars.setStarNum(card.Star, true);
		m_labWaitRound.text = card.Wait;
        SkillData skill = Singleton<SkillDataBase>.Instance.GetSkillData(NewSkill);
        // The skill row's parent is hidden when NewSkill names no known skill, and the method
        // stops there.
        m_labSkillName.transform.parent.gameObject.SetActive(skill != null);
        if (skill == null)
            return;
		ResourceSystem.LoadAsync("UIAtlas/CardRuneObject/icon_skill_" + skill.SkillCategory, (asset)=>{
			if (m_texSkillIcon && asset)
			{
				m_texSkillIcon.mainTexture = asset as Texture;
			}
		});
		m_labSkillName.text = skill.Name;
		Vector3 labSkillNameScale = m_labSkillName.transform.localScale;
		float labSkillNameSize = string.IsNullOrEmpty(skill.Name) ? 1 : m_labSkillName.font.CalculatePrintedSize(skill.Name, m_labSkillName.supportEncoding, m_labSkillName.symbolStyle).x;
		// The scale shrinks so the printed width stays within SkillNameMaxWidth. For example, a
		// width of 10 gives 19 × clamp(100/190) = 10. Any width up to about 5.26, including an
		// empty name taken as 1, is clamped to the full 19.
		labSkillNameScale.x = labSkillNameScale.y = SkillNameMaxSize * Mathf.Clamp01(SkillNameMaxWidth/(labSkillNameSize * SkillNameMaxSize));
		m_labSkillName.transform.localScale = labSkillNameScale;
	}

	public void InitBack()
	{
        NewSkill = null;
		UserCard = null;
		Card = null;
		Level = WashTime = SuperWashTime = 0;
		IsEvolution = false;
		m_objCardBack.SetActive(true);
	}
	
	public static CardShowObject Create(Type type, Transform parent)
	{	
		// The prefab name comes from the enum, so Middle loads "CardShowMiddle".
		Transform objTransform = (Instantiate(ResourceSystem.Load<GameObject>("GUI/CardRuneObject/CardShow" + type.ToString())) as GameObject).transform;
		objTransform.parent = parent;
		// The local transform is reset so the card sits at the parent's origin with unit scale and
		// no rotation.
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;
		objTransform.localEulerAngles = Vector3.zero;
		return objTransform.GetComponent<CardShowObject>();
	}
}
