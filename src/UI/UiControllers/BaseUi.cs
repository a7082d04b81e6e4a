/*
 * Base class for full-screen UI controllers. Subclasses supply the raw Hide and Show. The public
 * overloads either call those raw methods at once or run a DOTween alpha fade on the object's
 * CanvasGroup. A CanvasGroup is added the first time a fade needs one. On fade-out the raw Hide
 * runs only after the tween completes. On fade-in the raw Show runs first, so the object is
 * visible while its alpha rises.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace UI.UiControllers
{
    /// <summary>
    /// Ui基类
    /// </summary>
    public abstract class BaseUi : MonoBehaviour
    {
        public enum HideType
        {
            ImmediatelyOut,
            FadeOut
        }
        public enum ShowType
        {
            ImmediatelyIn,  
            FadeIn
        }

        /// <summary>
        /// Subclass hooks that do the actual hiding and showing, for example by deactivating the
        /// GameObject. Both the immediate and the faded paths end up calling them.
        /// </summary>
        protected abstract void Hide();
        protected abstract void Show();

        /// <summary>
        /// 根据hideType隐藏界面
        /// </summary>
        /// <param name="hideType"></param>
        public void Hide(HideType hideType, float targetValue = 0.0f, float time = 0.8f, Action callBack = null,float startValue = 1.0f)
        {
            // The target, time, callback and start values are used only by FadeOut. ImmediatelyOut
            // ignores them and never invokes the callback.
            switch (hideType)
            {
                case HideType.ImmediatelyOut:
                    Hide();
                    break;
                case HideType.FadeOut:
                    FadeOut(targetValue, time, callBack, startValue);
                    break;
            }
        }

        /// <summary>
        /// 根据showType显示Ui界面
        /// </summary>
        /// <param name="showType"></param>
        public void Show(ShowType showType,float targetValue = 1.0f,float time = 0.8f, Action callBack = null, float startValue = 0.3f)
        {

            switch (showType)
            {
                // ImmediatelyIn calls the raw Show only. It leaves any CanvasGroup alpha where the
                // last fade put it.
                case ShowType.ImmediatelyIn:
                    Show();
                    break;
                case ShowType.FadeIn:
                    FadeIn(targetValue, time,callBack,startValue);
                    break;
            }
        }
        /// <summary>
        /// UIManager calls this once, the first time it registers the screen. The default does
        /// nothing.
        /// </summary>
        public virtual void InitOnce() { }
        private void FadeOut(float targetValue,float time, Action callBack, float startValue)
        {
            var canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            // Alpha jumps to startValue before the tween starts. With the defaults it goes from 1
            // to 0 over 0.8 s.
            canvasGroup.alpha = startValue;
            // Assigning onComplete replaces any earlier completion handler on this tween. The raw
            // Hide runs first, then the callback.
            canvasGroup.DOFade(targetValue, time).onComplete = () =>
             {
                 Hide();
                 if (callBack != null)
                     callBack();
             };
        }

        private void FadeIn(float targetValue, float time, Action callBack, float startValue)
        {
            var canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            // Show runs before the alpha is set, so the fade is visible. With the defaults alpha
            // goes from 0.3 to 1 over 0.8 s; UIManager.ShowUi passes 0.6 s instead.
            Show();
            canvasGroup.alpha = startValue;
            canvasGroup.DOFade(targetValue, time).onComplete = () =>
             {
                 if (callBack != null)
                     callBack();
             };

        }
    }
}
