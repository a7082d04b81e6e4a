/*
 * Fades the arrow sprite to transparent or back to opaque over half a second with DOTween.
 */
using UnityEngine;
using DG.Tweening;

namespace Judge
{
    public class Arrow: MonoBehaviour
    {
        //箭矢
        public SpriteRenderer spriteRenderer;

        public void FadeOut()
        {
            spriteRenderer.DOFade(0.0f, 0.5f);
        }

        public void FadeIn()
        {
            spriteRenderer.DOFade(1.0f, 0.5f);
        }
    }

}
