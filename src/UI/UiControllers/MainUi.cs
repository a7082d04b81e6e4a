/*
 * Drives the main screen. InitOnce hooks the double-coins timer. Each Show re-reads level, coins,
 * both prices and the sound and shake toggles. BuySoldier and BuyGrid either spend coins or play a
 * reward ad, then refresh both price panels and the coin text, so each button's state matches the
 * new balance. The buy-coins, new-soldier and double-coins dialogs hide the fight button while
 * open, and the last two also pause its looping scale tween. Fight sets the shared battleStart
 * flag, after which the buy, shop and double-coins actions return at once.
 */
using Battle.Controller;
using Data;
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Tracking;
using merge;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using ConfigManager = RenteNor.Config.ConfigManager<Config.ArmyClashConfig>;

namespace UI.UiControllers
{
    public class MainUi : BaseUi
    {
        /// <summary>
        /// The parent of this text is the timer panel that the double-coins start and end events
        /// show and hide; EditMode hides its grandparent.
        /// </summary>
        public Text doubleCoinsTimeText;
        public Image doubleCoinsTimProgress;
        /// <summary>
        /// Set every frame by Update from the shop's HaveClickableButton result.
        /// </summary>
        public GameObject clickableTips;
        /// <summary>
        /// Found by name on every Init, so it is only assigned after the first Show; EditMode,
        /// Fight and the dialog callbacks depend on it.
        /// </summary>
        private GameObject fightButton;
        private Text _levelTitle;
        /// <summary>
        /// Overlay drawn when sound is off; Sound() reads its active state to decide which way to
        /// toggle.
        /// </summary>
        private GameObject _soundCloseObj;
        private GameObject _shakeCloseObj;
        private ShopUi _shopUi;
        private Transform _fightButtonTransform;
        private Text _coinText;
        /// <summary>
        /// Set by UpdateSoldierPriceText when the unwatched-ads count reaches the configured
        /// threshold. It routes BuySoldier to a reward ad even when coins suffice, and only a
        /// successful ad in BuySoldier clears it.
        /// </summary>
        private bool _forceAdBuySoldier;
        /// <summary>
        /// SmoothDamp velocity carried between timer updates; it must persist across calls for the
        /// easing to stay continuous.
        /// </summary>
        private float _doubleCoinsProgressVelocity;

        protected override void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Init runs before activation so texts, prices and toggles are already current on the
        /// first visible frame.
        /// </summary>
        protected override void Show()
        {
            Init();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Start shows the timer panel with the initial progress, end hides it, and each update
        /// sets the text and eases the bar toward the new progress.
        /// </summary>
        public override void InitOnce()
        {
            TimeCounterManager.Instance.RegisterStartEvent(TimeCounterManager.StartTimeType.DoubleCoins,
                progress =>
                {
                    doubleCoinsTimProgress.fillAmount = progress;
                    doubleCoinsTimeText.transform.parent.gameObject.SetActive(true);
                });

            TimeCounterManager.Instance.RegisterEndEvent(TimeCounterManager.EndTimeType.DoubleCoins,
                () => { doubleCoinsTimeText.transform.parent.gameObject.SetActive(false); });

            TimeCounterManager.Instance.RegisterUpdateEvent(TimeCounterManager.UpdateTimeType.DoubleCoins,
                (progress, str) =>
                {
                    // Shows the five characters starting at index 3 of the timer string; a string
                    // shorter than eight characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    doubleCoinsTimeText.text = str.Substring(3, 5);

                    // Eases toward the target with a 0.1 s smooth time instead of jumping, so a
                    // change from 0.2 to 0.5 fills in gradually over a few frames.
                    doubleCoinsTimProgress.fillAmount =
                        Mathf.SmoothDamp(doubleCoinsTimProgress.fillAmount, progress, ref _doubleCoinsProgressVelocity, 0.1f);
                });
        }

        /// <summary>
        /// Runs on every Show. It resolves child objects, refreshes level, coins and both price
        /// panels, restarts the fight-button pulse, resets any CanvasGroup alpha to 1 and syncs the
        /// toggles.
        /// </summary>
        private void Init()
        {
            _shopUi = UIManager.Instance.GetUiScript<ShopUi>();
            fightButton = transform.Find("startFightButton").gameObject;
            // Looked up once and cached; later Shows reuse the cached Text.
            _levelTitle = _levelTitle != null ? _levelTitle : transform.Find("title")
                .Find("count")
                .GetComponent<Text>();
            _levelTitle.text = PlayerDataManager.Instance.PlayerData.currentLevel.ToString();
            UpdateCoinText();
            UpdateSoldierPriceText();
            UpdateGridPriceText();
            FightButtonPlayAnimation();

            var canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }


            UpdateSound();
            UpdateShake();
        }

