/*
 * Base class for dialogs. Show stores both callbacks, runs the show callback and then the
 * subclass's OnShow. Hide runs the stored hide callback and then OnHide. ReShow deactivates the
 * object and repeats the show path with the callbacks stored by the last Show.
 */
using System;
using UnityEngine;

namespace UI.CustomView
{
    public abstract class BaseDialog : MonoBehaviour
    {
        private Action _onShowEvent;
        private Action _onHideEvent;

        /// <summary>
        /// 弹窗进场动画结束回调
        /// </summary>
        protected abstract void OnShow();

        /// <summary>
        /// 弹窗退场动画结束回调
        /// </summary>
        protected abstract void OnHide();

        public void Show(Action onShowEvent, Action onHideEvent)
        {
            _onShowEvent = onShowEvent;
            _onHideEvent = onHideEvent;
            _onShowEvent?.Invoke();
            OnShow();
        }

        public void Hide()
        {
            _onHideEvent?.Invoke();
            OnHide();
        }

        protected void ReShow()
        {
            gameObject.SetActive(false);
            _onShowEvent?.Invoke();
            OnShow();
        }
    }
}
