// Stand-in for the GPU animation instancing renderer (AnimationInstancing): nothing is drawn. The
// manager has no baked animation data to load, so Init calls back on its next Update; each
// AnimationInstancing component plays a clip as a clock of fixed length and calls the clip's end
// action, once, on the Update where the clip ends.
using System;
using UnityEngine;

namespace AnimationInstancing
{
    public class AnimationInstancingMgr : Singleton<AnimationInstancingMgr>
    {
        private Action _initDone;

        public void Init(Action callback)
        {
            _initDone = callback;
        }

        /// <summary>Frees the instances drawn for the last level; the stand-in draws none.</summary>
        public void Clear()
        {
        }

        private void Update()
        {
            Action done = _initDone;
            _initDone = null;
            done?.Invoke();
        }
    }

    public class AnimationInstancing : MonoBehaviour
    {
        public const float ClipLength = 1f;

        private int _animationIndex = -1;
        private float _time;
        private Action _endAction;

        /// <summary>Plays the clip from its start; the new clip's end action replaces the old one.</summary>
        public void PlayAnimation(int animationIndex, Action endAction = null)
        {
            _animationIndex = animationIndex;
            _time = 0;
            _endAction = endAction;
        }

        private void Update()
        {
            if (_animationIndex < 0) return;
            _time += Time.deltaTime;
            if (_time < ClipLength) return;
            _time -= ClipLength; // the clip keeps looping after its end
            Action end = _endAction;
            _endAction = null;
            end?.Invoke();
        }
    }
}
