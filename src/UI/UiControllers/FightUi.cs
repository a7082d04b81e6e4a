/*
 * Controls the end-of-battle screen. Show looks up its child views by name, and Victory or Failure
 * is then called to play sounds, record tracking events and animate the title. When the title
 * animation completes, it starts a chain of coroutines. On a win that chain is a multiplier roll,
 * then coin multiplication, then daily objectives; on a loss it goes straight to daily objectives.
 * NextButtonClick credits the coins, marks the level passed on a win, updates counters, saves, and
 * goes to a new battle through TransitionManager. ThriceButtonClick plays a reward ad that
 * multiplies the shown coins.
 */
using System.Collections;
using System.Collections.Generic;
using Battle.Controller;
using Config;
using DefaultNamespace;
using RenteNor.Singleton;
using RenteNor.Tracking;
using Level;
using Data;
using UI.CustomView;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI.UiControllers
{
    public class FightUi : BaseUi
    {
        private DefaultNamespace.FightUiCoinText _fightUiCoinText;
        private RectTransform _titleRectTransform;
        private Image _titleImage;
        public Sprite[] titleSprites;
        /// <summary>
        /// Set by Victory or Failure. It decides whether NextButtonClick passes the level, and it
        /// is handed to the transition animation.
        /// </summary>
        private bool _victory;

        private FightUiScoreMultiplierView _fightUiScoreMultiplierView;
        private FightUiDailyObjectivesView _fightUiDailyObjectivesView;
        private Text _nextBtnShowText;
        private FightCompleteAdsLevelControlloer _adController;

        /// <summary>
        /// This runs for both the immediate hide and the end of a fade-out, so battleStart is
        /// cleared either way.
        /// </summary>
        protected override void Hide()
        {
            gameObject.SetActive(false);
            SingletonMonoBehaviour<Global>.Instance.battleStart = false;
        }

        protected override void Show()
        {
            // InitView must run before _adController.Init, because InitView is what fetches the ad
            // controller.
            InitView();
            gameObject.SetActive(true);
            _adController.Init();
        }

        private void InitView()
        {
            // A zero-length DOFade makes the background image fully transparent at once.
            GetComponent<Image>().DOFade(0, 0);
            
            // The child paths "levelTitle/count", "coin_text", "title", "score_multiplier" and
            // "daily_objectives" must exist. Transform.Find returns null for a missing path, and
            // the next GetComponent call then throws NullReferenceException.
            var levelText = transform.Find("levelTitle").Find("count").GetComponent<Text>();
            levelText.text = "" + SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel;
            
            _fightUiCoinText = transform.Find("coin_text").GetComponent<FightUiCoinText>();
            _fightUiCoinText.Reset();

            var titleTransform = transform.Find("title");
            _titleImage = titleTransform.GetComponent<Image>();
            _titleRectTransform = titleTransform.GetComponent<RectTransform>();
            // The title, multiplier and objectives views all start hidden and are revealed one at
            // a time after the battle result.
            titleTransform.gameObject.SetActive(false);

            var multiplierTransform = transform.Find("score_multiplier");
            _fightUiScoreMultiplierView = multiplierTransform.GetComponent<FightUiScoreMultiplierView>();
            multiplierTransform.gameObject.SetActive(false);

            var dailyObjectivesTransform = transform.Find("daily_objectives");
            _fightUiDailyObjectivesView = dailyObjectivesTransform.GetComponent<FightUiDailyObjectivesView>();
            dailyObjectivesTransform.gameObject.SetActive(false);

            // The objectives view must have at least two canvas groups. The first child of the
            // second group holds the next-button label, and the first group carries the ad-level
            // controller.
            _nextBtnShowText = _fightUiDailyObjectivesView.canvasGroups[1].transform.GetChild(0).GetComponent<Text>();

            _adController = _fightUiDailyObjectivesView.canvasGroups[0].GetComponent<FightCompleteAdsLevelControlloer>();
        }

        /// <summary>
        /// 增加金币
        /// </summary>
        /// <param name="value"></param>
        public void AddCoin(int value)
        {
            _fightUiCoinText.AddCoin(value);
        }

        /// <summary>
        /// 战斗胜利
        /// </summary>
        public void Victory()
        {
            _victory = true;
            // titleSprites needs at least two entries: index 0 is the victory title and index 1 is
            // the failure title.
            _titleImage.sprite = titleSprites[0];
            // Each victory adds one to the daily "win battles" task progress.
            SingletonMonoBehaviour<DailyTaskManager>.Instance.UpdateProgress(DailyTaskManager.TaskType.Vectory);
            StartCoroutine(showVictoryEffect());
            SingletonMonoBehaviour<SoundsAndShakeManager>.Instance.PlaySound("win", 0.3f);
            SingletonMonoBehaviour<SoundsAndShakeManager>.Instance.StopSound("fighting");
            ShowTitle(true);
        }

        /// <summary>
        /// 战斗失败
        /// </summary>
        public void Failure()
        {
            _victory = false;
            _titleImage.sprite = titleSprites[1];
            SingletonMonoBehaviour<SoundsAndShakeManager>.Instance.PlaySound("lose", 0.3f);
            SingletonMonoBehaviour<SoundsAndShakeManager>.Instance.StopSound("fighting");
            ShowTitle(false);
        }

        private void ShowTitle(bool win)
        {
            
            // The event name and the level field are sent as plain strings, with the current level
            // turned into text.
            SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent(win ? "Victory" : "Failure", new Dictionary<string,string>(){
                {"level", "" + SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel}
            });
            SingletonMonoBehaviour<DataTrackingManager>.Instance.trackLevel(win ? "BattleFinish" : "BattleFail", "" +
                SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel);

            // The button label reads "next level" after a win and "fight again" after a loss.
            _nextBtnShowText.text = win ? "下一关" : "再 战 ！";
            // The title scale starts at 0.7, grows to 1.6 over 0.25 s, then settles at 1.0 over
            // 0.15 s. That makes 0.4 s before onComplete runs.
            _titleRectTransform.localScale = Vector3.one * 0.7f;
            
            Sequence s = DOTween.Sequence();
            
            s.Append(_titleRectTransform
                .DOScale(Vector3.one * 1.6f, 0.25f)
                .SetEase(Ease.Linear));
            
            s.Append(_titleRectTransform
                .DOScale(Vector3.one * 1.0f, 0.15f)
                .SetEase(Ease.Linear));

            // The win and loss paths split here. The daily objectives view is reached either way,
            // directly on a loss or after the multiplier on a win.
            s.onComplete = () =>
            {
                if (win)
                {
                    StartCoroutine(showMultiplierView());
                }
                else
                {
                    StartCoroutine(showDailyObjectives());
                }
            };

            s.Play();
            
            // From() runs the rotation from (-45, -45, -20) back to the current rotation,
            // bouncing. It plays alongside the scale sequence.
            _titleRectTransform
                .DORotate(new Vector3(-45, -45, -20), 0.5f)
                .SetEase(Ease.OutBounce)
                .From();

            // The main camera's first child holds the failure particles and its second child the
            // victory particles.
            if (!win)
            {
                UnityEngine.Camera.main.transform.GetChild(0).gameObject.SetActive(true);
                UnityEngine.Camera.main.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            }
            else
            {
                UnityEngine.Camera.main.transform.GetChild(1).gameObject.SetActive(true);
                UnityEngine.Camera.main.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
            }

            // The title is activated in the same frame the tweens start, so the whole animation is
            // seen.
            _titleRectTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Waits 0.36 s, shows the multiplier view, then waits 0.9 s more before rolling. Roll
        /// reports its result through GetMultiplier.
        /// </summary>
        private IEnumerator showMultiplierView()
        {
            yield return new WaitForSeconds(0.36f);

            _fightUiScoreMultiplierView.Show();

            yield return new WaitForSeconds(0.9f);

            _fightUiScoreMultiplierView.Roll(GetMultiplier);
        }

        private void GetMultiplier(int value)
        {
            StartCoroutine(multiplyScore(value));
        }

        private IEnumerator multiplyScore(int value)
        {
            yield return new WaitForSeconds(0.6f);

            // The objectives view appears only when the coin multiplication reports completion
            // through this callback. The multiplier view is hidden right away, without waiting for
            // it.
            _fightUiCoinText.MultiplyCoins(value, () =>
            {
                StartCoroutine(showDailyObjectives());
            });

            _fightUiScoreMultiplierView.Hide();

        }

        private IEnumerator showDailyObjectives()
        {
            yield return new WaitForSeconds(0.6f);
            _fightUiDailyObjectivesView.Show();
        }

        public void NextButtonClick()
        {
            //领取
            SingletonMonoBehaviour<PlayerDataManager>.Instance.AddCoin(_fightUiCoinText.GetCoins());
            // Only a win advances the level, so after a loss the next battle replays the same
            // level.
            if (_victory)
            {
                SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelPassed();
            }

            ////插屏广告
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.continueUnwatchAdsCount++;
            // Both counters go up on every exit through this button, win or loss, before the save
            // below.
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightCountNumber++;

            //保存
            SingletonMonoBehaviour<PlayerDataManager>.Instance.SaveData();
            // Data is saved before the transition, so the transition's reset and reload work with
            // the stored values.
            ToNewBattle();
        }

        public void ThriceButtonClick(Button currentButton)
        {
            // Everything below runs only inside the reward callback that PlayAdManager invokes.
            SingletonMonoBehaviour<PlayAdManager>.Instance.PlayRewardAd(PlayAdManager.AdTag.GetThreefoldCoinsRewardAd, () =>
            {
                SingletonMonoBehaviour<PlayAdManager>.Instance.RecordRewardAdIsPlayedByThreeButton();
                // The button is disabled after one rewarded ad, so each button can pay out at most
                // once.
                currentButton.interactable = false;

                SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentFightAdCount++;

                _adController.UpdateProgress();

                // The multiple comes from the ad-level template at the current fightAdLevel,
                // before any level-up below. For example, 120 coins with multiple 3 gives 360;
                // minus 120, so 240 is added. The int cast drops fractions: 125 coins with
                // multiple 1.5 gives 187.
                var currentCoinValue = (int)(_fightUiCoinText.GetCoins() *
                                   SingletonMonoBehaviour<TemplateManager>.Instance.
                                       GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel)
                                       .multiple);
                currentCoinValue -= _fightUiCoinText.GetCoins();
                _fightUiCoinText.AddCoin(currentCoinValue);

                // Once the ad count reaches the controller's target, the count resets and the ad
                // level rises by one, capped at 5. Otherwise the raised count is stored with the
                // next SaveData, such as the one in NextButtonClick.
                if (SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentFightAdCount >= _adController.currentTarget)
                {
                    SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentFightAdCount = 0;
                    SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel++;

                    if (SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel >= 5)
                    {
                        SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel = 5;
                    }

                    SingletonMonoBehaviour<PlayerDataManager>.Instance.SaveData();
                }

                // This second update shows the reset count and new level after a level-up. The
                // first update showed the raised count.
                _adController.UpdateProgress();

            });
        }

        /// <summary>
        /// Back leaves without crediting coins or raising any counters.
        /// </summary>
        public void Back()
        {
            SingletonMonoBehaviour<SoundsAndShakeManager>.Instance.StopSound("fighting");
            ToNewBattle();
        }

        private void ToNewBattle()
        {
            // Fighting is cleared before the transition starts.
            SingletonMonoBehaviour<BattleController>.Instance.Fighting = false;
            StartCoroutine(TransitionToNewBattle());
        }
        
        private IEnumerator TransitionToNewBattle()
        {
            // A zero-second wait still puts the transition off to a later frame.
            yield return new WaitForSeconds(0f);
            SingletonMonoBehaviour<TransitionManager>.Instance.ShowHideAnimation(() =>
            {
                // Resetting UIManager hides every screen and shows MainUi again; then the level is
                // reinitialised. The second callback does nothing.
                SingletonMonoBehaviour<UIManager>.Instance.Reset();
                SingletonMonoBehaviour<LevelManager>.Instance.Init(true);
            }, () =>
            {

            }, _victory);
        }

        /// <summary>
        /// 出胜利效果
        /// </summary>
        /// <returns></returns>
        private IEnumerator showVictoryEffect()
        {
            // Global.victoryEffects needs at least five entries. They switch on at 0, 0, 0.3, 0.4
            // and 0.45 s.
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[0].SetActive(true);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[1].SetActive(true);
            yield return new WaitForSeconds(0.3f);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[2].SetActive(true);
            yield return new WaitForSeconds(0.1f);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[3].SetActive(true);
            yield return new WaitForSeconds(0.05f);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[4].SetActive(true);
        }

        private void OnDisable()
        {
            // This runs each time the screen is deactivated. Range(0, 100) gives 0 to 99, so a
            // config value of 30 matches 31 outcomes (0–30), about a 31% chance.
            int probability = Random.Range(0, 100);
            SingletonMonoBehaviour<Global>.Instance.canAdBuySoldier = probability <=
                                                                      RenteNor.Config.ConfigManager<ArmyClashConfig>.Instance.GetConfig().advertBuySoldierProbability;
            Debug.Log("是否能通过广告购买士兵" + SingletonMonoBehaviour<Global>.Instance.canAdBuySoldier + "," + probability);
            // The background alpha is set back to 0 so the next Show starts transparent.
            GetComponent<Image>().DOFade(0, 0);
        }
        

        
    }
}
