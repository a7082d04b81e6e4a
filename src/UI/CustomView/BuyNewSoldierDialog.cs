/*
 * A dialog that rolls a random squad for the player's current level, deals it as a card and lets
 * the player keep it or roll again. OnShow picks the squad first. InitViewContent then resets the
 * card and both buttons to their start positions and fills in the name and sprite.
 * CardPlayAnimation slides the card up, reparents the dialog, flips the card and finally brings in
 * the buttons. Claim adds the squad to player data, doubled once when the flag set by
 * DailyLoginRewardDialog.DoubleClaim is on.
 */
using System.Collections;
using Config;
using DefaultNamespace;
using Data;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomView
{
    public class BuyNewSoldierDialog : BaseDialog
    {
        /// <summary>
        /// The dialog is parented here while the card slides in; showCompleteParent replaces it
        /// once the slide ends and before the flip.
        /// </summary>
        public Transform onShowParent;
        public Transform showCompleteParent;

        private int _squadId;
        private Text _squadNameText;
        private Image _squadImage;

        private RectTransform _cardRectTransform;
        private RectTransform _reRollButtonRectTransform;
        private RectTransform _claimButtonRectTransform;

        protected override void OnShow()
        {
            GetRandomSquad();
            InitViewContent();
            
            gameObject.SetActive(true);

            CardPlayAnimation();
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }

        private void GetRandomSquad()
        {
            _squadId = TemplateManager.Instance.RandomSoldierByLevel(PlayerDataManager.Instance.PlayerData.currentLevel, null);
        }

        private void InitViewContent()
        {
            var card = transform.Find("card");
            card.GetComponent<FlipCard>().Reset();
            _cardRectTransform = card.GetComponent<RectTransform>();
            _cardRectTransform.localPosition = new Vector3(0, -1310, 0);

            _squadNameText = card.Find("card_front").Find("card_name_text").GetComponent<Text>();
            _squadNameText.text = TemplateManager.Instance.GetSquadName(_squadId);
            _squadImage = card.Find("card_front").Find("card_image").GetComponent<Image>();
            // Sprites are picked by the hundreds of the id: squad 205 gives 205 / 100 - 1 = 1, so
            // it uses squadSprites[1].
            _squadImage.sprite = Global.Instance.squadSprites[_squadId / 100 - 1];

            _reRollButtonRectTransform = transform.Find("reroll_button").GetComponent<RectTransform>();
            // The buttons start at y -100 and invisible; waitShowButton later moves them to -290
            // and fades them in.
            _reRollButtonRectTransform.localPosition = new Vector3(-212, -100, 0);
            _reRollButtonRectTransform.GetComponent<CanvasGroup>().alpha = 0;
            
            _claimButtonRectTransform = transform.Find("claim_button").GetComponent<RectTransform>();
            _claimButtonRectTransform.localPosition = new Vector3(212, -100, 0);
            _claimButtonRectTransform.GetComponent<CanvasGroup>().alpha = 0;
            
            transform.parent = onShowParent;
        }

        private void CardPlayAnimation()
        {
            var seqence = DOTween.Sequence();
            seqence.Append(_cardRectTransform.DOLocalMoveY(260, 0.13f)).SetEase(Ease.Flash);
            // This step runs after the 0.13 s rise from y -1310 to 260. The dialog is reparented
            // and the card flipped only once both steps finish.
            seqence.Append(_cardRectTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.Linear));
            seqence.onComplete = () =>
            {
                transform.parent = showCompleteParent;
                _cardRectTransform.GetComponent<FlipCard>().Flip(() =>
                {
                    // The buttons are brought in only from the flip's completion callback, so they
                    // cannot be pressed before the card is face up.
                    StartCoroutine(waitShowButton());
                });
            };
            seqence.Play();
        }

        private IEnumerator waitShowButton()
        {
            yield return new WaitForSeconds(0.2f);
            _reRollButtonRectTransform.DOLocalMoveY(-290, 0.3f);
            _reRollButtonRectTransform.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
            _claimButtonRectTransform.DOLocalMoveY(-290,0.3f);
            _claimButtonRectTransform.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        }
        
        public void Reroll()
        {
            // ReShow is passed as the callback for a finished reward ad, so a reroll goes through
            // the ad manager.
            PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.ReGetSoldierRewardAd,ReShow);
        }

        public void Claim()
        {
            if (Global.Instance.isDoubleBuySoldier)
            {
                PlayerDataManager.Instance.AddNewSquad(_squadId,2);
                // Clearing the flag after use makes the double grant apply to one claim only.
                Global.Instance.isDoubleBuySoldier = false;
            }
            else
            {
                PlayerDataManager.Instance.AddNewSquad(_squadId,1);
            }
            Hide();
        }
    }
}
