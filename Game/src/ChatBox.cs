/*
 * Shows queued chat lines one at a time in a bubble, each for five seconds, replaying the scale
 * tween for each line and hiding once the queue empties.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 实现战场界面的聊天气泡
/// </summary>
public class ChatBox : MonoBehaviour 
{
  public UILabel m_pobjText;                ///< 聊天内容显示文本框
  public TweenScale m_pobjTweener;          ///< 聊天气泡动态效果

  private List<string> pendingChats = new List<string>();   // 聊天内容
  private float start;
  
  public void Add(string text)
  {
    pendingChats.Add( text);

    if ( !gameObject.activeSelf) {
      gameObject.SetActive( true);
      start = Time.unscaledTime;
      m_pobjTweener.Reset();
      m_pobjTweener.Play( true);
    }
  }

  void Update() 
  {
    // Unscaled time keeps the five seconds real even when playback speed raises Time.timeScale.
    if ( Time.unscaledTime - start >= 5.0f) {
      start = Time.unscaledTime;
      pendingChats.RemoveAt( 0);
      m_pobjTweener.Reset();
      m_pobjTweener.Play( true);
    }

    if ( pendingChats.Count > 0) {
      m_pobjText.text = pendingChats[0];
    } 
    else {
      gameObject.SetActive( false);
    }
  }
}
