/*
 * Shows a rating label tinted from a shared colour table and spawns the matching particle effect
 * at the judge arrow's first child. It then slides the label up, holds it, fades it and hides it,
 * and disabling the object destroys the spawned effect.
 */
using System.Collections;
using DG.Tweening;
using Judge;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class JudgeTips : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public Text text;
        GameObject tipEf;

        public void Show(string tipLevel,int color)
        {
            text.text = tipLevel;
            // The same index selects both the text colour and the effect prefab in tipsEf, so both
            // tables must line up.
            text.color = Global.Instance.tipsColors[color];

            RectTransform rectTransform = GetComponent<RectTransform>();
            // A rating still showing gives way to this one: its rise, hold and fade stop here.
            StopAllCoroutines();
            rectTransform.DOKill();
            canvasGroup.DOKill();
            rectTransform.localPosition = new Vector3(235, 390, 0);

            Destroy(tipEf);
            tipEf = Instantiate(Global.Instance.tipsEf[color],
                JudgeController.Instance.arrow.transform.GetChild(0).position, Quaternion.identity);
            tipEf.transform.localScale = new Vector3(5, 5, 5);
            tipEf.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            canvasGroup.alpha = 1;
            // The label rises from y 390 to 490 in 0.15 s. waitToHide then holds for 0.35 s and
            // fades to 0.3 alpha over 0.1 s, so the label shows for about 0.6 s.
            rectTransform.DOLocalMoveY(490, 0.15f).onComplete = () => { StartCoroutine(waitToHide()); };
            gameObject.SetActive(true);
        }

        IEnumerator waitToHide()
        {
            yield return new WaitForSeconds(0.35f);
            canvasGroup.DOFade(0.3f, 0.1f).onComplete = () => { gameObject.SetActive(false); };
        }

        void OnDisable()
        {
            // This runs whenever the label is hidden, including by the closing fade, so the
            // particles never outlive the label.
            Destroy(tipEf);
        }
    }
}
