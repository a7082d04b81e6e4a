/*
 * Drives the three daily best-goods slots of the shop, each giving a free random soldier after a
 * reward ad. The goods list is kept as JSON in PlayerPrefs, and each slot's claimed state is held
 * in two places: infos[3] of its item and PlayerData.bestGoodsState. RegisterAll loads the list
 * and subscribes to grid-availability and TimeCounterManager events. The daily timer rebuilds the
 * list when it ends, and one shared Cd countdown feeds all three cd labels. InitView redraws the
 * slots from the saved list, and OnButtonClick takes 1-based slot indices.
 */
using System;
using DefaultNamespace;
using ExcelDataModels = Model.ExcelDataModels;
using RenteNor.Singleton;
using Model;
using UI.UiControllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.CustomView
{
    public class ShopUIDailyBestGoodsView : MonoBehaviour
    {
        public Text[] nameTexts;
        public Image[] squadImages;
        public GameObject[] freeTipsObjs;
        public GameObject[] gridNotEnoughObjs;
        public GameObject[] timeObjs;
        public GameObject[] buttonObjs;
        public Text[] timeCdObjs;
        public Text timeText;

        private bool canPlayAd;

        /// <summary>
        /// Holds exactly three goods, each with one item whose infos[2] is the soldier id and whose
        /// infos[3] becomes 1 once the slot is claimed.
        /// </summary>
        private GoodsList _dailyBestGoodsList;
        
        /// <summary>
        /// The list is loaded first so later callbacks have data. The grid events switch all three
        /// slots between the free tip and the not-enough-grid marker.
        /// </summary>
        public void RegisterAll()
        {
            GetDailyBestGoodsList();
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.RegisterEnoughEvent(() =>
            {
                GridsEnoughChange(0,true);
                GridsEnoughChange(1,true);
                GridsEnoughChange(2,true);
            });
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.RegisterNotEnoughEvent(() =>
            {
                GridsEnoughChange(0,false);
                GridsEnoughChange(1,false);
                GridsEnoughChange(2,false);
            });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterUpdateEvent(
                TimeCounterManager.UpdateTimeType.DailyBestGoods, (progress, str) =>
                {
                    timeText.text = str;
                });
            // The single Cd countdown string is written to all three cd labels.
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterUpdateEvent(
                TimeCounterManager.UpdateTimeType.Cd, (progress, str) =>
                {
                    timeCdObjs[0].text = str;
                    timeCdObjs[1].text = str;
                    timeCdObjs[2].text = str;
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterEndEvent(
                TimeCounterManager.EndTimeType.Cd, () =>
                {
                    OnTimeEndEvent();
                });
            // When the daily timer ends, the list is regenerated, which also resets every
            // bestGoodsState to 0, and then the view is redrawn.
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterEndEvent(
                TimeCounterManager.EndTimeType.DailyBestGoods, () =>
                {
                    UpdateDailyBestGoods();
                    InitView();
                });
        }

        public void OnTimeEndEvent()
        {
            RecoverCd(false);
        }
        
        /// <summary>
        /// Only slots whose bestGoodsState is 0 change. With showTime false, the cd label and time
        /// object are hidden and the button is shown again.
        /// </summary>
        public void RecoverCd(bool showTime)
        {
            for (int i = 0; i < 3; i++)
            {
                if (SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.bestGoodsState[i] == 0)
                {
                    timeCdObjs[i].transform.parent.gameObject.SetActive(showTime);
                    timeObjs[i].SetActive(showTime);
                    buttonObjs[i].SetActive(!showTime);
                }
            }
        }
        
        /// <summary>
        /// If the PlayerPrefs entry is missing or empty, a fresh list is rolled and saved.
        /// Otherwise the stored JSON is deserialized, so repeated calls return the same saved
        /// goods.
        /// </summary>
        private void GetDailyBestGoodsList()
        {
            var content = PlayerPrefs.GetString(Global.DAILY_BEST_GOODS_LIST_KEY, "");
            Debug.Log(content);
            if (string.IsNullOrEmpty(content))
            {
                UpdateDailyBestGoods();
            }
            else
            {
                _dailyBestGoodsList = JsonUtility.FromJson<GoodsList>(content);
            }
        }

        /// <summary>
        /// Rolls three new free soldiers and resets each slot's bestGoodsState to 0. Player data is
        /// saved before the new list is written to PlayerPrefs.
        /// </summary>
        private void UpdateDailyBestGoods()
        {
            _dailyBestGoodsList = new GoodsList()
            {
                goods = new ExcelDataModels.GoodsModel[3]
            };
            for (int i = 0; i < 3; i++)
            {
                _dailyBestGoodsList.goods[i] = GetGoodsItems();
                SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.bestGoodsState[i] = 0;
            }
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.SaveData();
            SaveDailyBestGoods();
        }

        /// <summary>
        /// Builds one free goods holding a single Soldiers item. infos[2] is a random id from
        /// RandomSoldierByLevel, and infos[3] starts at 0, meaning unclaimed.
        /// </summary>
        private ExcelDataModels.GoodsModel GetGoodsItems()
        {
            var itemModel = new ExcelDataModels.GoodsModel();
            itemModel.costType = ExcelDataModels.GoodsModel.CostType.Free;
            GoodsItemModel item = new GoodsItemModel();
            item.goodsType = GoodsItemModel.GoodsType.Soldiers;
            item.infos = new int[]{1,1,SingletonMonoBehaviour<Config.TemplateManager>.Instance.RandomSoldierByLevel() ,0};
            itemModel.goodsModels = new[] {item};
            return itemModel;
        }

        /// <summary>
        /// index runs from 1 to 3, hence index - 1 below. With no empty grid only a tip is shown
        /// and no ad plays; the claim runs only inside the reward-ad callback.
        /// </summary>
        public void OnButtonClick(int index)
        {
            if (!SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.HaveEmptyGrid())
            {
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                return;
            }
            SingletonMonoBehaviour<DefaultNamespace.PlayAdManager>.Instance.PlayRewardAd(DefaultNamespace.PlayAdManager.AdTag.DailyBestGoodsRewardAd, () =>
            {
                //0.给相应index物体cd
                BuyCd(index - 1, true);
                //1.start计时器
                SingletonMonoBehaviour<TimeCounterManager>.Instance.StartBestGoodTime();

                //购买成功结束时
                _dailyBestGoodsList.goods[index - 1].goodsModels[0].infos[3] = 1;
                // The claimed flag is saved before BuySoldier grants the soldier read from
                // infos[2].
                SaveDailyBestGoods();
                int id = _dailyBestGoodsList.goods[index - 1].goodsModels[0].infos[2];
                SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<ShopUi>().BuySoldier(new[] {1, id});
                // The tip reuses the slot's displayed name with its spaces removed.
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("获得 " + nameTexts[index - 1].text.Replace(" ", ""));
            });
        }

        private void SaveDailyBestGoods()
        {
            PlayerPrefs.SetString(Global.DAILY_BEST_GOODS_LIST_KEY, JsonUtility.ToJson(_dailyBestGoodsList));
        }

        /// <summary>
        /// Reloads the list from PlayerPrefs before drawing. The sprite index is id/100 - 1; for
        /// example, id 305 gives 3 - 1, so squadSprites[2].
        /// </summary>
        public void InitView()
        {
            GetDailyBestGoodsList();
            for (int i = 0; i < 3; i++)
            {
                var id = _dailyBestGoodsList.goods[i].goodsModels[0].infos[2];
                nameTexts[i].text = SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetSquadName(id);
                squadImages[i].sprite = SingletonMonoBehaviour<Global>.Instance.squadSprites[id/100 - 1];
                // Claimed slots show the time object in place of the button.
                TimeUiChange(i,_dailyBestGoodsList.goods[i].goodsModels[0].infos[3] == 1);
                // A cd counts as running when the label is neither "-1" nor "00:00:00". Slots not
                // in state 1 then show the cd label and hide their time object and button.
                if (timeCdObjs[i].text != "-1" && timeCdObjs[i].text != "00:00:00" && SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.bestGoodsState[i] != 1)
                {
                    CdIng(i,true);
                }
            }
        }

        private void GridsEnoughChange(int index,bool enough)
        {
            freeTipsObjs[index].SetActive(enough);
            gridNotEnoughObjs[index].SetActive(!enough);
        }

        private void TimeUiChange(int index,bool showTime)
        {
            timeObjs[index].SetActive(showTime);
            buttonObjs[index].SetActive(!showTime);
        }

        /// <summary>
        /// Takes a 0-based slot, marks it state 1 and saves. With showTime true, claimed slots show
        /// their time object, and every other slot shows the cd label with its button hidden, so
        /// the remaining slots wait on the shared cd.
        /// </summary>
        private void BuyCd(int index,bool showTime)
        {
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.bestGoodsState[index] = 1;
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.SaveData();
            for (int i = 0; i < 3; i++)
            {
                if (index == i || SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.bestGoodsState[i] == 1)
                {//当前
                    timeCdObjs[i].transform.parent.gameObject.SetActive(!showTime);
                    timeObjs[i].SetActive(showTime);
                    buttonObjs[i].SetActive(!showTime);
                }
                else
                {//未买过的
                    timeCdObjs[i].transform.parent.gameObject.SetActive(showTime);
                    timeObjs[i].SetActive(!showTime);
                    buttonObjs[i].SetActive(!showTime);
                }
            }
        }

        private void CdIng(int i,bool showTime)
        {
            //Cd
            timeCdObjs[i].transform.parent.gameObject.SetActive(showTime);
            timeObjs[i].SetActive(!showTime);
            buttonObjs[i].SetActive(!showTime);
        }

        public bool HaveClickableButton()
        {
            return GetClickableCount() > 0;
        }

        /// <summary>
        /// Counts only the infos[3] flags and ignores the cd. It starts at 3 and subtracts one per
        /// claimed slot; for example, two claimed slots give 1, so HaveClickableButton is true.
        /// </summary>
        private int GetClickableCount()
        {
            int clickableCount = 3;
            for (int i = 0; i < 3; i++)
            {
                clickableCount = _dailyBestGoodsList.goods[i].goodsModels[0].infos[3] == 1
                    ? clickableCount - 1
                    : clickableCount;
            }
            return clickableCount;
        }
    }
}
