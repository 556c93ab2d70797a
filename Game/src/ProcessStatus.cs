/*
 * Marks a bracket node as decided: UpdateNext sets status to true and turns both connecting line
 * sprites yellow.
 */
using UnityEngine;

public class ProcessStatus : MonoBehaviour
{
    /// <summary>
    /// 该节点的下次
    /// </summary>
    public GameObject next;
    /// <summary>
    /// 该节点是否已经确定(可下注)
    /// </summary>
    public bool status;
    public UISprite line0;
    public UISprite line1;
    public void UpdateNext()
    {
        status = true;
        line0.spriteName = "yellow";
        line1.spriteName = "yellow";
    }
    void OnClickBet()
    {

    }
}
