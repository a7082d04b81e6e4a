/*
 * Flips a card face-up by turning it edge-on, hiding its "card_back" child, then turning it back.
 * Reset shows the back again and zeroes the rotation so the card can be flipped again.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class FlipCard : MonoBehaviour
    {
        public void Flip(Action finishCallback)
        {
            GameObject back = transform.Find("card_back").gameObject;

            var seq = DOTween.Sequence();
            var tween = transform.DOLocalRotate(new Vector3(0, -90, 0), 0.13f).SetEase(Ease.Linear);
            // At -90 degrees the card is edge-on, so hiding the back there cannot be seen. Each
            // half takes 0.13 s, for 0.26 s in all.
            tween.onComplete = () => { back.SetActive(false); };
            seq.Append(tween);
            seq.Append(transform.DOLocalRotate(Vector3.zero, 0.13f)).SetEase(Ease.Linear);
            seq.onComplete = () =>
            {
                // This runs only after both halves finish.
                finishCallback();
            };
            seq.Play();
        }

        public void Reset()
        {
            transform.Find("card_back").gameObject.SetActive(true);
            transform.localEulerAngles = Vector3.zero;
        }
    }
}
