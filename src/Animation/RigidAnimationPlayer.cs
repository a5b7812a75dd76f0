/*
 * Plays keyframed bone animation for a rigid bone set, writing local bone matrices into a reused
 * array that starts from the bind pose. Keyframes are applied one after another: a cursor into the
 * clip's keyframe list moves forward or backward with the clip time, and any jump against the play
 * direction resets to the bind pose and replays. Start a clip with StartAnimation, or start a
 * blend with BlendToAnimation, which stays active until a later StartAnimation runs StartClip;
 * then call Update each frame. Update either blends from a snapshot of the previous pose or
 * advances the clip, then fires audio keys whose time has been reached. A negative playback
 * multiplier runs the clip from its end toward zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Animation
{
    public class RigidAnimationPlayer : IAnimationPlayer
    {
        /// <summary>
        /// Playback state for the current clip. m_currentClip is a field of this mutable struct
        /// type, so assignments such as m_currentClip.CurTime = ... change the stored state
        /// directly.
        /// </summary>
        protected struct AnimationClipInfo
        {
            public AnimationClip Clip;
            public IList<AudioKeyframe> AudioKeys;
            public TimeSpan CurTime;
            /// <summary>
            /// Index of the next keyframe to apply in the play direction; in reverse play it
            /// reaches -1 once every keyframe has been applied.
            /// </summary>
            public int CurKeyframe;
            /// <summary>
            /// Index of the next audio key to fire; Update only moves it forward.
            /// </summary>
            public int CurAudioKeyframe;
        }

        protected AnimationClipInfo m_currentClip = new AnimationClipInfo();

        private TriggerAudioDelegate m_OnTriggerAudio;
        public event TriggerAudioDelegate OnTriggerAudio
        {
            // Lock-free subscribe: reads the current delegate, builds the combined one, and swaps
            // it in only if no other thread replaced the field meanwhile; otherwise it retries
            // with the newer value.
            add
            {
                TriggerAudioDelegate oldHandler;
                TriggerAudioDelegate desiredHandler;
                do
                {
                    oldHandler = m_OnTriggerAudio;
                    desiredHandler = (TriggerAudioDelegate)Delegate.Combine(oldHandler, value);
                } while (oldHandler != Interlocked.CompareExchange<TriggerAudioDelegate>(ref m_OnTriggerAudio,
                                           desiredHandler, oldHandler));
            }
            // Same retry loop as add, removing the handler instead.
            remove
            {
                TriggerAudioDelegate oldHandler;
                TriggerAudioDelegate desiredHandler;
                do
                {
                    oldHandler = m_OnTriggerAudio;
                    desiredHandler = (TriggerAudioDelegate)Delegate.Remove(oldHandler, value);
                } while (oldHandler != Interlocked.CompareExchange<TriggerAudioDelegate>(ref m_OnTriggerAudio,
                                           desiredHandler, oldHandler));
            }
        }

        protected float m_fBlendTime;               // Total time to blend current animation to next animation (in milliseconds)-- if 0, then no blend
        protected float m_fElapsedBlendTime;        // Time passed since beginning of blend (in milliseconds)
        /// <summary>
        /// Copy of m_boneTransforms taken when a blend starts. Interpolation reads its start values
        /// from here because m_boneTransforms itself is overwritten during the blend.
        /// </summary>
        protected Matrix[] m_blendStartTransforms;

        private BlendFlags m_eBlendFlags;           // Flags that specify how to blend (ex. animate bone transforms and/or relative OR absolute blend)

        private IList<Matrix> m_bindPose;
        protected Matrix[] m_boneTransforms;
        private AnimationPlaybackOptions m_playbackOptions;

        /// <summary>
        /// Set by StopLooping. While true, the looping branches are skipped, so the clip clamps at
        /// its end instead of wrapping. StartClip clears it.
        /// </summary>
        private bool m_bStopLooping;
        /// <summary>
        /// Counts wraps made in UpdateBoneTransforms; wraps during a blend are not counted.
        /// </summary>
        private int m_iLoopCount;

        /// <summary>
        /// Both arrays hold one matrix per bind-pose bone and start as all-zero matrices; bones get
        /// real values only once a clip start copies the bind pose in.
        /// </summary>
        public RigidAnimationPlayer(IList<Matrix> bindPose)
        {
            m_bindPose = bindPose;
            m_boneTransforms = new Matrix[m_bindPose.Count];
            m_blendStartTransforms = new Matrix[m_bindPose.Count];
            m_fBlendTime = 0;
            m_fElapsedBlendTime = 0;
            m_bStopLooping = false;
        }

        /// <summary>
        /// Returns the live array, so callers see every later Update without calling again.
        /// </summary>
        public virtual Matrix[] GetBoneTransforms()
        {
            return m_boneTransforms;
        }

        /// <summary>
        /// The rigid player keeps no hierarchy, so world transforms are the same local matrices.
        /// </summary>
        public virtual Matrix[] GetWorldTransforms()
        {
            return m_boneTransforms;
        }

        public virtual void Update(TimeSpan time)
        {
            // Only one path runs per call: during a blend the clip clock moves only if the blend
            // flags ask for animation.
            if (IsBlending())
            {
                UpdateBlendTransforms(time);
            }
            else
            {
                UpdateBoneTransforms(time);
            }

            // Update Audio
            TriggerAudioDelegate onTriggerAudio = m_OnTriggerAudio;
            // The handler was copied into a local so the null check and the calls use the same
            // delegate even if another thread unsubscribes. Audio fires only in forward play,
            // after the transforms so it sees the new CurTime; keys at or before CurTime fire in
            // list order, once per pass, because only SetToBindPose resets the cursor.
            if (onTriggerAudio != null && m_playbackOptions.m_fMultiplier > 0)
            {
                // AudioKeys must have been set by StartClip; BlendToAnimation does not replace it.
                while (m_currentClip.CurAudioKeyframe < m_currentClip.AudioKeys.Count)
                {
                    AudioKeyframe audioKey = m_currentClip.AudioKeys[m_currentClip.CurAudioKeyframe];

                    if (audioKey.Time > m_currentClip.CurTime)
                    {
                        break;
                    }

                    onTriggerAudio(audioKey.Audio);
                    m_currentClip.CurAudioKeyframe++;     // Move to next audio keyframe
                }
            }
        }

        public AnimationClip CurrentClip
        {
            get
            {
                return m_currentClip.Clip;
            }
        }

        public TimeSpan CurrentTime
        {
            get
            {
                return m_currentClip.CurTime;
            }

            set
            {
                // Seeking stores the time first, then rebuilds from the bind pose (or from the
                // full end pose in reverse), and a zero-length update replays keyframes up to the
                // new time. Example: forward clip set to 400 ticks → bind pose, cursor 0, then
                // every keyframe with Time ≤ 400 is applied. Times that the wrap or clamp in
                // UpdateBoneTransforms does not bring into 0..Duration throw
                // ArgumentOutOfRangeException.
                m_currentClip.CurTime = value;
                SetToBindPose(m_playbackOptions.m_fMultiplier > 0);
                UpdateBoneTransforms(TimeSpan.Zero);
            }
        }

        public int LoopCount
        {
            get
            {
                return m_iLoopCount;
            }
        }

        public bool IsFinished()
        {
            // Check if current animation is finished
            if (IsBlending())
            {
                // During a blend, finished means the whole blend time has elapsed.
                return (m_fElapsedBlendTime >= m_fBlendTime);
            }
            else if (m_playbackOptions.m_fMultiplier > 0)
            {
                // Needs an exact match with the end (forward) or zero (reverse), which the
                // non-looping clamps produce; a looping clip wraps instead, so it only reports
                // finished after StopLooping lets it reach the end.
                return (m_currentClip.CurTime == m_currentClip.Clip.Duration);
            }
            else
            {
                return (m_currentClip.CurTime == TimeSpan.Zero);
            }
        }

        public bool IsBlending()
        {
            // A blend stays active from BlendToAnimation until StartClip resets m_fBlendTime;
            // reaching the full blend time does not end it by itself.
            return (m_fBlendTime != 0);
        }

        public void StopLooping()
        {
            m_bStopLooping = true;
        }

        public void StartAnimation(AnimationData animData, AnimationPlaybackOptions options)
        {
            // Null or clip-less data throws ArgumentNullException; otherwise the first clip
            // yielded by the Values enumeration is played.
            if (animData == null || animData.AnimationClips.Count == 0)
            {
                throw new ArgumentNullException("animData");
            }

            IEnumerator<AnimationClip> iter = animData.AnimationClips.Values.GetEnumerator();
            iter.MoveNext();

            StartClip(iter.Current, animData.AudioKeys, options);
        }

        public void StartAnimation(AnimationData animData, string strClipName, AnimationPlaybackOptions options)
        {
            if (animData == null || animData.AnimationClips.Count == 0)
            {
                throw new ArgumentNullException("animData");
            }

            // Picks the clip by name through the collection's indexer.
            StartClip(animData.AnimationClips[strClipName], animData.AudioKeys, options);
        }

        public void BlendToAnimation(AnimationData animData, float fBlendSecs, AnimationPlaybackOptions options, BlendFlags eFlags)
        {
            // Seconds become milliseconds to match m_fElapsedBlendTime, e.g. 0.25 s gives 250. A
            // value of 0 leaves IsBlending false, so Update plays normally.
            m_fBlendTime = fBlendSecs * 1000;
            m_fElapsedBlendTime = 0;
            m_eBlendFlags = eFlags;

            // The snapshot is taken before the bind-pose reset below, so the blend starts from the
            // pose that was last shown.
            m_boneTransforms.CopyTo(m_blendStartTransforms, 0);

            // Only the first clip from the enumeration is used; the previous clip's audio keys are
            // kept.
            IEnumerator<AnimationClip> iter = animData.AnimationClips.Values.GetEnumerator();
            iter.MoveNext();

            if ((eFlags & BlendFlags.BLEND_RELATIVE) != 0)
            {
                // Change times to be relative to the new clips, even though we animate the old clip
                float ratio = (float)m_currentClip.CurTime.Ticks / m_currentClip.Clip.Duration.Ticks;
                // The old clip's progress fraction carries over: at 500 of 1000 ticks the ratio is
                // 0.5, so a 2000-tick new clip continues at 1000. The keyframe cursor is not reset
                // here because UpdateBlendTransforms restarts it at 0 on each call.
                m_currentClip.CurTime = TimeSpan.FromTicks((long)(ratio * iter.Current.Duration.Ticks));
                m_currentClip.Clip = iter.Current;
            }
            else
            {
                // Cut to absolute time in new clip
                m_currentClip.Clip = iter.Current;
                // The incoming options decide direction here because m_playbackOptions is only
                // replaced at the end of the method.
                if (options.m_fMultiplier > 0)
                {
                    m_currentClip.CurTime = TimeSpan.Zero;
                    SetToBindPose(true);
                }
                else
                {
                    m_currentClip.CurTime = iter.Current.Duration;
                    SetToBindPose(false);
                }
            }

            m_playbackOptions = options;
        }

        protected virtual void StartClip(AnimationClip clip, IList<AudioKeyframe> audioKeys, AnimationPlaybackOptions options)
        {
            if (clip == null)
            {
                throw new ArgumentNullException("clip");
            }

            // Overwrite current clip data
            m_playbackOptions = options;
            m_currentClip.Clip = clip;
            m_currentClip.AudioKeys = audioKeys;

            // Fresh start: no blend is in progress, or it uses default flags, so the clip restarts
            // at zero (forward) or at its end (reverse) from the bind pose. Otherwise a blend is
            // handing over, and the CurTime and cursor left by UpdateBlendTransforms are kept so
            // playback continues from the blended pose.
            if (m_fBlendTime == 0 || m_eBlendFlags == BlendFlags.BLEND_DEFAULT)
            {
                if (m_playbackOptions.m_fMultiplier > 0)
                {
                    m_currentClip.CurTime = TimeSpan.Zero;
                }
                else
                {
                    m_currentClip.CurTime = m_currentClip.Clip.Duration;
                }

                SetToBindPose(options.m_fMultiplier > 0);
            }
            else if (m_currentClip.CurKeyframe >= m_currentClip.Clip.Keyframes.Count)
            {
                // The blend had already applied every keyframe, so the clip moves to its end with
                // the full end pose and the cursor on the last keyframe.
                m_currentClip.CurTime = m_currentClip.Clip.Duration;
                SetToBindPose(false);
            }

            // Reset blending variables, set isLooping, set loop count
            m_eBlendFlags = BlendFlags.BLEND_DEFAULT;
            // Clearing the blend time ends IsBlending, so the next Update advances the clip
            // normally. Loop count and StopLooping start fresh for each clip.
            m_fBlendTime = 0;

            m_iLoopCount = 0;
            m_fElapsedBlendTime = 0;
            m_bStopLooping = false;
        }
        
        private void UpdateBlendTransforms(TimeSpan time)
        {
            // Advance time
            m_fElapsedBlendTime += (float)time.TotalMilliseconds;
            // Clamped so the ratio never passes 1; a 250 ms blend with 300 ms elapsed stays at
            // 250.
            if (m_fElapsedBlendTime > m_fBlendTime)
            {
                m_fElapsedBlendTime = m_fBlendTime;
            }

            // 0 gives the snapshot pose and 1 gives the keyframe values; 100 of 250 ms gives 0.4.
            float fRatio = m_fElapsedBlendTime / m_fBlendTime;
            IList<Keyframe> keyframes = m_currentClip.Clip.Keyframes;
            // Every blend update rebuilds from keyframe 0, re-blending each keyframe at or before
            // CurTime with the current ratio; bones that no reached keyframe touches keep their
            // current matrices.
            m_currentClip.CurKeyframe = 0;

            // Animate blend from initial transforms to new clip keyframe 0
            if ((m_eBlendFlags & BlendFlags.BLEND_ANIMATE) != 0)
            {
                // Advance time
                time = TimeSpan.FromTicks((long)(m_playbackOptions.m_fMultiplier * time.Ticks));
                // With BLEND_ANIMATE the clip clock advances as in normal playback, scaled by the
                // multiplier and then wrapped or clamped; without it CurTime stays where
                // BlendToAnimation put it.
                time += m_currentClip.CurTime;

                if (m_playbackOptions.m_bLooping && !m_bStopLooping)
                {
                    // normalize time against clip
                    if (m_playbackOptions.m_fMultiplier > 0)
                    {
                        while (time >= m_currentClip.Clip.Duration)
                        {
                            // Subtracts whole durations, e.g. 2500 ticks in a 1000-tick clip
                            // become 500.
                            time -= m_currentClip.Clip.Duration;
                        }
                    }
                    else
                    {
                        while (time <= TimeSpan.Zero)
                        {
                            // Uses <=, so a reverse time of exactly zero becomes the full
                            // duration.
                            time += m_currentClip.Clip.Duration;
                        }
                    }
                }
                else
                {
                    // Clamp time
                    if (m_playbackOptions.m_fMultiplier > 0)
                    {
                        if (time >= m_currentClip.Clip.Duration)
                        {
                            time = m_currentClip.Clip.Duration;
                        }
                    }
                    else
                    {
                        if (time < TimeSpan.Zero)
                        {
                            time = TimeSpan.Zero;
                        }
                    }
                }

                m_currentClip.CurTime = time;
            }

            while (m_currentClip.CurKeyframe < keyframes.Count)
            {
                Keyframe keyframe = keyframes[m_currentClip.CurKeyframe];

                // Make sure keyframe has passed time threshold
                if (keyframe.Time > m_currentClip.CurTime)
                {
                    break;
                }                    

                switch (keyframe.Type)
                {
                    // Apply position
                    case Keyframe.KeyframeType.POSITION:
                        // Linear blend per component: start x 0, keyframe x 10 and ratio 0.4 give
                        // 4.
                        Vector3 translation = (1.0f - fRatio) * m_blendStartTransforms[keyframe.Bone].Translation +
                                            fRatio * keyframe.Translation;
                        m_boneTransforms[keyframe.Bone].Translation = translation;
                        break;

                    // Apply scale
                    case Keyframe.KeyframeType.SCALE:
                        Vector3 scaleAmount;
                        // Start scale per axis is the length of the snapshot's Left, Up and
                        // Forward vectors, blended toward the keyframe scale.
                        scaleAmount.X = ((1.0f - fRatio) * m_blendStartTransforms[keyframe.Bone].Left.Length() +
                                            fRatio * keyframe.Scale.X);

                        scaleAmount.Y = ((1.0f - fRatio) * m_blendStartTransforms[keyframe.Bone].Up.Length() +
                                            fRatio * keyframe.Scale.Y);

                        scaleAmount.Z = ((1.0f - fRatio) * m_blendStartTransforms[keyframe.Bone].Forward.Length() +
                                            fRatio * keyframe.Scale.Z);

                        // Each axis is normalized and then multiplied, so its new length equals
                        // the blended scale whatever its length was before.
                        m_boneTransforms[keyframe.Bone].Left = m_boneTransforms[keyframe.Bone].Left / m_boneTransforms[keyframe.Bone].Left.Length() * scaleAmount.X;
                        m_boneTransforms[keyframe.Bone].Up = m_boneTransforms[keyframe.Bone].Up / m_boneTransforms[keyframe.Bone].Up.Length() * scaleAmount.Y;
                        m_boneTransforms[keyframe.Bone].Forward = m_boneTransforms[keyframe.Bone].Forward / m_boneTransforms[keyframe.Bone].Forward.Length() * scaleAmount.Z;
                        break;

                    // Apply rotation
                    case Keyframe.KeyframeType.ROTATION:
                        Matrix rotationMat = Matrix.CreateFromQuaternion(keyframe.Rotation);
                        // Whole matrices are blended, but only the three axis vectors are copied
                        // back, each normalized to unit length. This drops any scale on the bone
                        // and leaves its translation as it was.
                        rotationMat = m_blendStartTransforms[keyframe.Bone] * (1.0f - fRatio) +
                                            rotationMat * fRatio;
                        
                        m_boneTransforms[keyframe.Bone].Right =  rotationMat.Right/ rotationMat.Right.Length();
                        m_boneTransforms[keyframe.Bone].Up = rotationMat.Up/ rotationMat.Up.Length();
                        m_boneTransforms[keyframe.Bone].Forward = rotationMat.Forward/ rotationMat.Forward.Length();
                        break;

                    default:
                        break;
                }

                m_currentClip.CurKeyframe++;     // Move to next keyframe
            }
        }

        private void UpdateBoneTransforms(TimeSpan time)
        {
            if (m_currentClip.Clip == null)
            {
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");
            }
     
            // Advance time
            time = TimeSpan.FromTicks((long)(m_playbackOptions.m_fMultiplier * time.Ticks));
            // Elapsed time is scaled by the multiplier, so 2.0 plays twice as fast and -1
            // subtracts a 16 ms frame from the clock.
            time += m_currentClip.CurTime;

            // Check if time exceeded duration
            if (m_playbackOptions.m_bLooping && !m_bStopLooping)
            {
                if (m_playbackOptions.m_fMultiplier > 0)
                {
                    if (time >= m_currentClip.Clip.Duration)
                    {
                        // Forward wrap by remainder: 1250 ticks in a 1000-tick clip become 250.
                        // LoopCount rises by one per wrapping call, however many durations were
                        // passed.
                        time = new TimeSpan(time.Ticks % m_currentClip.Clip.Duration.Ticks);
                        ++m_iLoopCount;
                    }
                }
                else if (time <= TimeSpan.Zero)
                {
                    // The C# remainder keeps the sign of the dividend: -250 % 1000 is -250, which
                    // is shifted to 750 with one loop counted. An exact 0 or -1000 gives 0 and
                    // counts no loop.
                    long lDurationTicks = time.Ticks % m_currentClip.Clip.Duration.Ticks;
                    if (lDurationTicks < 0)
                    {
                        lDurationTicks += m_currentClip.Clip.Duration.Ticks;
                        ++m_iLoopCount;
                    }

                    time = new TimeSpan(lDurationTicks);
                }
            }
            else
            {                
                if (m_playbackOptions.m_fMultiplier > 0)
                {
                    if (time >= m_currentClip.Clip.Duration)
                    {
                        // Non-looping forward overrun: every remaining keyframe is applied so the
                        // end pose is exact, and CurTime is pinned to Duration, the value
                        // IsFinished tests.
                        IList<Keyframe> listKeyframes = m_currentClip.Clip.Keyframes;
                        while (m_currentClip.CurKeyframe < listKeyframes.Count)
                        {
                            ApplyKeyframe(listKeyframes[m_currentClip.CurKeyframe]);
                            ++m_currentClip.CurKeyframe;
                        }

                        m_currentClip.CurTime = m_currentClip.Clip.Duration;
                        return;
                    }
                }
                else
                {
                    if (time < TimeSpan.Zero)
                    {
                        // Reverse underrun: keyframes are applied down to index 0, leaving the
                        // cursor at -1, and CurTime is pinned to zero.
                        IList<Keyframe> listKeyframes = m_currentClip.Clip.Keyframes;
                        while (m_currentClip.CurKeyframe >= 0)
                        {
                            ApplyKeyframe(listKeyframes[m_currentClip.CurKeyframe]);
                            --m_currentClip.CurKeyframe;
                        }

                        m_currentClip.CurTime = TimeSpan.Zero;
                        return;
                    }
                }
            }

            // Update clip position.
            if (time < TimeSpan.Zero || time > m_currentClip.Clip.Duration)
            {
                throw new ArgumentOutOfRangeException("time");
            }

            if (m_playbackOptions.m_fMultiplier > 0)
            {
                // Reset animation to beginning if necessary
                if (time < m_currentClip.CurTime)
                {
                    // A forward wrap makes the new time earlier than CurTime. Applied keyframes
                    // cannot be undone, so the pose is reset to the bind pose and replayed from
                    // keyframe 0.
                    SetToBindPose(true);
                }

                m_currentClip.CurTime = time;
                IList<Keyframe> keyframes = m_currentClip.Clip.Keyframes;

                // Running animation forward-- continue from current keyframe until time == keyframe time
                while (m_currentClip.CurKeyframe < keyframes.Count)
                {
                    // The walk stops at the first keyframe later than CurTime, so keyframes must
                    // be sorted by time or later entries are skipped.
                    Keyframe keyframe = keyframes[m_currentClip.CurKeyframe];

                    // Make sure keyframe has passed time threshold
                    if (keyframe.Time > m_currentClip.CurTime)
                    {
                        break;
                    }

                    ApplyKeyframe(keyframe);
                    m_currentClip.CurKeyframe++;     // Move to next keyframe
                }
            }
            else
            {
                // Reset animation to end if necessary
                if (time > m_currentClip.CurTime)
                {
                    // Reverse counterpart: a wrap to a later time rebuilds the end pose before
                    // walking backward.
                    SetToBindPose(false);
                }

                m_currentClip.CurTime = time;
                IList<Keyframe> keyframes = m_currentClip.Clip.Keyframes;

                // Running animation backwards-- continue from current keyframe until time == keyframe time
                while (m_currentClip.CurKeyframe >= 0)
                {
                    // Walks down applying keyframes at or after the current time, stopping at the
                    // first earlier one.
                    Keyframe keyframe = keyframes[m_currentClip.CurKeyframe];

                    // Make sure keyframe has passed time threshold
                    if (keyframe.Time < m_currentClip.CurTime)
                    {
                        break;
                    }

                    ApplyKeyframe(keyframe);
                    m_currentClip.CurKeyframe--;     // Move to next keyframe
                }
            }
        }

        /// <summary>
        /// Writes one keyframe's value directly into the matrix of the bone it indexes. A position
        /// keyframe replaces only the translation.
        /// </summary>
        private void ApplyKeyframe(Keyframe keyframe)
        {
            switch (keyframe.Type)
            {
                // Apply position
                case Keyframe.KeyframeType.POSITION:
                    m_boneTransforms[keyframe.Bone].Translation = keyframe.Translation;
                    break;

                // Apply scale
                case Keyframe.KeyframeType.SCALE:
                    // Scale is absolute: a Left of length 2 with Scale.X 3 ends with length 3.
                    m_boneTransforms[keyframe.Bone].Left = m_boneTransforms[keyframe.Bone].Left / m_boneTransforms[keyframe.Bone].Left.Length() * keyframe.Scale.X;
                    m_boneTransforms[keyframe.Bone].Up = m_boneTransforms[keyframe.Bone].Up / m_boneTransforms[keyframe.Bone].Up.Length() * keyframe.Scale.Y;
                    m_boneTransforms[keyframe.Bone].Forward = m_boneTransforms[keyframe.Bone].Forward / m_boneTransforms[keyframe.Bone].Forward.Length() * keyframe.Scale.Z;
                    break;

                // Apply rotation
                case Keyframe.KeyframeType.ROTATION:
                    // Rotation replaces the axes with unit vectors and keeps the translation. Any
                    // scale on the bone is lost, so a scale keyframe applied before a rotation on
                    // the same bone has no lasting effect.
                    Matrix rotationMat = Matrix.CreateFromQuaternion(keyframe.Rotation);
                    m_boneTransforms[keyframe.Bone].Right = rotationMat.Right;
                    m_boneTransforms[keyframe.Bone].Up = rotationMat.Up;
                    m_boneTransforms[keyframe.Bone].Forward = rotationMat.Forward;
                    break;

                default:
                    break;
            }
        }

        /* 
        * If set to the end, the animation will set to the bind pose, for all except the last keyframe, which will be set
        * to the final keyframe transformation
        * 
        * If set to the start, the animation will set to the bind pose
        */
        private void SetToBindPose(bool bForward)
        {
            m_currentClip.CurKeyframe = 0;          // Set to first keyframe
            m_currentClip.CurAudioKeyframe = 0;     // Set to first audio keyframe

            // Overwrites every bone, discarding all applied keyframes.
            m_bindPose.CopyTo(m_boneTransforms, 0);

            // In reverse, every keyframe is applied in order to build the end pose. The cursor
            // then steps back to the last index so the backward walk starts there; an empty
            // keyframe list leaves it at 0.
            if (!bForward)
            {
                // Traverse through the rest of the keyframes until the end
                IList<Keyframe> listKeyframes = m_currentClip.Clip.Keyframes;
                while (m_currentClip.CurKeyframe < listKeyframes.Count)
                {
                    ApplyKeyframe(listKeyframes[m_currentClip.CurKeyframe]);
                    ++m_currentClip.CurKeyframe;
                }

                // Set current keyframe back to last keyframe
                if (m_currentClip.CurKeyframe != 0)
                {
                    --m_currentClip.CurKeyframe;
                }

                // Set current audio keyframe to last audio keyframe
                if (m_currentClip.AudioKeys.Count != 0)
                {
                    m_currentClip.CurAudioKeyframe = m_currentClip.AudioKeys.Count - 1;
                }
            }
        }
    }
}