        /// <summary>
        /// The close overlay is the toggle state: while it is visible sound is off, so a click
        /// hides it and opens sound, and otherwise the reverse. activeInHierarchy also depends on
        /// parent objects, so the screen must be active for this to read correctly.
        /// </summary>
        public void Sound()
        {
            if (_soundCloseObj.activeInHierarchy)
            {
                _soundCloseObj.SetActive(false);
                SoundsAndShakeManager.Instance.OpenSound();
            }
            else
            {
                _soundCloseObj.SetActive(true);
                SoundsAndShakeManager.Instance.CloseSound();
            }
        }

        public void Shake()
        {
            if (_shakeCloseObj.activeInHierarchy)
            {
                _shakeCloseObj.SetActive(false);
                SoundsAndShakeManager.Instance.OpenShake();
            }
            else
            {
                _shakeCloseObj.SetActive(true);
                SoundsAndShakeManager.Instance.CloseShake();
            }
        }

        /// <summary>
        /// Re-finds the overlay on every Init and matches it to the manager's flag, so the overlay
        /// and the actual setting agree whenever the screen is shown.
        /// </summary>
        private void UpdateSound()
        {
            _soundCloseObj = transform.Find("sound").Find("sound_close").gameObject;
            _soundCloseObj.SetActive(!SoundsAndShakeManager.Instance.SoundIsOpen);
        }

        private void UpdateShake()
        {
            _shakeCloseObj = transform.Find("shake").Find("shake_close").gameObject;
            _shakeCloseObj.SetActive(!SoundsAndShakeManager.Instance.ShakeIsOpen);
        }

        /// <summary>
        /// Resets the scale to 0.8 and kills any tween on the transform before starting the loop,
        /// so repeated Shows never stack competing scale tweens.
        /// </summary>
        private void FightButtonPlayAnimation()
        {
            _fightButtonTransform = fightButton.GetComponent<Transform>();
            _fightButtonTransform.localScale = Vector3.one * 0.8f;
            _fightButtonTransform.DOKill();
            FightButtonToBig();
        }

        private void PauseFightButtonAnimation()
        {
            _fightButtonTransform.DOPause();
        }

        private void ContinueFightButtonAnimation()
        {
            // DORestart plays the tween from its beginning rather than resuming where the pause
            // left it.
            _fightButtonTransform.DORestart();
        }

        /// <summary>
        /// Edit mode hides the fight button and the whole double-coins area, the grandparent of the
        /// timer text.
        /// </summary>
        public void EditMode(bool isEditMode)
        {
            fightButton.SetActive(!isEditMode);
            doubleCoinsTimeText.transform.parent.parent.gameObject.SetActive(!isEditMode);
        }

        private void FightButtonToSmall()
        {
            _fightButtonTransform
                .DOScale(0.9f, 0.6f)
                .SetEase(Ease.Linear)
                .onComplete = FightButtonToBig;
        }

        /// <summary>
        /// FightButtonToBig and FightButtonToSmall chain through onComplete into an endless pulse:
        /// scale to 1 over 0.45 s, then to 0.9 over 0.6 s, repeating until killed or paused.
        /// </summary>
        private void FightButtonToBig()
        {
            _fightButtonTransform
                .DOScale(1, 0.45f)
                .SetEase(Ease.Linear)
                .onComplete = FightButtonToSmall;
        }

        /// <summary>
        /// The Text is cached on first use; every call rewrites it from the player's current coin
        /// count.
        /// </summary>
        private void UpdateCoinText()
        {
            _coinText = _coinText != null
                ? _coinText
                : transform.Find("coins").Find("coins_count").GetComponent<Text>();
            _coinText.text = PlayerDataManager.Instance.PlayerData.coin.ToString();
        }

