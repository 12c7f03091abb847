// Stand-in for Unity's engine: animation clips and curves (kept as data, not played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; }
        public float value { get; }
        public float inTangent { get; }
        public float outTangent { get; }
    }

    public class AnimationCurve
    {
        public AnimationCurve(Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        /// <summary>
        /// Hands out the stored array itself, so writes to it change the curve, whereas Unity's
        /// keys returns a copy.
        /// </summary>
        public Keyframe[] keys { get; }
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves =
            new List<(string, Type, string, AnimationCurve)>();

        public AnimationClip() { }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null)
                curves.Add((relativePath, type, propertyName, curve));
        }
    }
}
