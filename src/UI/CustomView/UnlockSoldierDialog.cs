/*
 * Dialog that shows the carousel of unlocked soldiers and lands it on this level's unlock. OnShow
 * builds the cards, snaps the carousel one step short of the target, and slides it there after one
 * second. OkButtonClick clears the level's unlock flag and hides the dialog. The target comes from
 * the GetAllUnLockSoldiers dictionary, keyed by the squad id of the current level's
 * UnlockSoldierObject.
 */
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Singleton;
using UI;
using UI.UiControllers;
using UnityEngine;

namespace UI.CustomView
{
    public class UnlockSoldierDialog: BaseDialog
    {
        private SoldierCardsView _soldierCardsView;
        /// <summary>
        /// Maps squad id to the move index used for the carousel.
        /// </summary>
        private Dictionary<int,int> _soldiers;
        private int _unlockIndex = 0;
        private CanvasGroup _buttonCanvasGroup;

        protected override void OnShow()
        {
            InitView();
            gameObject.SetActive(true);
            StartCoroutine(unlockSoldier());
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }

        private void InitView()
        {
            _soldierCardsView = transform.GetComponentInChildren<SoldierCardsView>(true);
            // squads must be loaded into the cards before GetUnlockIndex and MoveTo run below.
            _soldiers = SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetAllUnLockSoldiers(out var squads);
            //初始化卡牌
            _soldierCardsView.InitView(squads);
            // Snapping to _unlockIndex - 1 means the slide in unlockSoldier moves the carousel by
            // exactly one card.
            GetUnlockIndex();
            //移动卡牌到对应位置
            _soldierCardsView.MoveTo(SoldierCardsView.MoveType.Quickly,_unlockIndex - 1);
        }

        /// <summary>
        /// Drops the background from y 1920 with a bounce, fades first_show in, then starts the
        /// slide.
        /// </summary>
        private void BackGroundPlayAnimation()
        {
            var background = transform.Find("background").GetComponent<RectTransform>();
            var firstShow = transform.Find("first_show").GetComponent<CanvasGroup>();
            _buttonCanvasGroup = transform.Find("ok_button").GetComponent<CanvasGroup>();
            _buttonCanvasGroup.gameObject.SetActive(false);
            background.localPosition = new Vector3(0, 1920, 0);
            firstShow.alpha = 0;
            background.DOLocalMoveY(0, 1)
                .SetEase(Ease.OutBounce)
                .onComplete = () =>
            {
                var sequence = DOTween.Sequence();
            
                // This fade runs from alpha 0 to 0, so it acts as a 0.5 s pause before the 0.6 s
                // fade-in.
                sequence.Append(firstShow.DOFade(0, .5f));
                sequence.Append(firstShow.DOFade(1, .6f));

                sequence.onComplete = () =>
                {
                    StartCoroutine(unlockSoldier());
                };
                sequence.Play();
            };
        }

        private void GetUnlockIndex()
        {
            var unlockData = SingletonMonoBehaviour<Config.TemplateManager>.Instance.GetData<Model.ExcelDataModels.UnlockSoldierObject>(SingletonMonoBehaviour<Data.PlayerDataManager>.Instance.PlayerData.currentLevel);
            // A squad id missing from _soldiers throws KeyNotFoundException.
            _unlockIndex = _soldiers[unlockData.squadId];
        }

        IEnumerator unlockSoldier()
        {
            yield return new WaitForSeconds(1f);
            _soldierCardsView.MoveTo(SoldierCardsView.MoveType.Slide,_unlockIndex);
        }

        /// <summary>
        /// Clears the level's unlock flag before hiding the dialog.
        /// </summary>
        public void OkButtonClick()
        {
            SingletonMonoBehaviour<Level.LevelManager>.Instance.thisLevelUnlockSoldier = false;
            Hide();
        }
    }
}