        /// <summary>
        /// Writes the soldier cost, then picks the button state in priority order. The forced-ad
        /// state comes first, when the unwatched-ads count reaches the config threshold. With
        /// random buying on, the next choices are enough coins, then ad allowed, then neither. With
        /// it off, only enough or not enough.
        /// </summary>
        public void UpdateSoldierPriceText()
        {
            var playerDataManager = PlayerDataManager.Instance;
            var buySoldierButton = transform.Find("bottom").Find("bottom_buySoldier");
            buySoldierButton
                .Find("coinsBuy").Find("price")
                .GetComponent<Text>().text = PlayerDataManager.Instance.GetBuySoldierCost().ToString();
            
            var buySoliderOrGridButton = buySoldierButton.GetComponent<BuySoliderOrGridButton>();
            
            Debug.Log("canAdBuySoldier1:" + Global.Instance.canAdBuySoldier);
            Debug.Log("PlayerDataManager.Instance.PlayerData.continueUnwatchAdsCount:" +
                      PlayerDataManager.Instance.PlayerData.continueUnwatchAdsCount);
            // For example, with a threshold of 3 and a count of 3, the ad state is chosen even
            // when the player can afford the soldier; this branch sets the flag but never clears
            // it.
            if (PlayerDataManager.Instance.PlayerData.continueUnwatchAdsCount >=
                ConfigManager.Instance.GetConfig().unwatchAdsShowSoliderCount)
            {
                _forceAdBuySoldier = true;
                buySoliderOrGridButton.CanAdEvent();
            }
            else
            {
                if (ConfigManager.Instance.GetConfig().buySoldiersUseRandomOn)
                {
                    if (playerDataManager.HasEnoughCoin(playerDataManager.GetBuySoldierCost()))
                    {
                        buySoliderOrGridButton.CoinsEnough();
                    }
                    else
                    {
                        // Reached only when coins are short, so the ad-buy allowance alone decides
                        // between the ad state and the plain not-enough state.
                        if (!playerDataManager.HasEnoughCoin(playerDataManager.GetBuySoldierCost()) &&
                            Global.Instance.canAdBuySoldier)
                            buySoliderOrGridButton.CanAdEvent();
                        else
                            buySoliderOrGridButton.CoinsCantAdvertUnEnough();
                    }
                }
                else
                {
                    if (playerDataManager.HasEnoughCoin(playerDataManager.GetBuySoldierCost()))
                    {
                        buySoliderOrGridButton.CoinsEnough();
                    }
                    else
                    {
                        buySoliderOrGridButton.CoinsUnEnough();
                    }
                }
            }
        }

        /// <summary>
        /// A GetBuyGridCost result of -1 hides the price panel and shows the tips object instead.
        /// Any other value is written as the price and sets the affordable or not-affordable state.
        /// </summary>
        public void UpdateGridPriceText()
        {
            var playerDataManager = PlayerDataManager.Instance;

            var buyGridButton = transform.Find("bottom").Find("bottom_buyGrid");

            var priceText = buyGridButton.Find("price").Find("price").GetComponent<Text>();
            var buyGridCost = playerDataManager.GetBuyGridCost();

            var buyGirdButton = buyGridButton.GetComponent<BuySoliderOrGridButton>();
            if (buyGridCost == -1)
            {
                priceText.transform.parent.gameObject.SetActive(false);
                buyGridButton.Find("tips").gameObject.SetActive(true);
            }
            else
            {
                priceText.transform.parent.gameObject.SetActive(true);
                buyGridButton.Find("tips").gameObject.SetActive(false);
                priceText.text = buyGridCost.ToString();
                if (playerDataManager.HasEnoughCoin(buyGridCost))
                    buyGirdButton.CoinsEnough();
                else
                    buyGirdButton.CoinsUnEnough();
            }
        }

