using System.Collections.Generic;
using System;

namespace Animation
{
    /// <summary>
    /// Bone animation data
    /// </summary>
    public class AnimationClip
    {
        // keyframe list of this clip
        private IList<Keyframe> m_listKeyframes;

        // duration of this clip
        private TimeSpan m_duration;

        /// <summary>
        /// Keeps the given list itself rather than a copy, so later changes to it show through
        /// Keyframes.
        /// </summary>
        public AnimationClip(TimeSpan duration, IList<Keyframe> keyframes)
        {
            m_duration = duration;
            m_listKeyframes = keyframes;
        }

        /// <summary>
        /// Animation duration
        /// </summary>
        public TimeSpan Duration
        {
            get { return m_duration; }
        }

        /// <summary>
        /// Animation keyframes
        /// </summary>
        public IList<Keyframe> Keyframes
        {
            get { return m_listKeyframes; }
        }
    }
}
