/*
 * A pool of reward-coin UI objects. GetRewardCoinUi reuses the oldest returned instance, or
 * instantiates a new one under Global.uiTipsParent. CollectItem puts an instance back for reuse.
 * The pool doesn't reset or deactivate instances; it only holds what callers return.
 */
using System.Collections.Generic;
using RenteNor.Singleton;
using UnityEngine;

namespace UI.Utils
{
    public class RewardCoinsPool : SingletonMonoBehaviour<RewardCoinsPool>
    {
        public GameObject rewardCoinUiObject;

        private readonly List<RewardCoinUi> _rewardCoinUis = new List<RewardCoinUi>();

        public RewardCoinUi GetRewardCoinUi()
        {
            RewardCoinUi rewardCoinUi = null;
            // The count is read before taking the lock, and the lock covers only the removal.
            if (_rewardCoinUis.Count > 0)
            {
                lock (_rewardCoinUis)
                {
                    // Taking index 0 hands instances back in the order they were collected.
                    rewardCoinUi = _rewardCoinUis[0];
                    _rewardCoinUis.RemoveAt(0);
                }
            }
            else
            {
                rewardCoinUi = Instantiate(rewardCoinUiObject, SingletonMonoBehaviour<Global>.Instance.uiTipsParent).GetComponent<RewardCoinUi>();
            }

            return rewardCoinUi;
        }

        public void CollectItem(RewardCoinUi rewardCoinUi)
        {
            lock (_rewardCoinUis)
            {
                // Nothing stops the same instance from being added twice, in which case it could
                // be handed out twice.
                _rewardCoinUis.Add(rewardCoinUi);
            }
        }
    }
}
