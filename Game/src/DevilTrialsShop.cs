/*
 * Trial shop screen with two tabs, cards and materials, selected by status. Loading requests the
 * store info. The reply stores the whole response in data, shows the coin balance, fills the fixed
 * pools of card and material rows, hides the unused rows, and then spreads each grid across the
 * frame. OnRefresh fetches again only when Changed is set, and clears it afterwards. data is
 * public because material rows lower its TrialCoins after a purchase.
 */
using UnityEngine;
using LitJson;

    public class DevilTrialsShop : UILayer
    {
        public UIButton btn_exchangeCard;
        public UIButton btn_exchangeMaterial;
        public UIButton btn_return;
        public UILabel slzzCoin;

        public GameObject cardsExContent;
        public GameObject materialsExContent;

        public GameObject[] cards;
        public GameObject[] materials;

        public UIGrid cardGrid;
        public UIGrid materialGrid;

        public UISprite frame;

        //0 卡牌 1 建造材料
        private int status = 0;

        /// <summary>
        /// Last successful store reply; null until the first one arrives.
        /// </summary>
        public JsonData data;

        protected override void OnLoad(UISystem.Navigation op)
        {
            op.startLoading = true;
            // Starts false, so a later refresh fetches again only once something sets it.
            Changed = false;
            {
                GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_STORE_INFO, null, OnGetDevilTrialsShop);
            }
            // The tab state is set right away, without waiting for the reply, so the cards tab
            // shows first.
            this.status = 0;
            this.updateExContentStatus();
        }

        protected override void OnRefresh(UISystem.Navigation op)
        {
            if (Changed)
            {
                UISystem.Instance.StartLoading(gameObject);
                GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_STORE_INFO, null, OnGetDevilTrialsShop);
                Changed = false;
            }
        }

        /// <summary>
        /// Set from outside to request a reload on the next refresh; OnRefresh resets it to false
        /// after sending the request.
        /// </summary>
        public bool Changed
        {
            get;
            set;
        }

        public void setTrialCoins(JsonData d)
        {
            slzzCoin.text = d.ToString();
        }

        private void OnGetDevilTrialsShop(GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            // On failure, the previous data and rows are left exactly as they were.
            if (res.Success == false)
            {
                return;
            }

            data = res.Data;
            /*根据数据类型重新布置数据*/



            setTrialCoins(data["TrialCoins"]);


            for (int i = 0; i < cards.Length; i++)
            {
                DevilTrialsCardItem devilCard = cards[i].GetComponent<DevilTrialsCardItem>();

                // Rows beyond the number of offers are hidden, and offers beyond the number of
                // rows are not shown. For example, 3 offers in 5 rows show rows 0 to 2 and hide
                // rows 3 and 4.
                if (i < data["StoreCards"].Count)
                {
                    devilCard.setData(data["StoreCards"][i]);
                    devilCard.updateData();
                    cards[i].SetActive(true);
                }
                else
                {
                    cards[i].SetActive(false);
                }

            }

            for (int i = 0; i < materials.Length; i++)
            {
                DevilTrialsMaterialItem devilCard = materials[i].GetComponent<DevilTrialsMaterialItem>();
                if (i < data["StoreProps"].Count)
                {
                    devilCard.setData(data["StoreProps"][i]);
                    devilCard.updateData();
                    materials[i].SetActive(true);
                }
                else
                {
                    materials[i].SetActive(false);
                }
            }

            // Four columns share the frame's width, which is read from its local scale x.
            float cellWidth = frame.transform.localScale.x / 4;


            cardGrid.cellWidth = cellWidth;
            Vector3 pos = cardGrid.transform.localPosition;

            // Shifts the grid relative to the frame's left edge. With a frame width of 800,
            // cellWidth is 200 and x = -400 + 90 + (200 - 180) / 2 = -300.
            pos.x = -(frame.transform.localScale.x / 2) + 90 + (cellWidth - 180) / 2;
            cardGrid.transform.localPosition = pos;
            // Reposition lays the children out again using the new cell width.
            cardGrid.Reposition();

            materialGrid.cellWidth = cellWidth;
            pos = materialGrid.transform.localPosition;
            pos.x = -(frame.transform.localScale.x / 2) + 90 + (cellWidth - 180) / 2;
            materialGrid.transform.localPosition = pos;
            materialGrid.Reposition();
        }

        private void updateExContentStatus()
        {
            // Both buttons need children named bg_selected and bg; otherwise Find returns null and
            // the GetComponent call fails.
            UISprite cardButtonSelected = this.btn_exchangeCard.transform.Find("bg_selected").GetComponent<UISprite>();
            UISprite cardButtonNormal = this.btn_exchangeCard.transform.Find("bg").GetComponent<UISprite>();

            UISprite materialButtonSelected = this.btn_exchangeMaterial.transform.Find("bg_selected").GetComponent<UISprite>();
            UISprite materialButtonNormal = this.btn_exchangeMaterial.transform.Find("bg").GetComponent<UISprite>();

            // Each button shows its selected background only while its tab is active and its
            // normal one otherwise, and the matching content panel follows the same status value.
            cardButtonSelected.gameObject.SetActive(this.status == 0);
            cardButtonNormal.gameObject.SetActive(!(this.status == 0));
            materialButtonSelected.gameObject.SetActive(this.status == 1);
            materialButtonNormal.gameObject.SetActive(!(this.status == 1));

            this.cardsExContent.SetActive(this.status == 0);
            this.materialsExContent.SetActive(this.status == 1);
        }

        private void OnBuyDevilTrialsBuff(GameServer.Response res)
        {
        }


        /*切换环节按钮状态*/
        private void OnCardExchangeUIButton()
        {
            this.status = 0;
            this.updateExContentStatus();
        }
        private void OnMaterialExchangeUIButton()
        {
            this.status = 1;
            this.updateExContentStatus();
        }
        private void OnReturnButton()
        {
            UISystem.Instance.Backward(gameObject);
        }
    }
