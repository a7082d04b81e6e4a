/*
 * A daily-login reward dialog. Claim just closes it, while DoubleClaim first plays a reward ad
 * and, in its callback, sets the flag that makes the next BuyNewSoldierDialog claim add two
 * squads.
 */
using DefaultNamespace;
using RenteNor.Singleton;
using UnityEngine;

namespace UI.CustomView
{
    public class DailyLoginRewardDialog : BaseDialog
    {
        protected override void OnShow()
        {
            gameObject.SetActive(true);
        }

        protected override void  OnHide()
        {
            gameObject.SetActive(false);
        }

        public void Claim()
        {
            Hide();
        }

        public void DoubleClaim()
        {
            PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.FreeGetSolider, () =>
            {
                Global.Instance.isDoubleBuySoldier = true;
                Hide();
            });
        }
    }
}
