using System;

namespace Animation
{
    /// <summary>
    /// Specify ad Flags in the method BlendToAnimation for the AnimationPlayer.
    /// </summary>
    public enum BlendFlags
    {
        /// <summary>
        /// Values are single bits so the flags can be combined, for example 0x1 | 0x2 gives 0x3
        /// with both set.
        /// </summary>
        BLEND_DEFAULT       = 0x00000000,
        BLEND_RELATIVE      = 0x00000001,   // States if the the animation to be blended, is relative to a clip which can be specified in the method BlendToAnimation as last parameter.
        BLEND_ANIMATE       = 0x00000002,	// States if the the animation to be blended, is an animation which still has to be set with the SkinningData in the method.
    }

    /// <summary>
    /// Options to specify how an animation should be played.
    /// </summary>
    public class AnimationPlaybackOptions
    {
        /// <summary>
        /// Defaults give a looping clip played at normal speed when the parameterless constructor
        /// is used.
        /// </summary>
        public bool m_bLooping = true;
        /// <summary>
        /// Multiplier scales playback speed; 1 means the clip runs at its authored rate.
        /// </summary>
        public float m_fMultiplier = 1f;

        public AnimationPlaybackOptions()
        { }

        /// <summary>
        /// Additional Constructor to specify all options in one call
        /// </summary>
        /// <param name="bLooping"></param>
        /// <param name="fMultiplier"></param>
        public AnimationPlaybackOptions(bool bLooping, float fMultiplier)
        {
            m_bLooping = bLooping;
            m_fMultiplier = fMultiplier;
        }
    }

    /// <summary>
    /// Delegate template for audio triggering, set by the AnimationPlayer.
    /// </summary>
    public delegate void TriggerAudioDelegate(string strAudio);

    /// <summary>
    /// Interface to play xna animations.
    /// </summary>
    public interface IAnimationPlayer
    {
        /// <summary>
        /// Raised with the audio name of an AudioKeyframe when playback reaches its trigger time.
        /// </summary>
        event TriggerAudioDelegate OnTriggerAudio;

        /// <summary>Start and play an animation</summary>
        void StartAnimation(AnimationData animData, AnimationPlaybackOptions options);

        /// <summary>Start and play an animation by clip name</summary>
        void StartAnimation(AnimationData animData, string strClipName, AnimationPlaybackOptions options);

        /// <summary>Blend to an animation</summary>
        void BlendToAnimation(AnimationData animData, float fBlendTime, AnimationPlaybackOptions options, BlendFlags eFlags);
        
        /// <summary>Get the current playing animation, could be the finished blend clip.</summary>
        AnimationClip CurrentClip
        {
            get;
        }

        /// <summary>Get/Set the current time of the clip</summary>
        TimeSpan CurrentTime
        {
            get;
            set;
        }

        /// <summary>
        /// Get the number how often the clip is playing.
        /// It increments repeatedly and gets reset on a new clip.
        /// </summary>
        int LoopCount
        {
            get;
        }

        /// <summary>Get the final world stack, after blending and running.</summary>
        Microsoft.Xna.Framework.Matrix[] GetWorldTransforms();

        /// <summary>Get the final bone stack, after blending and running.</summary>
        Microsoft.Xna.Framework.Matrix[] GetBoneTransforms();

        /// <summary>Query if the clip is finished.</summary>
        bool IsFinished();

        /// <summary>Query if the character is currently blending</summary>
        bool IsBlending();
        
        /// <summary>Stop repeating the animation</summary>
        void StopLooping();

        /// <summary>Updates the player.</summary>
        void Update(TimeSpan time);
    }

    
    /// <summary>
    /// Holds an audio link with trigger time
    /// </summary>
    public class AudioKeyframe
    {
        /// <summary>
        /// Both fields are set only in the constructor and exposed read-only, so a keyframe cannot
        /// change after creation.
        /// </summary>
        private string m_strAudio;
        private TimeSpan m_timeValue;

        /// <summary>
        /// Constructor to build the link from trigger time and audio filename.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="strAudio"></param>
        public AudioKeyframe(TimeSpan time, string strAudio)
        {
            m_timeValue = time;
            m_strAudio = strAudio;
        }

        /// <summary>Property to query the audio trigger time.</summary>
        public TimeSpan Time
        {
            get { return m_timeValue; }
        }

        /// <summary>Property to query the audio filename.</summary>
        public string Audio
        {
            get { return m_strAudio; }
        }
    }

    /// <summary>
    /// Class which holds rigid data like bind pose, skinning descriptions, ... .
    /// This is done to abstact the data members and make it easier for the AnimationPlayer to access the data.
    /// </summary>
    public class RigidData
    {
        /// <summary>
        /// The array is stored by reference, so later changes by the caller show up through
        /// BindPose.
        /// </summary>
        private Microsoft.Xna.Framework.Matrix[] m_amatBindPose;

        /// <summary>
        /// Constructor to build the object with member data
        /// </summary>
        /// <param name="amatBindPose"></param>
        public RigidData(Microsoft.Xna.Framework.Matrix[] amatBindPose)
        {
            m_amatBindPose = amatBindPose;
        }

        /// <summary>
        /// Property to query the bind pose from the animation data.
        /// </summary>
        public Microsoft.Xna.Framework.Matrix[] BindPose
        {
            get { return m_amatBindPose; }
        }
    }
}
