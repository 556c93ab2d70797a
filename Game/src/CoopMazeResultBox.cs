/*
 * Shows the result of a maze run. Init sets the victory or defeat popup and fills the time, score
 * and experience. It also clones hidden template children into three reward grids: pass rewards,
 * first-win rewards and MVP rewards. The pass grid's first three children are the templates for
 * card chips, trial stones and props, and the other grids use them as well. The popup stays up
 * until OnPopFinish switches to the balance panel and ends the pending state. Until then
 * OnSureButton ignores clicks, and after that it passes to Confirm.
 */
using UnityEngine;
using LitJson;

public class CoopMazeResultBox : UIMessageBox
{
    public GameObject objPopup;
    public GameObject objBalance;
    public GameObject objPopVictory;
    public GameObject objPopDefeated;

    public UIGrid gridAwardPass;
    public UIGrid gridAwardFirstwin;
    public UIGrid gridAwardMVP;

    public UILabel labelScore;
    public UILabel labelTime;
    public UILabel labelExp;

    /// <summary>
    /// Set to true in Init and cleared only by OnPopFinish. While it is true, the confirm button
    /// does nothing.
    /// </summary>
    private bool pending;
    /// <summary>
    /// The pass grid's first child, which serves as the card-chip template for all three grids.
    /// </summary>
    private GameObject prefab;

    public void Init(bool win, float elapse, JsonData data) 
    {
        pending = true;
        objPopup.SetActive(true);
        objBalance.SetActive(false);
        // The template is cached before it is hidden. Clones therefore start inactive, which is
        // why each add method turns them on.
        prefab = (gridAwardPass.transform.GetChild(0)).gameObject;

        // The templates stay in the grids but hidden, so only the clones show. The first-win and
        // MVP grids each have one hidden child.
        gridAwardPass.transform.GetChild(0).gameObject.SetActive(false);
        gridAwardPass.transform.GetChild(1).gameObject.SetActive(false);
        gridAwardPass.transform.GetChild(2).gameObject.SetActive(false);

        gridAwardFirstwin.transform.GetChild(0).gameObject.SetActive(false);
        gridAwardMVP.transform.GetChild(0).gameObject.SetActive(false);

        // The elapsed time is truncated to whole seconds and used only when no data is given.
        int time = (int)elapse;
        if (win)
        {
            objPopVictory.SetActive(true);
            objPopDefeated.SetActive(false);
        }
        else
        {
            objPopVictory.SetActive(false);
            objPopDefeated.SetActive(true);
        }

        if(data==null)
        {
            labelScore.text = "--";
            labelExp.text = "0";
            // The time is shown as minutes and seconds padded to two digits, so 125 gives "02:05".
            // Minutes above 99 print in full, so 6000 gives "100:00".
            labelTime.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
        }
        else
        {
            // When data is present, the server's UseTime replaces the local elapsed time.
            time = int.Parse(data["UseTime"].ToString());
            labelTime.text = (time/60).ToString("00")+":"+(time % 60).ToString("00");
            labelScore.text = data["Score"].ToString();
            labelExp.text = "0";
            // A missing or non-object Award returns early. Experience stays "0" and the grids show
            // nothing but their hidden templates.
            if (!data.Contains("Award") || !data["Award"].IsObject)
            {
                return;
            }

            labelExp.text = data["Award"]["Exp"].ToString();

            //Score
            if (data["Award"].Contains("Score") && data["Award"]["Score"].IsObject)
            {
                // Card chips and a prop from the Score award both go into the pass grid.
                JsonData Score = data["Award"]["Score"];
                if (Score.Contains("CardChip") && Score["CardChip"].IsArray)
                {
                    AddCardChip(gridAwardPass, Score["CardChip"]);
                    gridAwardPass.Reposition();
                }

                if (Score.Contains("Prop"))
                {
                    // The prop id and count are passed as JSON text produced by ToJson, not by
                    // ToString.
                    addProp(gridAwardPass, Score["Prop"]["PropId"].ToJson(), Score["Prop"]["Num"].ToJson());
                }
            }

            // A trial stone is added only when the key exists and its value is not equal to the
            // integer 0.
            if (data["Award"].Contains("TrialStone") && !data["Award"]["TrialStone"].Equals(0))
            {
                JsonData Score = data["Award"];
                AddTrialStone(gridAwardPass, Score["TrialStone"].ToString());
                gridAwardPass.Reposition();
            }

            //First
            if (data["Award"].Contains("First") && data["Award"]["First"].IsObject)
            {
                // First-win cards use the same card-chip template but go into the first-win grid.
                JsonData First = data["Award"]["First"];
                if (First.Contains("Card") && First["Card"].IsArray)
                {
                    AddCardChip(gridAwardFirstwin, First["Card"]);
                    gridAwardFirstwin.Reposition();
                }
            }

            //Mvp
            if (data["Award"].Contains("Mvp") && data["Award"]["Mvp"].IsObject)
            {
                // MVP card chips go into the MVP grid, cloned from the pass grid's template.
                JsonData Mvp = data["Award"]["Mvp"];
                if (Mvp.Contains("CardChip") && Mvp["CardChip"].IsArray)
                {
                    AddCardChip(gridAwardMVP, Mvp["CardChip"]);
                    gridAwardMVP.Reposition();
                }
            }
        }
    }

