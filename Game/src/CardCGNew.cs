/// <summary>
/// A UI layer that holds values its callers pass in (a card level, a character id with its
/// NewCharacterCG, and a continue callback). When the object named btnContinui is clicked, it
/// navigates back from itself and then invokes the callback, if one is set.
/// </summary>
public class CardCGNew : UILayer {
    private UnityEngine.GameObject m_CGWindow;
    private System.Action m_callback;
    private int CardLevel;
    private UnityEngine.GameObject enchantobject;
    private string characterId;
    private NewCharacterCG newCharacterCG;
    public CardCG MAIN;
    private CardCGNew main;
    public UITexture texname;
    public UITexture speci;
    public UILabel number;
    public string others;
    protected override void OnLoad(UISystem.Navigation op) {
    }
    protected void OnClick(UnityEngine.GameObject obj) {
        if (obj.name == "btnContinui") {
            UISystem.Instance.Backward(base.gameObject);
            if (m_callback != null) {
                m_callback();
            }
        }
    }
    public void InitEnchant(int cardlevel) {
        CardLevel = cardlevel;
    }
    public void InitCharacter(string s, NewCharacterCG ac) {
        characterId = s;
        newCharacterCG = ac;
    }
    public void init(int num) {
        number.text = others;
    }
    /// <summary>
    /// Replaces any earlier callback; with null, a continue click only navigates back.
    /// </summary>
    public void SetContinueClickCallback(System.Action callback) {
        m_callback = callback;
    }
}
