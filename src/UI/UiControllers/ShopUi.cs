/*
 * Runs the shop screen. BuyButtonClick resolves a fixed catalogue of four goods into soldiers,
 * coins or ad removal, after checking that there are enough empty grids. Show fills the scrolling
 * content through InitShopCarItem, sets the canvas reference height from config and initialises
 * the daily-best and free-zone views. Squads bought through BuySoldier are created at once, and
 * their grid data is kept in _soldierInfos and passed to AddSquad again when the shop hides.
 * HaveClickableButton feeds the main screen's tip badge.
 */
using System.Collections.Generic;
using Data;
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Tracking;
using Model;
using Model.ExcelDataModels;
using UI.CustomView;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using ConfigManager = RenteNor.Config.ConfigManager<Config.ArmyClashConfig>;
using TemplateManager = Config.TemplateManager;

namespace UI.UiControllers
{
    public class ShopUi : BaseUi
    {
        public GameObject attributeWindow;
        public ShopUIDailyBestGoodsView shopUiDailyBestGoodsView;
        public ShopUiFreeZoneView shopUiFreeZoneView;
        public GameObject gainItemPrefab;

        /// <summary>
        /// Catalogue read 1-based by BuyButtonClick. A Soldiers item's infos are squad count, level
        /// and an optional squad id; a Coins item's infos hold the amount; NoAds has none.
        /// </summary>
        private readonly GoodsList _goodsList = new()
        {
            goods = new[]
            {
                new GoodsModel
                {
                    price = 18.0f,
                    costType = GoodsModel.CostType.Money,
                    goodsModels = new[]
                    {
                        new GoodsItemModel
                        {
                            goodsType = GoodsItemModel.GoodsType.NoAds
                        }
                    }
                },
                new GoodsModel
                {
                    price = 30.0f,
                    costType = GoodsModel.CostType.Coins,
                    goodsModels = new[]
                    {
                        new GoodsItemModel
                        {
                            // One squad with id 600 at level 5; the next item, {1, 3}, is one
                            // random squad at level 3.
                            goodsType = GoodsItemModel.GoodsType.Soldiers,
                            infos = new[] {1, 5, 600}
                        },
                        new GoodsItemModel
                        {
                            goodsType = GoodsItemModel.GoodsType.Soldiers,
                            infos = new[] {1, 3}
                        },
                        new GoodsItemModel
                        {
                            goodsType = GoodsItemModel.GoodsType.Coins,
                            infos = new[] {150000}
                        }
                    }
                },
                new GoodsModel
                {
                    price = 68.0f,
                    costType = GoodsModel.CostType.Money,
                    goodsModels = new[]
                    {
                        new GoodsItemModel
                        {
                            // Two random squads at level 5, so buying this needs two empty grids.
                            goodsType = GoodsItemModel.GoodsType.Soldiers,
                            infos = new[] {2, 5}
                        }
                    }
                },
                new GoodsModel
                {
                    price = 12.0f,
                    costType = GoodsModel.CostType.Money,
                    goodsModels = new[]
                    {
                        new GoodsItemModel
                        {
                            goodsType = GoodsItemModel.GoodsType.Soldiers,
                            infos = new[] {3, 3}
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Grid data from BuySoldier, waiting to be passed to AddSquad again by CheckAddSoldiers.
        /// </summary>
        private readonly List<PlayerGridData> _soldierInfos = new();

        /// <summary>
        /// Row callback for OpenControl: the row index maps through infoList to the entry index
        /// given to GainItem.
        /// </summary>
        public void InitShopCarItem(int index, GameObject itemObj)
        {
            itemObj.GetComponent<GainItem>().GetInfo(Global.Instance.infoList[index].index);
        }

        private void Start()
        {
        }

        public override void InitOnce()
        {
            shopUiDailyBestGoodsView.RegisterAll();
            shopUiFreeZoneView.RegisterAll();


            PlayerDataManager.Instance.CheckGrids();
        }

        /// <summary>
        /// Flushes queued squads before deactivating.
        /// </summary>
        protected override void Hide()
        {
                CheckAddSoldiers();
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds one gainItemPrefab per infoList entry, activates the screen, sets the parent
        /// CanvasScaler to 1080 wide with the configured height, then initialises both views. The
        /// layout is refreshed before MoveToIndex so the scroll target uses the final positions.
        /// </summary>
        protected override void Show()
        {
            Global.Instance._contentUiSc.OpenControl(gainItemPrefab, Global.Instance.infoList.Count, 205,
                InitShopCarItem);
            gameObject.SetActive(true);
            transform.parent.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080,ConfigManager.Instance.GetConfig().shopCanvasReferenceResolutionY);
            shopUiDailyBestGoodsView.InitView();
            shopUiFreeZoneView.InitView();
            // 更新基地位置
            Global.Instance._contentUiSc.RefreshLayoutUI();
            Global.Instance._contentUiSc.MoveToIndex(Global.Instance.currentProcessIndex);
        }

        /// <summary>
        /// index is 1-based, so 1 selects the first goods, and values outside 1 to 4 throw
        /// IndexOutOfRangeException. Goods 2, for example, needs 1 + 1 = 2 empty grids or the
        /// purchase stops with a tip. Coins and Money goods both grant through ParseGoods; Free
        /// grants nothing, yet every purchase that passes the grid check shows the success tip.
        /// </summary>
        public void BuyButtonClick(int index)
        {
            var goods = _goodsList.goods[index - 1];
            var needSoldiersCount = GetSquadCount(goods.goodsModels);
            var emptyGridCount = PlayerDataManager.Instance.GetEmptyGridCount();
            if (needSoldiersCount > emptyGridCount)
            {
                GlobalUiTipsManager.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                return;
            }

            switch (goods.costType)
            {
                case GoodsModel.CostType.Coins:
                    ParseGoods(goods.goodsModels);
                    break;
                case GoodsModel.CostType.Money:
                    ParseGoods(goods.goodsModels);
                    break;
                case GoodsModel.CostType.Free:
                    break;
            }

            GlobalUiTipsManager.Instance.ShowTextTips("购买成功");
        }

        /// <summary>
        /// Sums infos[0] over Soldiers items only; goods 4 with {3, 3} gives 3.
        /// </summary>
        private int GetSquadCount(GoodsItemModel[] goodsItemModels)
        {
            var count = 0;
            foreach (var itemModel in goodsItemModels)
            {
                if (itemModel.goodsType == GoodsItemModel.GoodsType.Soldiers)
                {
                    count += itemModel.infos[0];
                }
            }

            return count;
        }

        /// <summary>
        /// A Soldiers item adds infos[0] squads at level infos[1], with squad id infos[2] when
        /// present and 0 otherwise. A Coins item adds infos[0] coins, and NoAds closes the
        /// interstitial ad.
        /// </summary>
        private void ParseGoods(GoodsItemModel[] goodsItemModels)
        {
            foreach (var itemModel in goodsItemModels)
            {
                switch (itemModel.goodsType)
                {
                    case GoodsItemModel.GoodsType.NoAds:
                        // 免广告逻辑
                        PlayAdManager.Instance.CloseInterstitialAd();
                        break;
                    case GoodsItemModel.GoodsType.Soldiers:
                        for (var i = 0; i < itemModel.infos[0]; i++)
                        {
                            AddNewSquad(itemModel.infos.Length >= 3 ? itemModel.infos[2] : 0, itemModel.infos[1]);
                        }

                        break;
                    case GoodsItemModel.GoodsType.Coins:
                        PlayerDataManager.Instance.AddCoin(itemModel.infos[0]);
                        break;
                }
            }
        }

        private void AddNewSquad(int squad, int level)
        {
            // A squad id of 0 means a random soldier from RandomSoldierByLevel(-1) at the given
            // level.
            if (squad == 0)
            {
                PlayerDataManager.Instance.AddNewSquad(
                    TemplateManager.Instance.RandomSoldierByLevel(-1), level);
                return;
            }

            PlayerDataManager.Instance.AddNewSquad(squad, level);
        }

        public void Back()
        {
                // Hide also delivers the queued squads before the main screen fades in.
                Hide();
                UIManager.Instance.ShowUi("MainUi", ShowType.FadeIn, 1.0f, 0.25f);
        }

        public bool HaveClickableButton()
        {
            return shopUiFreeZoneView.HaveClickableButton() || shopUiDailyBestGoodsView.HaveClickableButton();
        }

        /// <summary>
        /// Passes info[1] first and info[0] second to AddSquad, then queues the returned grid data
        /// until the shop hides.
        /// </summary>
        public void BuySoldier(int[] info)
        {
            _soldierInfos.Add(PlayerDataManager.Instance.AddSquad(info[1], info[0]));
        }

        private void CheckAddSoldiers()
        {
            // The foreach and Clear run only when squads are queued; Clear keeps a later hide from
            // adding them twice.
            if (_soldierInfos.Count <= 0) return;
            foreach (var gridData in _soldierInfos)
            {
                PlayerDataManager.Instance.AddSquad(gridData);
            }
            _soldierInfos.Clear();
        }

        public void OpenInfo()
        {
            // The attribute list is reached by fixed child indices (third child, its first child,
            // then that one's second child), so reordering the prefab's children changes what is
            // found.
            var trans = transform.GetChild(2).GetChild(0).GetChild(1);
            for (int i = 0; i < trans.childCount; ++i)
            {
                trans.GetChild(i).GetComponent<AttributeShowItem>().Init();
            }
            // Scales the window in with OutBack while the backdrop fades to 0.8 alpha and starts
            // blocking raycasts behind it.
            attributeWindow.transform.GetChild(0).DOScale(Vector3.one, 0.3f)
                .SetEase(Ease.OutBack);
            attributeWindow.GetComponent<Image>().raycastTarget = true;
            attributeWindow.GetComponent<Image>().DOFade(0.8f, 0.3f);
        }

        public void CloseInfo()
        {
            attributeWindow.transform.GetChild(0).DOScale(Vector3.zero, 0.3f)
                .SetEase(Ease.InBack);
            // Raycast blocking turns off at once, so clicks pass through during the 0.3 s
            // fade-out.
            attributeWindow.GetComponent<Image>().raycastTarget = false;
            attributeWindow.GetComponent<Image>().DOFade(0, 0.3f);
        }
    }
}
