/*
 * Fills one reward slot from a JSON entry. Init reads Type and Value as strings and takes one of
 * two paths: it shows a sprite with a string-ID label, or it loads a rune texture asynchronously
 * and labels it with the rune's name. Clear hides both visuals and blanks the label so the slot
 * can be reused. Clear does not reset the sprite name or the texture, which the next Init replaces
 * only on a matching branch.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class piecePrefab : MonoBehaviour
{
   public UISprite       m_objWaste;         // 碎片图片
   public UITexture      m_objRune;

   public StringIDLabel  m_strLabelName;

   private MuseMainInterface m_objScript;

   /// <summary>
   /// 数据初始化
   /// </summary>
   /// <param name='data'>
   ///   奖励数据
   /// </param>
   /// <param name='script'>
   ///   主界面
   /// </param>
   public void Init(LitJson.JsonData data, MuseMainInterface script)
   {
		this.m_objScript = script;
		// Type is compared as text, so only "1", "2" or "3" fill the slot. Any other Type only
		// stores the script.
		if (data["Type"].ToString() == "1")
		{
			if (data["Value"].ToString() == "3")
			{
				m_objWaste.spriteName = "piece_3";
				m_strLabelName.stringID = "蓝色碎片";
			}
			else if (data["Value"].ToString() == "4")
			{
				m_objWaste.spriteName = "piece_4";
				m_strLabelName.stringID = "紫色碎片";
			}
			else if (data["Value"].ToString() == "5")
			{

				m_objWaste.spriteName = "piece_5";
				m_strLabelName.stringID = "金色碎片";
			}
			// This runs for any Value, so an unmatched Value shows the sprite with whatever
			// spriteName it already had.
			m_objWaste.gameObject.SetActive(true);
			m_objWaste.MakePixelPerfect();
			// This fires the guide event only for Type 1, after the sprite is shown. It passes the
			// main interface's wrapper object.
			Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.GetPiece, m_objScript.m_objWrapper);
		}
		else if (data["Type"].ToString() == "2")
		{
			string strIconPath = Common.GetRuneIconPath(data["Value"].ToString());
			// The texture is assigned in the callback when loading finishes, so the rune object is
			// activated and named before its image appears. An asset that is not a Texture leaves
			// a null texture.
			ResourceSystem.LoadAsync(strIconPath, delegate(Object asset)
			{
			m_objRune.mainTexture = asset as Texture;
			});
			m_objRune.gameObject.SetActive(true);
			// The label gets its text directly here, not a string ID, which is why Clear blanks
			// both.
			m_strLabelName.text = Singleton<RuneDataBase>.Instance.GetRuneForID(data["Value"].ToString()).RuneName;
		}
		else if (data["Type"].ToString() == "3")
		{
			if (data["Value"].ToString() == "1")
			{
				m_objWaste.spriteName = "waste_1";
				m_strLabelName.stringID = "破碎的符文";
			}
			else if (data["Value"].ToString() == "2")
			{
				m_objWaste.spriteName = "waste_2";
				m_strLabelName.stringID = "遗失的符文";
			}
			else if (data["Value"].ToString() == "3")
			{
				m_objWaste.spriteName = "waste_3";
				m_strLabelName.stringID = "奇怪的符文";
			}
			else if (data["Value"].ToString() == "4")
			{
				m_objWaste.spriteName = "waste_4";
				m_strLabelName.stringID = "断裂的符文";
			}
			else if (data["Value"].ToString() == "5")
			{
				m_objWaste.spriteName = "waste_5";
				m_strLabelName.stringID = "孩子的涂鸦";
			}
			m_objWaste.gameObject.SetActive(true);
			m_objWaste.MakePixelPerfect();
		}
   }

   public void Clear()
   {
	   m_objWaste.gameObject.SetActive(false);
	   m_objRune.gameObject.SetActive(false);
	   m_strLabelName.stringID = string.Empty;
	   m_strLabelName.text = string.Empty;
   }
}
