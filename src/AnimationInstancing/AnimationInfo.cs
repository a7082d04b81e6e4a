/*
 * Plain data for animation clips and extra bones, plus a comparer that orders clips by the integer
 * hash of their name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationInstancing
{
    public class AnimationInfo
    {
        public string animationName;

        public int animationNameHash;

        public int totalFrame;

        public int fps;

        public int animationIndex;

        public int textureIndex;

        public bool rootMotion;

        public WrapMode wrapMode;

        public Vector3[] velocity;

        public Vector3[] angularVelocity;

        public List<AnimationEvent> eventList;
    }

    public class ExtraBoneInfo
    {
        public string[] extraBone;

        public Matrix4x4[] extraBindPose;
    }

    public class ComparerHash : IComparer<AnimationInfo>
    {
        /// <summary>
        /// Orders clips by animationNameHash alone, so two clips with equal hashes compare as
        /// equal; a list sorted with this comparer can then be searched by hash.
        /// </summary>
        public int Compare(AnimationInfo x, AnimationInfo y)
        {
            return x.animationNameHash.CompareTo(y.animationNameHash);
        }
    }
}
