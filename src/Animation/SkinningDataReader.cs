/*
 * Content readers that rebuild the animation types from a compiled asset stream. Each Read pulls
 * fields in a fixed order and passes them to a constructor. Nested values are read with
 * ReadObject, which hands each one to the type reader resolved for it. So reading AnimationData
 * runs the clip and audio key readers, and each clip runs the keyframe reader once per key.
 * Nothing in the stream names the fields, so the order of reads must match the order in which they
 * were stored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Animation
{
    #region Animation Content Reader
    /// <summary>
    /// Custom class for reading skinning data during Content loading
    /// </summary>
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(
            ContentReader input, SkinningData existingInstance)
        {
            // These readers always build a new object instead of filling one passed in; the check
            // runs only in debug builds.
            System.Diagnostics.Debug.Assert(existingInstance == null);

            // The inverse bind pose is read first but passed second to the constructor, so the
            // reads must follow the stream order, not the argument order.
            Matrix[] inverseBindPose = input.ReadObject<Matrix[]>();
            Matrix[] bindPose = input.ReadObject<Matrix[]>();
            int[] skeletonHierarchy = input.ReadObject<int[]>();

            return new SkinningData(bindPose, inverseBindPose, skeletonHierarchy);
        }
    }

    /// <summary>
    /// Custom class for reading rigid animation data during Content loading
    /// </summary>
    public class RigidDataReader : ContentTypeReader<RigidData>
    {
        protected override RigidData Read(
            ContentReader input, RigidData existingInstance)
        {
            System.Diagnostics.Debug.Assert(existingInstance == null);

            Matrix [] relativeBoneMatrices = input.ReadObject<Matrix[]>();

            return new RigidData( relativeBoneMatrices );
        }
    }

    /// <summary>
    /// Custom class for reading animation data during Content loading
    /// </summary>
    public class AnimationDataReader : ContentTypeReader<AnimationData>
    {
        protected override AnimationData Read(
            ContentReader input, AnimationData existingInstance)
        {
            System.Diagnostics.Debug.Assert(existingInstance == null);

            IDictionary<string, AnimationClip> animationClips = input.ReadObject<IDictionary<string, AnimationClip>>();
            IList<AudioKeyframe> listAudioKeys = input.ReadObject<IList<AudioKeyframe>>();

            return new AnimationData(animationClips, listAudioKeys);
        }
    }

    /// <summary>
    /// Custom class for reading animation clip data during Content loading
    /// </summary>
    public class AnimationClipReader : ContentTypeReader<AnimationClip>
    {
        protected override AnimationClip Read(
            ContentReader input, AnimationClip existingInstance)
        {
            System.Diagnostics.Debug.Assert(existingInstance == null);

            TimeSpan duration = input.ReadObject<TimeSpan>();
            IList<Keyframe> listKeyframes = input.ReadObject<IList<Keyframe>>();

            return new AnimationClip(duration, listKeyframes);
        }
    }

    /// <summary>
    /// Custom class for reading bone transformation data during Content loading
    /// </summary>
    public class KeyframeReader : ContentTypeReader<Keyframe>
    {
        /// <summary>
        /// Keyframe is a struct, so existingInstance can't be null here; it is ignored and a fresh
        /// key is built.
        /// </summary>
        protected override Keyframe Read(
            ContentReader input, Keyframe existingInstance)
        {
            Keyframe key;
            // The header is a type byte, a bone byte and a time. The type then picks the payload:
            // a Vector3 for position or scale, a Quaternion for rotation. For example, a type byte
            // of 1 casts to ROTATION.
            Keyframe.KeyframeType eType = (Keyframe.KeyframeType)input.ReadObject<byte>();
            byte iBone = input.ReadObject<byte>();
            TimeSpan time = input.ReadObject<TimeSpan>();

            key = new Keyframe();
            switch (eType)
            {
                case Keyframe.KeyframeType.POSITION:
                    key.InitTranslation(iBone, time, input.ReadObject<Vector3>());

                    break;

                case Keyframe.KeyframeType.SCALE:

                    key.InitScale(iBone, time, input.ReadObject<Vector3>());

                    break;

                case Keyframe.KeyframeType.ROTATION:

                    key.InitRotation(iBone, time, input.ReadObject<Quaternion>());

                    break;

                // A type byte outside 0 to 2 throws here before any payload is read, because the
                // payload size depends on the type.
                default:
                    throw new ArgumentNullException("KeyframeType");
            }

            return key;
        }
    }

    /// <summary>
    /// Custom class for reading audio keyframe data during Content loading
    /// </summary>
    public class AudioKeyframeReader : ContentTypeReader<AudioKeyframe>
    {
        protected override AudioKeyframe Read(
            ContentReader input, AudioKeyframe existingInstance)
        {
            System.Diagnostics.Debug.Assert(existingInstance == null);

            TimeSpan time = input.ReadObject<TimeSpan>();
            // The file name uses ReadString, a plain string with no type-reader header, unlike the
            // time read through ReadObject; the stream must store it the same way.
            string strAudioFileName = input.ReadString();

            return new AudioKeyframe(time, strAudioFileName);
        }
    }
    #endregion
}
