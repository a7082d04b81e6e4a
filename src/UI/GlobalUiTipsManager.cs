/*
 * Gives one access point for the three kinds of pop-up. Coin rewards and text notices each take a
 * fresh item from their pools, while rating tips reuse the single assigned JudgeTips object.
 */
using RenteNor.Singleton;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;

namespace UI
{
    public class GlobalUiTipsManager : SingletonMonoBehaviour<GlobalUiTipsManager>
    {
        public JudgeTips judgeTips;

        public void ShowCoinsTips(int reward, Vector3 position)
        {
            RewardCoinsPool.Instance.GetRewardCoinUi().InitInfo(reward, position);
        }
        
        public void ShowTextTips(string text)
        {
            TextTipsPool.Instance.GetTextTips().Show(text);
        }
        
        public void ShowJudgeTips(string tipLevel, int color)
        {
            judgeTips.Show(tipLevel,color);
        }
    }
}