    /// <summary>
    /// Makes one active clone per array element. Each clone is parented to the given grid, its
    /// position and scale are reset, and it gets a CardChip component. The caller repositions the
    /// grid afterwards.
    /// </summary>
    private void AddCardChip(UIGrid grid, JsonData cardChips)
    {
        for (int i = 0; i < cardChips.Count; i++)
        {
            GameObject card = GameObject.Instantiate(prefab) as GameObject;
            card.SetActive(true);
            card.transform.parent=grid.transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            CardChip cardview = card.AddComponent<CardChip>();
            cardview.Init(cardChips[i]);
        }
    }

    private void AddTrialStone(UIGrid grid,string trialStones)
    {
        // Whatever grid is passed, the clone is always made from the pass grid's second child.
        GameObject card = GameObject.Instantiate(gridAwardPass.transform.GetChild(1) .gameObject) as GameObject;
        card.SetActive(true);
        card.transform.parent = grid.transform;
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        TrialStone cardview = card.AddComponent<TrialStone>();
        cardview.Init(trialStones);
    }

    void addProp(UIGrid grid, string propId, string num)
    {
        // Whatever grid is passed, the clone is always made from the pass grid's third child.
        GameObject card = GameObject.Instantiate(gridAwardPass.transform.GetChild(2).gameObject) as GameObject;
        card.SetActive(true);
        card.transform.parent = grid.transform;
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        Prop cardview = card.AddComponent<Prop>();
        cardview.Init(propId,num);
    }

    void OnPopFinish()
    {
        // Ends the pending state, swaps the popup for the balance panel, and fades that panel in
        // to full alpha over 0.3 seconds.
        pending = false;
        objPopup.SetActive(false);
        objBalance.SetActive(true);
        TweenAlpha.Begin(objBalance, 0.3f, 1.0f);
    }

    void OnSureButton()
    {
        if (pending)
            return;

        Confirm();
    }

    //CardChip
    public class CardChip : MonoBehaviour
    {
        private Transform cardParent;
        private UILabel labelTile;

        public void Init(JsonData data)
        {
            cardParent = transform.Find("CardChip");
            labelTile = transform.Find("Title").GetComponent<UILabel>();
            string id = data["Id"].ToString();
            // An id of "1" shows only text in the title label, as "Name\nxNum". Any other id
            // builds a card head and hides the title.
            if (id == "1")
            {
                labelTile.text = data["Name"]+"\nx"+data["Num"];
            }
            else
            {
                labelTile.gameObject.SetActive(false);
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(id);
                CardObject card = CardObject.Create(CardObject.Type.Head,cardParent);
                card.Init(cardData);
                card.showName = true;
                card.isFragment = true;
                string cardName = string.Empty;
                // Name fallback order: the database card name plus the localized "chip" word, then
                // the server's Name, then "N/A".
                if (cardData != null)
                {
                    cardName = cardData.CardName + " " + LanguageSystem.Instance.IDTable.GetUIString("chip");
                }
                else if (data["Name"] != null)
                {
                    cardName = data["Name"].ToString();
                }

                if (string.IsNullOrEmpty(cardName))
                {
                    cardName = "N/A";
                }

                card.name = cardName + " x" + data["Num"];
            }
        }
    }

    public class TrialStone : MonoBehaviour
    {
        private UILabel labelName;
        private UITexture texHead;
        private UILabel labelTitle;

        public void Init(string num)
        {
            labelName = transform.Find("TrialStone/Label").GetComponent<UILabel>();
            texHead = transform.Find("TrialStone/Texture").GetComponent<UITexture>();
            labelTitle = transform.Find("Title").GetComponent<UILabel>();
            labelTitle.gameObject.SetActive(false);
            labelName.text = LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_trialsStone") + " x" + num;
        }
    }

    public class Prop : MonoBehaviour
    {
        private UILabel labelName;
        private UITexture texHead;
        private UILabel labelTitle;

        public void Init(string propId,string num)
        {
            // Prop clones share the trial-stone child layout, so the same child paths are used.
            labelName = transform.Find("TrialStone/Label").GetComponent<UILabel>();
            texHead = transform.Find("TrialStone/Texture").GetComponent<UITexture>();
            labelTitle = transform.Find("Title").GetComponent<UILabel>();
            labelTitle.gameObject.SetActive(false);
            
            PropData data = Singleton<PropDataBase>.Instance.GetPropDataForID(propId);

            // The label is set at once. The icon texture appears only when the asynchronous load
            // finishes.
            ResourceSystem.LoadAsync("Imgs/props/ICON" + data.PropId,
                (UnityEngine.Object asset) =>
                {
                    texHead.mainTexture = asset as Texture;
                });
            labelName.text = data.Name + " x" + num;
        }
    }
}
