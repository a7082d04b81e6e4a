/*
 * Drives the free-zone shop's three reward-ad buttons, each followed by its own countdown. Slot 1
 * and slot 2 grant random soldiers and slot 3 grants coins. State is four strings stored in
 * PlayerPrefs as "A#B#C#coins": bought flags for the three slots, then the coin reward.
 * RegisterAll loads that state and wires per-slot timer updates and ends. An ended timer reopens
 * its slot, and the third timer also recomputes the coin reward. OnButtonClick takes 1-based
 * indices.
 */
using System;
using DefaultNamespace;
using RenteNor.Singleton;
using UI.UiControllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.CustomView
{
    public class ShopUiFreeZoneView : MonoBehaviour
    {
        public Text coinText;

        /// <summary>
        /// Flag strings stored in the first three entries of _goodsInfos.
        /// </summary>
        private const string BUY = "1";
        private const string NOT_BUY = "0";

        public GameObject[] freeTipsObjs;
        public GameObject[] gridNotEnoughObjs;
        public GameObject[] timeObjs;
        public GameObject[] buttonObjs;
        public Text[] timeTexts;


        /// <summary>
        /// Four entries: the BUY or NOT_BUY flags for slots 0 to 2, then the coin reward as decimal
        /// text.
        /// </summary>
        private string[] _goodsInfos;

        /// <summary>
        /// The grid events touch only slots 0 and 1, the soldier slots, because the coin slot needs
        /// no empty grid.
        /// </summary>
        public void RegisterAll()
        {
            GetFreeZoneGoodsInfo();
            
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.RegisterEnoughEvent(() =>
            {
                GridsEnoughChange(0,true);
                GridsEnoughChange(1,true);
            });
            SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.RegisterNotEnoughEvent(() =>
            {
                GridsEnoughChange(0,false);
                GridsEnoughChange(1,false);
            });
            // Each timer type writes its countdown into the matching timeTexts entry.
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterUpdateEvent(
                TimeCounterManager.UpdateTimeType.FreeZoneFirst, (progress, str) =>
                {
                    timeTexts[0].text = str;
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterUpdateEvent(
                TimeCounterManager.UpdateTimeType.FreeZoneSecond, (progress, str) =>
                {
                    timeTexts[1].text = str;
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterUpdateEvent(
                TimeCounterManager.UpdateTimeType.FreeZoneThird, (progress, str) =>
                {
                    timeTexts[2].text = str;
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterEndEvent(
                TimeCounterManager.EndTimeType.FreeZoneFirst, () =>
                {
                    OnTimeEndEvent(0);
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterEndEvent(
                TimeCounterManager.EndTimeType.FreeZoneSecond, () =>
                {
                    OnTimeEndEvent(1);
                });
            SingletonMonoBehaviour<TimeCounterManager>.Instance.RegisterEndEvent(
                TimeCounterManager.EndTimeType.FreeZoneThird, () =>
                {
                    OnTimeEndEvent(2);
                });
        }

        /// <summary>
        /// Reopens the slot, clears its flag and saves it. Slot 2 also gets a new coin reward.
        /// </summary>
        private void OnTimeEndEvent(int index)
        {
            TimeUiChange(index,false);
            _goodsInfos[index] = NOT_BUY;
            SaveFreeZoneGoods();
            //最后一个按钮的cd
            if (index == 2)
            {
                // The reward is cost * 1.9 rounded down to tens. For example, cost 1234 gives
                // 2344.6, then 234.46, cast to 234, then 2340.
                _goodsInfos[3] = ((int)(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.GetBuySoldierCost() * 1.9 * 0.1f) * 10) + "";
                coinText.text = _goodsInfos[3];
                SaveFreeZoneGoods();
            }
        }

        /// <summary>
        /// Equals 3 minus the number of slots flagged BUY; the timers are not consulted.
        /// </summary>
        private int GetClickableCount()
        {
            int clickableCount = 3;
            for (int i = 0; i < 3; i++)
            {
                if (_goodsInfos[i].Equals(BUY))clickableCount--;
            }
            return clickableCount;
        }

        //A#B#C#xxx  ->前三个0表示未购买 1表示已购买，第四个表示金币数量
        private string ParseGoodsInfo()
        {
            // Besides joining the entries with '#', this also copies the coin amount into
            // coinText, so every save refreshes that label.
            coinText.text = _goodsInfos[3];
            return _goodsInfos[0] + "#" + _goodsInfos[1] + "#" + _goodsInfos[2] + "#" + _goodsInfos[3];
        }
        
        

        /// <summary>
        /// With no saved entry, all slots start open and the coin reward is (int)(cost * 1.9), not
        /// rounded to tens; for example, 1234 gives 2344. That state is saved at once. Otherwise
        /// the saved text is split on '#'.
        /// </summary>
        private void GetFreeZoneGoodsInfo()
        {
            var content = PlayerPrefs.GetString(Global.FREE_ZONE_GOODS_LIST_KEY, "");
            if (string.IsNullOrEmpty(content))
            {
                _goodsInfos = new[] {NOT_BUY,NOT_BUY,NOT_BUY,((int)(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.GetBuySoldierCost() * 1.9)) + ""};
                SaveFreeZoneGoods();
                return;
            }
            _goodsInfos = content.Split(new[] {'#'});
        }

        /// <summary>
        /// Random.Range with int arguments excludes the maximum, so this yields 1000 to 2900 in
        /// steps of 100.
        /// </summary>
        private int GetRadomCoins()
        {
            return Random.Range(10,30) * 100;
        }


        /// <summary>
        /// index is 1-based and 3 is the coin slot, which skips the empty-grid check. The reward
        /// callback grants the goods, saves the flag, then starts the timer using the 1-based
        /// index.
        /// </summary>
        public void OnButtonClick(int index)
        {
            if (index != 3)
            {
                if (!SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.HaveEmptyGrid())
                {
                    SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                    return;
                }
            }

            SingletonMonoBehaviour<DefaultNamespace.PlayAdManager>.Instance.PlayRewardAd(DefaultNamespace.PlayAdManager.AdTag.FreeZoneRewardAd, () =>
            {
                BuyGoods(index - 1);
                _goodsInfos[index - 1] = BUY;
                SaveFreeZoneGoods();
                SingletonMonoBehaviour<TimeCounterManager>.Instance.StartFreeZoneItemTime(index);
                TimeUiChange(index - 1,true);
            });
        }

        /// <summary>
        /// Takes a 0-based index. Slots 0 and 1 grant a random soldier for the current level and
        /// differ only in the first value sent to BuySoldier (1 or 2); slot 2 grants coins.
        /// </summary>
        private void BuyGoods(int index)
        {
            if (index == 0)
            {
                int id = SingletonMonoBehaviour<Config.TemplateManager>.Instance.RandomSoldierByLevel(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.currentLevel);
                SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<ShopUi>().BuySoldier(new[] {1, id});
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("获得 " + SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetSquadName(id).Replace(" ", ""));
            }
            else if (index == 1)
            {
                int id = SingletonMonoBehaviour<Config.TemplateManager>.Instance.RandomSoldierByLevel(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.currentLevel);
                SingletonMonoBehaviour<UIManager>.Instance.GetUiScript<ShopUi>().BuySoldier(new[] {2, id});
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("获得 " + SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetSquadName(id).Replace(" ", ""));
            }
            else if (index == 2)
            {
                // The amount is read back from coinText, which ParseGoodsInfo and InitView keep
                // equal to _goodsInfos[3]. The next reward is then recomputed as in
                // OnTimeEndEvent.
                int coins = int.Parse(coinText.text.Trim());
                SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.AddCoin(coins);
                SingletonMonoBehaviour<GlobalUiTipsManager>.Instance.ShowTextTips("获得 " + coins + " 金币");
                _goodsInfos[3] = ((int)(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.GetBuySoldierCost() * 1.9 * 0.1f) * 10) + "";
                coinText.text = _goodsInfos[3];
                SaveFreeZoneGoods();
            }
        }

        private void SaveFreeZoneGoods()
        {
            PlayerPrefs.SetString(Global.FREE_ZONE_GOODS_LIST_KEY, ParseGoodsInfo());
        }
        
        /// <summary>
        /// Reloads saved state; bought slots show their timer in place of the button.
        /// </summary>
        public void InitView()
        {
            GetFreeZoneGoodsInfo();
            for (int i = 0; i < 3; i++)
            {
                var isBuy = _goodsInfos[i].Equals(BUY);
                TimeUiChange(i,isBuy);
            }
            //免费商店金币更新
            coinText.text = _goodsInfos[3];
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
        public bool HaveClickableButton()
        {
            return GetClickableCount() > 0;
        }
    }
}
