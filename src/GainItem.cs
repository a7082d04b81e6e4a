/*
 * Fills one unit progress card from an entry in the shared info list. Awake caches the card's UI
 * pieces by child position and shows the lock overlay, so it must run before GetInfo. GetInfo then
 * copies that entry's lock state, description, icon, unit name and progress into those pieces.
 */
using RenteNor.Singleton;
using System.Text;
using UnityEngine.UI;
using UnityEngine;

public class GainItem : MonoBehaviour
{

    StringBuilder sb = new StringBuilder();
    Image _iconImage;
    Image _progressImage;
    Text _progressText;
    Text _titleText;
    Text _soliderTypeText;
    Text _describeText;
    GameObject _lockingObj;

    bool _completed;

    private void Awake()
    {
        // The child order is fixed: icon, progress bar (with its label as first child), title,
        // unit type, description, lock overlay; reordering the hierarchy breaks these lookups.
        _iconImage = transform.GetChild(0).GetComponent<Image>();
        _progressImage = transform.GetChild(1).GetComponent<Image>();
        _progressText = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        _titleText = transform.GetChild(2).GetComponent<Text>();
        _soliderTypeText = transform.GetChild(3).GetComponent<Text>();
        _describeText = transform.GetChild(4).GetComponent<Text>();
        _lockingObj = transform.GetChild(5).gameObject;

        // The card starts locked until GetInfo applies the entry's real lock state.
        _lockingObj.SetActive(true);
    }

    public void GetInfo(int aitIndex)
    {
        // aitIndex is 1-based: index 1 reads the first entry, and 0 would fall outside the list.
        var info = Global.Instance.infoList[aitIndex - 1];

        _completed = info.GetCompleted();
        _lockingObj.SetActive(info.isLock);
        _describeText.text = info.discribe;
        _iconImage.sprite  = info.iconSprite;
        _soliderTypeText.text = info.soldierName;
        _progressImage.fillAmount = info.progressCount / info.progressSum;

        // The builder is reused across calls, so old text must be cleared first.
        sb.Clear();

        // Either the flag or a count at or past the sum counts as done, e.g. 5 of 5 shows the
        // completion text in green, while 3 of 5 shows "3/5" in amber.
        if (_completed || info.progressCount >= info.progressSum)
        {
            sb.Append("已完成");
            _progressImage.color = new Color(0.2784314f, 1f, 0.1294118f);
        }
        else
        {
            _progressImage.color = new Color(1, 0.7568628f, 0.227451f);
            sb.Append(info.progressCount);
            sb.Append("/");
            sb.Append(info.progressSum);
        }
       

        _progressText.text = sb.ToString();
    }
}
