/*
 * Holds a model's animation clips, keyed by string, together with a list of audio keyframes. It
 * keeps the collections it is given and returns those same references through its two properties.
 */
using System.Collections.Generic;

namespace Animation
{
    /// <summary>
    /// Bone animation data
    /// </summary>
    public class AnimationData
    {
        private IDictionary<string, AnimationClip> m_mapAnimClips;
        private IList<AudioKeyframe> m_listAudioKeys;

        public AnimationData(IDictionary<string, AnimationClip> animationClips,
                                IList<AudioKeyframe> listAudioKeys)
        {
            m_mapAnimClips = animationClips;
            m_listAudioKeys = listAudioKeys;
        }

        public IDictionary<string, AnimationClip> AnimationClips
        {
            get { return m_mapAnimClips; }
        }

        public IList<AudioKeyframe> AudioKeys
        {
            get { return m_listAudioKeys; }
        }
    }
}
