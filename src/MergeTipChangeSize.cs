/*
 * While enabled, the object repeatedly grows from scale 1 to 3 each second; disabling stops the
 * tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MergeTipChangeSize : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOScale(1, 0);
        transform.DOScale(3, 1).SetLoops(-1, LoopType.Restart);
    }

    private void OnDisable()
    {
        transform.DOKill();
    }
}
