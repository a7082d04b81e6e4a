/*
 * Shows the player's ad-reward level: the current multiplier, progress toward the next level, the
 * level number and the next multiplier. All values come from the AdsLevelObject template row for
 * PlayerData.fightAdLevel. Init caches the child widgets and then calls UpdateProgress. Call
 * UpdateProgress again after the count or level changes, and never before Init, because it writes
 * to the cached fields.
 */
using Config;
using Data;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class FightCompleteAdsLevelControlloer : MonoBehaviour
{
    public int currentTarget;
    private Text _currentRateText;
    private Image _progressBarRect;
     private Text _progressText;
    private Text _adsLevel;
    private Text _nextRate;
    public void Init()
    {
        currentTarget = SingletonMonoBehaviour<TemplateManager>.Instance
            .GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel).target;
        
        _currentRateText = transform.GetChild(0).GetComponent<Text>();
        _progressBarRect = transform.Find("ProgressBar").GetComponent<Image>();
        _progressText = _progressBarRect.transform.GetChild(0).GetComponent<Text>();
        _adsLevel = transform.Find("LevelNumText").GetComponent<Text>();
        _nextRate = transform.Find("NextRateText").GetComponent<Text>();
            UpdateProgress();
    }

    public void UpdateProgress()
    {
        // Recomputed on every refresh, so currentTarget always matches the current level's row.
        currentTarget = SingletonMonoBehaviour<TemplateManager>.Instance
            .GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel).target;

        _currentRateText.text =
            "x" + SingletonMonoBehaviour<TemplateManager>.Instance
                .GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel)
                .multiple;
        // Level 5 or above, or a target of -1, counts as max level. At max level the ternaries
        // below never evaluate the count or the next-level lookup.
        _progressText.text =
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel >= 5 ||
            currentTarget == -1
                ? "已满级"
                : SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentFightAdCount + "/" +
                  SingletonMonoBehaviour<TemplateManager>.Instance
                      .GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData
                          .fightAdLevel).target;

        // Multiplying by 1.0f forces float division. With a count of 4 and a target of 10, the
        // fill is 0.4, where integer division would give 0.
        _progressBarRect.fillAmount =
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel >= 5 ||
            currentTarget == -1
                ? 1.0f
                : SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentFightAdCount * 1.0f /
                  SingletonMonoBehaviour<TemplateManager>.Instance
                      .GetData<AdsLevelObject>(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData
                          .fightAdLevel)
                      .target;
        _adsLevel.text = SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel + "";
        // Reads the row for level + 1, so every level below max needs a row after it. At level 2
        // this shows "x" followed by level 3's multiple and "倍".
        _nextRate.text =
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel >= 5 ||
            currentTarget == -1
                ? "已满级"
                : "x" + SingletonMonoBehaviour<TemplateManager>.Instance
                      .GetData<AdsLevelObject>(
                          SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightAdLevel + 1)
                      .multiple + "倍";
    }
}
