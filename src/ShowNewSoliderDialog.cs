/*
 * Shows the unlocked soldier card in an animated reveal, then offers a claim or a give-up choice.
 * OnShow picks a squad id for the player's current level. Init then fills in the card's name and
 * sprite and resets the card and buttons, and then the animation runs. This order matters because
 * Init reads _squadId, and the animation uses the transforms that Init caches. Both choices reset
 * the fight count, save and hide the dialog.
 */
using UI;
using UI.CustomView;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RenteNor.Singleton;
using Config;
using Data;
using DefaultNamespace;

    public class ShowNewSoliderDialog : BaseDialog
    {
        public Transform onShowParent;
        public Transform showCompleteParent;

        //当前解锁的士兵
        private int _squadId;
        private Text _squadNameText;

        private Image _squadImage;

        //领取按钮
        private Button _betNewSoldierBtn;

        private RectTransform _claimButtonRectTransform;
        private RectTransform _cardRectTransform;

        protected override void OnShow()
        {
            gameObject.SetActive(true);
            GetRandomSquad();
            Init();
            CardPlayAnimation();
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }

        public void Init()
        {
            Transform card = transform.Find("card");
            // Resets the FlipCard before each showing, so the later Flip starts from its reset
            // state.
            card.GetComponent<FlipCard>().Reset();
            _cardRectTransform = card.GetComponent<RectTransform>();
            _cardRectTransform.localPosition = new Vector3(0, -1310);
            
            _betNewSoldierBtn = 
                transform.Find("GetNewSoldierBtn").GetComponent<Button>();

            _claimButtonRectTransform = _betNewSoldierBtn.transform as RectTransform;

            // Child 2 of the claim button is the give-up button. It stays hidden until the claim
            // button has faded in.
            _betNewSoldierBtn.transform.GetChild(2).gameObject.SetActive(false);
            
            _squadNameText =
                card.Find("card_front").Find("card_name_text").GetComponent<Text>();
            _squadNameText.text = TemplateManager.Instance.GetSquadName(_squadId);

            _squadImage = card.Find("card_front").Find("card_image").GetComponent<Image>();
            // Sprites are indexed by the hundreds part of the id minus one: for id 205, 205 / 100
            // - 1 gives index 1.
            _squadImage.sprite = Global.Instance.squadSprites[_squadId / 100 - 1];

            _claimButtonRectTransform.localPosition = new Vector3(0, -100);
            // These zero-duration fades hide the button, its icon and its label at once, ready for
            // waitShowButton to fade them in.
            _claimButtonRectTransform.GetComponent<Image>().DOFade(0,0);
            _claimButtonRectTransform.GetChild(0).GetComponent<Image>().DOFade(0,0);
            _claimButtonRectTransform.GetChild(1).GetComponent<Text>().DOFade(0,0);

            transform.parent = onShowParent;
        }

        private void CardPlayAnimation()
        {
            Sequence seq = DOTween.Sequence();
            // Append returns the sequence, so SetEase here eases the whole sequence, not just the
            // move.
            seq.Append(_cardRectTransform.DOLocalMoveY(260, 0.13f))
                .SetEase(Ease.Flash);
            
            seq.Append(_cardRectTransform.DOScale(Vector3.one,0.5f).SetEase(Ease.Linear));
            // The dialog moves under showCompleteParent and the card flips only after the move and
            // the scale finish. The buttons appear only after the flip's callback.
            seq.onComplete = () =>
            {
                transform.parent = showCompleteParent;
                _cardRectTransform.GetComponent<FlipCard>().Flip(() =>
                {
                    StartCoroutine(waitShowButton());
                });
            };
            
            seq.Play();
        }

        private System.Collections.IEnumerator waitShowButton()
        {
            yield return new WaitForSeconds(0.2f);
            
            _claimButtonRectTransform.DOLocalMoveY(-290, 0.3f);
            _claimButtonRectTransform.GetComponent<Image>().DOFade(1, 0.5f);
            _claimButtonRectTransform.GetChild(0).GetComponent<Image>().DOFade(1,0.5f);
            _claimButtonRectTransform.GetChild(1).GetComponent<Text>().DOFade(1,0.5f).OnComplete(() =>
            {
                Transform givupBtn = _claimButtonRectTransform.GetChild(2);
                givupBtn.gameObject.SetActive(true);
                // The give-up button is made transparent first and then fades in after a 0.7
                // second delay, so it appears after the claim button.
                givupBtn.GetComponent<Image>().DOFade(0,0).OnComplete(()=>
                {
                    givupBtn.GetComponent<Image>().DOFade(1,0.3f).SetDelay(0.7f);
                });
            });
        }

        private void GetRandomSquad()
        {
            _squadId = TemplateManager.Instance.RandomSoldierByLevel(
                PlayerDataManager.Instance.PlayerData.currentLevel, null);
        }

        public void Claim()
        {
            // The squad is added only inside the reward callback. The fight count reset, the save
            // and the hide below run right after the ad is requested.
            PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.FreeGetSolider, () =>
            {
                PlayerDataManager.Instance.AddNewSquad(_squadId,1);
            });
            PlayerDataManager.Instance.PlayerData.fightCountNumber = 0;
            PlayerDataManager.Instance.SaveData();
            Hide();
        }

        public void GiveUpGet()
        {
            PlayerDataManager.Instance.PlayerData.fightCountNumber = 0;
            PlayerDataManager.Instance.SaveData();
            Hide();
        }
    }
