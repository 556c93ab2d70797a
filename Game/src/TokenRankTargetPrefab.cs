/*
 * Displays one ranking row from a JSON entry: the player name, rank, token count and a head
 * texture loaded asynchronously. Update keeps its click colliders sized every frame.
 */
using UnityEngine;

public class TokenRankTargetPrefab : MonoBehaviour
{
    public BoxCollider m_boxColliderBig;

    public UITexture m_Tex;

    public BoxCollider m_boxCollider;

    public StringIDLabel m_strlabelName;

    public UILabel m_labelRank;

    public UILabel m_labelTokens;

    private TokenRankInterface m_ParentScript;

    public void Init(TokenRankInterface script, LitJson.JsonData data)
    {
        this.m_ParentScript = script;
        // Entries with a server name show it first, followed by a period, a space and the player
        // name.
        if (data.Contains("servername"))
        {
            this.m_strlabelName.text = data["servername"].ToString() + ". " + data["name"].ToString();
        }
        else
        {
            this.m_strlabelName.text = data["name"].ToString();
        }
        this.m_labelRank.text = data["index"].ToString();
        this.m_labelTokens.text = data["tokens"].ToString();
        // The head path is built from the head and sex fields; the texture is set when loading
        // finishes.
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["head"].ToString(), data["sex"].ToString()), delegate(UnityEngine.Object texture)
        {
            this.m_Tex.mainTexture = (texture as Texture);
        });
    }

    private void Update()
    {
        this.m_boxCollider.center = new Vector3(this.m_boxCollider.size.x / 2f, 0f, -1f);
        // The big collider follows the small collider object's scale, plus 40 in height.
        this.m_boxColliderBig.center = new Vector3(this.m_boxCollider.gameObject.transform.localScale.x / 2f, 0f, 0f);
        this.m_boxColliderBig.size = new Vector3(this.m_boxCollider.gameObject.transform.localScale.x, this.m_boxCollider.gameObject.transform.localScale.y + 40f, 1f);
    }

    public void Cancel()
    {
    }

    public void Active()
    {
    }

    private void OnClickItem()
    {
        DebugLog.Log("Click");
    }
}