        /// <summary>
        /// Returns at once during battle or when no grid is empty. With random buying off, a paid
        /// purchase spends coins and refreshes everything, and a short balance goes straight to a
        /// reward ad. With random buying on, the forced flag or a short balance leads to an ad only
        /// if forced or allowed; otherwise the displays are just refreshed.
        /// </summary>
        public void BuySoldier()
        {
            if (Global.Instance.battleStart)
            {
                return;
            }

            var playerDataManager = PlayerDataManager.Instance;
            var buySoldierCost = playerDataManager.GetBuySoldierCost();
            if (!playerDataManager.HaveEmptyGrid())
            {
                GlobalUiTipsManager.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                return;
            }

            if (!ConfigManager.Instance.GetConfig().buySoldiersUseRandomOn)
            {
                if (playerDataManager.HasEnoughCoin(buySoldierCost))
                {
                    // CostCoin's own result still gates the purchase after the HasEnoughCoin
                    // check.
                    if (playerDataManager.CostCoin(buySoldierCost))
                    {
                        // ShowBuyNewSoldierDialog checks again for an empty grid before opening
                        // the dialog.
                        ShowBuyNewSoldierDialog();
                        playerDataManager.UpdateBuySoldierTimes();
                        UpdateSoldierPriceText();
                        UpdateGridPriceText();
                        UpdateCoinText();
                        DailyTaskManager.Instance.UpdateProgress(DailyTaskManager.TaskType.BuySoldier);
                        // Reports the stored purchase counter minus one; with a default of 1, a
                        // missing value reports 0.
                        DataTrackingManager.Instance.trackEvent("BuySoldier", new()
                        {
                            {"BuySoldierCount", (PlayerPrefs.GetInt("<#BUY_SOLDIER_TIMES_KEY#>", 1) - 1).ToString()}
                        });
                    }
                }
                else
                {
                    // On this path a successful ad only opens the new-soldier dialog; the counter,
                    // prices and coin text are not touched here.
                    PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.BuySoldierRewardAd,
                        ShowBuyNewSoldierDialog);
                }
            }
            else
            {
                if (!_forceAdBuySoldier && playerDataManager.HasEnoughCoin(buySoldierCost))
                {
                    if (playerDataManager.CostCoin(buySoldierCost))
                    {
                        ShowBuyNewSoldierDialog();
                        playerDataManager.UpdateBuySoldierTimes();
                        UpdateSoldierPriceText();
                        UpdateGridPriceText();
                        UpdateCoinText();
                        DailyTaskManager.Instance.UpdateProgress(DailyTaskManager.TaskType.BuySoldier);
                        DataTrackingManager.Instance.trackEvent("BuySoldier", new()
                        {
                            {"BuySoldierCount", (PlayerPrefs.GetInt("<#BUY_SOLDIER_TIMES_KEY#>", 1) - 1).ToString()}
                        });
                    }
                }
                else
                {
                    // On success, both the ad-buy allowance and the forced flag are cleared before
                    // the refresh. The refresh may set the forced flag again if the unwatched
                    // count still meets the threshold.
                    if (_forceAdBuySoldier || Global.Instance.canAdBuySoldier)
                    {
                        PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.BuySoldierRewardAd, () =>
                        {
                            Debug.Log(" BuySoldier! PlayAd Success!");
                            Global.Instance.canAdBuySoldier = false;
                            _forceAdBuySoldier = false;
                            UpdateSoldierPriceText();
                            UpdateGridPriceText();
                            UpdateCoinText();
                            ShowBuyNewSoldierDialog();
                        });
                    }
                    else
                    {
                        // No ad is allowed, so only the displays are refreshed to show the current
                        // button state.
                        UpdateSoldierPriceText();
                        UpdateGridPriceText();
                        UpdateCoinText();
                    }
                }
            }
        }

        /// <summary>
        /// Returns during battle. With no unopened grid it shows a sold-out tip. Otherwise it
        /// charges the grid cost, marks the grid opened, saves, and opens it in the player's troop.
        /// A short balance does nothing and shows no message.
        /// </summary>
        public void BuyGrid()
        {
            if (Global.Instance.battleStart)
            {
                return;
            }

            var playerDataManager = PlayerDataManager.Instance;
            var playerGridData = playerDataManager.FindUnOpenGrid();
            if (playerGridData == null)
            {
                GlobalUiTipsManager.Instance.ShowTextTips("阵位售罄");
                return;
            }

            var buyGridCost = playerDataManager.GetBuyGridCost();
            if (playerDataManager.HasEnoughCoin(buyGridCost) && playerDataManager.CostCoin(buyGridCost))
            {
                if (playerGridData != null)
                {
                    playerGridData.opened = true;
                    PlayerDataManager.Instance.SaveData();
                    BattleController.Instance.PlayerTroop.OpenGrid(playerGridData);
                    // The tracked value is the open-grid count, taken after this grid opened,
                    // minus 9.
                    DataTrackingManager.Instance.trackEvent(
                        "BuyGrid", new()
                        {
                            {
                                "BuyGridCount", (PlayerDataManager.Instance.GetOpenGridCount() - 9).ToString()
                            }
                        });
                }

                // Both price panels and the coin text refresh, because spending coins can change
                // whether either purchase is affordable.
                UpdateGridPriceText();
                UpdateSoldierPriceText();
                UpdateCoinText();
                DailyTaskManager.Instance.UpdateProgress(DailyTaskManager.TaskType.BuyGrid);
            }
        }

        /// <summary>
        /// Steps in order: reset the grave count and re-show the main UI, warn at max level, play
        /// the attack sound, remove the MergeController from the player troop, start shooting, and
        /// freeze the fight button at scale 1. It then tracks the start and last sets battleStart.
        /// </summary>
        public void Fight()
        {
            Global.Instance.currentGraveCount = 0;
            UIManager.Instance.ShowUi("MainUi", ShowType.ImmediatelyIn, 1.0f, 0.6f, null);
            if (Global.Instance.isMaxLevel)
            {
                GlobalUiTipsManager.Instance.ShowTextTips("当前为最大关卡");
            }

            SoundsAndShakeManager.Instance.PlaySound("attack", 0.3f);
            // Finds the troop by its instantiated name; if no object has that name, Find returns
            // null and the chained GetComponent throws.
            Destroy(GameObject.Find("PlayerBattleTroop(Clone)").GetComponent<MergeController>());
            Judge.JudgeController.Instance.StartShoot();
            PauseFightButtonAnimation();
            fightButton.transform.localScale = Vector3.one;
            DataTrackingManager.Instance.trackEvent("BattleStart", new()
            {
                {"level", PlayerDataManager.Instance.PlayerData.currentLevel.ToString()}
            });
            DataTrackingManager.Instance.trackLevel("BattleStart", PlayerDataManager.Instance.PlayerData.currentLevel.ToString());

            Global.Instance.battleStart = true;

            // Deactivates every object tagged BombFire when the battle starts.
            foreach (var bombFire in GameObject.FindGameObjectsWithTag("BombFire"))
            {
                bombFire.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the fight button while the buy-coins dialog is open; unlike the new-soldier and
        /// double-coins dialogs, the pulse tween keeps running.
        /// </summary>
        public void BuyCoin()
        {
            UIManager.Instance.ShowDialog("BuyCoinsDialog", () => { fightButton.SetActive(false); },
                () => { fightButton.SetActive(true); });
        }

        public void Shop()
        {
            if (Global.Instance.battleStart)
            {
                return;
            }

            // The shop is shown from the hide callback, so it appears only after this screen's
            // fade-out finishes.
            Hide(HideType.FadeOut, 0.25f, 0.35f, () => { UIManager.Instance.ShowUi("ShopUi", ShowType.ImmediatelyIn, 1.0f, 0.6f, null); }, 1.0f);

            DataTrackingManager.Instance.trackEvent("OpenShop", null);
        }

        /// <summary>
        /// Today's short date string, which follows the device culture, is the PlayerPrefs key. On
        /// the first launch it marks both the first-play key and today, so no reward appears. On a
        /// later day with no mark it shows the daily reward dialog, and only when that dialog
        /// closes does it mark the day and offer a new soldier.
        /// </summary>
        public void CheckDailyLogin()
        {
            var dateTimeStr = System.DateTime.Today.ToShortDateString();
            if (PlayerPrefs.GetInt("<#FIRST_PLAY_GAME_AFTER_INSTALL_KEY#>", 0) == 0)
            {
                PlayerPrefs.SetInt("<#FIRST_PLAY_GAME_AFTER_INSTALL_KEY#>", 1);
                PlayerPrefs.SetInt(dateTimeStr, 1);
            }
            else if (PlayerPrefs.GetInt(dateTimeStr, 0) == 0)
            {
                UIManager.Instance.ShowDialog("DailyLoginRewardDialog", null, () =>
                {
                    PlayerPrefs.SetInt(dateTimeStr, 1);
                    ShowBuyNewSoldierDialog();
                });
            }
        }

        /// <summary>
        /// Checks for an empty grid itself because callers such as the daily reward and ad
        /// callbacks reach it without checking at that moment; with no empty grid it shows the tip
        /// instead.
        /// </summary>
        private void ShowBuyNewSoldierDialog()
        {
            if (!PlayerDataManager.Instance.HaveEmptyGrid())
            {
                GlobalUiTipsManager.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                return;
            }

            UIManager.Instance.ShowDialog("BuyNewSoldierDialog", () =>
            {
                fightButton.SetActive(false);
                PauseFightButtonAnimation();
            }, () =>
            {
                fightButton.SetActive(true);
                ContinueFightButtonAnimation();
            });
        }

        /// <summary>
        /// Blocked during battle; while the dialog is open the fight button is hidden and its pulse
        /// paused, and both are restored on close.
        /// </summary>
        public void DoubleCoins()
        {
            if (Global.Instance.battleStart)
            {
                return;
            }

            UIManager.Instance.ShowDialog("DoubleCoinsDialog", () =>
            {
                fightButton.SetActive(false);
                PauseFightButtonAnimation();
            }, () =>
            {
                fightButton.SetActive(true);
                ContinueFightButtonAnimation();
            });
        }
        private void Update()
        {
            // Polls the shop every frame; _shopUi is assigned in Init, so it is set only once Show
            // has run.
            ShowClickableTips(_shopUi.HaveClickableButton());
        }

        private void ShowClickableTips(bool show)
        {
            clickableTips.SetActive(show);
        }

        /// <summary>
        /// A click on the coin display opens the debug UI only when the config's debugOn is set.
        /// </summary>
        public void ClickCoins()
        {
            if (ConfigManager.Instance.GetConfig().debugOn)
            {
                DebugUi.Instance.show();
            }
        }
    }
}
