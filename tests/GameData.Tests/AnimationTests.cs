/*
 * Builds animation content as .xnb bytes in memory with the Xnb writer, loads it through the
 * GameData readers, then drives SkinnedAnimationPlayer and RigidAnimationPlayer with fixed time
 * steps and checks the bone matrices against hand-worked values. LoadSkeleton and LoadWalk give
 * every player test the same two-bone chain and the same one-second "Walk" clip. As a result, the
 * expected numbers in the player tests all follow from BindPose, Turn and the three keyframes in
 * LoadWalk. Each player is started before its first Update, and the last test shows that Update
 * without a start throws.
 */
using System;
using System.Collections.Generic;
using Animation;
using Microsoft.Xna.Framework;
using Xunit;

namespace GameData.Tests
{
    /// <summary>
    /// Jobs 11 and 12: skinned, rigid and clip content loaded from .xnb, then played.
    /// </summary>
    public class AnimationTests
    {
        /// <summary>
        /// Assembly-qualified element name that ArrayOf wraps, so the matrix arrays resolve to
        /// MonoGame's Matrix type.
        /// </summary>
        private const string MatrixType = "Microsoft.Xna.Framework.Matrix, Microsoft.Xna.Framework";

        // A chain of two bones: the root away from the origin, its child one unit above it.
        private static readonly Matrix[] BindPose = { Matrix.CreateTranslation(1, 2, 3), Matrix.CreateTranslation(0, 1, 0) };
        /// <summary>
        /// Inverse of each bone's world bind transform, not of its local one: the child's world
        /// bind position is (1,2,3)+(0,1,0)=(1,3,3), so its inverse is (-1,-3,-3). Multiplying
        /// these by the bind-pose world matrices gives identity, which the skinned test checks.
        /// </summary>
        private static readonly Matrix[] InverseBindPose = { Matrix.CreateTranslation(-1, -2, -3), Matrix.CreateTranslation(-1, -3, -3) };
        /// <summary>
        /// A 90° turn about Z, which maps +X to +Y and +Y to -X; the seek test and the skinned test
        /// each rely on one of these.
        /// </summary>
        private static readonly Quaternion Turn = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2);

        /// <summary>
        /// Appends one matrix array in the order MatrixReader needs: the reader declared, the array
        /// reference carrying matrices.Length, then each matrix's sixteen floats row by row from
        /// M11 to M44. Returns the same Xnb so calls can be nested.
        /// </summary>
        private static Xnb Matrices(Xnb xnb, Matrix[] matrices)
        {
            xnb.Need(Xnb.Builtin("MatrixReader"));
            xnb.Ref(Xnb.ArrayOf(MatrixType)).U((uint)matrices.Length);
            foreach (Matrix m in matrices)
            {
                xnb.F(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
            }
            return xnb;
        }

        private static SkinningData LoadSkeleton()
        {
            // SkinningDataReader takes the inverse bind pose before the bind pose, so the inner
            // call writes InverseBindPose first; swapping them would swap the two fields asserted
            // in the load test.
            Xnb xnb = Matrices(Matrices(new Xnb(Xnb.Own("Animation.SkinningDataReader")), InverseBindPose), BindPose);
            xnb.Need(Xnb.Builtin("Int32Reader"));
            // Two parent indices: -1 marks bone 0 as the root and 0 makes bone 1 its child, which
            // is what lets the root's rotation move bone 1 in world space.
            return xnb.Ref(Xnb.ArrayOf("System.Int32, mscorlib")).U(2).I(-1).I(0).Load<SkinningData>();
        }

        /// <summary>A keyframe as KeyframeReader reads it: type, bone, time, then a Vector3 or a Quaternion.</summary>
        private static Xnb Key(Xnb xnb, Keyframe.KeyframeType type, byte bone, double seconds, params float[] value)
        {
            // Type and bone each go through their own ByteReader reference, ahead of the time.
            xnb.Ref(Xnb.Builtin("ByteReader")).Byte((byte)type).Ref(Xnb.Builtin("ByteReader")).Byte(bone);
            // Three values pick Vector3Reader for a position or scale; any other count picks
            // QuaternionReader, so rotations must pass four values in X, Y, Z, W order.
            return xnb.Time(seconds).Ref(Xnb.Builtin(value.Length == 3 ? "Vector3Reader" : "QuaternionReader")).F(value);
        }

        /// <summary>
        /// Animation data with one clip per name, each one second long and holding the given keyframe
        /// writers, and one audio cue "step" at 0.5 s.
        /// </summary>
        private static Xnb Animation(params (string name, Action<Xnb>[] keys)[] clips)
        {
            Xnb xnb = new Xnb(Xnb.Own("Animation.AnimationDataReader"));
            xnb.Need(Xnb.String);
            // Clips go in a string-keyed dictionary of AnimationClip sized by clips.Length; each
            // entry below is a key string followed by its clip.
            xnb.Ref(Xnb.Builtin("DictionaryReader`2[[" + Xnb.StringType + "],[Animation.AnimationClip, GameData]]")).U((uint)clips.Length);
            foreach (var clip in clips)
            {
                // Every clip gets a one-second duration whatever its keyframes, so the playback
                // tests clamp and wrap at 1 s.
                xnb.Ref(Xnb.String).S(clip.name).Ref(Xnb.Own("Animation.AnimationClipReader")).Time(1);
                // KeyframeReader is declared before the keyframe list whose elements it reads.
                xnb.Need(Xnb.Own("Animation.KeyframeReader"));
                xnb.Ref(Xnb.Builtin("ListReader`1[[Animation.Keyframe, GameData]]")).U((uint)clip.keys.Length);
                foreach (Action<Xnb> key in clip.keys)
                {
                    // Each writer appends one keyframe in the order given; the load test expects
                    // Keyframes to keep that order.
                    key(xnb);
                }
            }
            // The audio cue list comes after the whole dictionary and belongs to the
            // AnimationData, so the same single cue comes with whatever clips are passed.
            xnb.Ref(Xnb.Builtin("ListReader`1[[Animation.AudioKeyframe, GameData]]")).U(1);
            return xnb.Ref(Xnb.Own("Animation.AudioKeyframeReader")).Time(0.5).S("step");
        }

        /// <summary>"Walk": bone 1 moves up at 0.25 s, bone 0 turns at 0.5 s, bone 1 doubles in size at 0.75 s.</summary>
        private static AnimationData LoadWalk()
        {
            // Keyframes are listed in time order; the player tests assume bone 1 sits at (0,2,0)
            // from 0.25 s, the root is turned from 0.5 s and bone 1 is scaled by 2 from 0.75 s.
            return Animation(("Walk", new Action<Xnb>[]
            {
                x => Key(x, Keyframe.KeyframeType.POSITION, 1, 0.25, 0, 2, 0),
                x => Key(x, Keyframe.KeyframeType.ROTATION, 0, 0.5, Turn.X, Turn.Y, Turn.Z, Turn.W),
                x => Key(x, Keyframe.KeyframeType.SCALE, 1, 0.75, 2, 2, 2),
            })).Load<AnimationData>();
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Compares by distance within 1e-4 because the quarter-turn quaternion leaves float
            // rounding in rotated positions, where exact equality would fail.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void LoadsSkinningRigidAndAnimationData()
        {
            SkinningData skeleton = LoadSkeleton();
            Assert.Equal(BindPose, skeleton.BindPose);
            Assert.Equal(InverseBindPose, skeleton.InverseBindPose);
            Assert.Equal(new[] { -1, 0 }, skeleton.SkeletonHierarchy);

            // RigidDataReader reads a single matrix array, the bind pose.
            Assert.Equal(BindPose, Matrices(new Xnb(Xnb.Own("Animation.RigidDataReader")), BindPose).Load<RigidData>().BindPose);

            AnimationData walk = LoadWalk();
            AnimationClip clip = walk.AnimationClips["Walk"];
            Assert.Equal(TimeSpan.FromSeconds(1), clip.Duration);
            Assert.Equal(3, clip.Keyframes.Count);
            Assert.Equal((Keyframe.KeyframeType.POSITION, (byte)1, TimeSpan.FromSeconds(0.25), new Vector3(0, 2, 0)),
                (clip.Keyframes[0].Type, clip.Keyframes[0].Bone, clip.Keyframes[0].Time, clip.Keyframes[0].Translation));
            Assert.Equal((Keyframe.KeyframeType.ROTATION, (byte)0, TimeSpan.FromSeconds(0.5), Turn),
                (clip.Keyframes[1].Type, clip.Keyframes[1].Bone, clip.Keyframes[1].Time, clip.Keyframes[1].Rotation));
            Assert.Equal((Keyframe.KeyframeType.SCALE, (byte)1, TimeSpan.FromSeconds(0.75), new Vector3(2, 2, 2)),
                (clip.Keyframes[2].Type, clip.Keyframes[2].Bone, clip.Keyframes[2].Time, clip.Keyframes[2].Scale));
            AudioKeyframe cue = Assert.Single(walk.AudioKeys);
            Assert.Equal(TimeSpan.FromSeconds(0.5), cue.Time);
            Assert.Equal("step", cue.Audio);
        }

        [Fact]
        public void KeyframeReaderRefusesAnUnknownType()
        {
            Xnb xnb = Animation(("Bad", new Action<Xnb>[] { x => Key(x, (Keyframe.KeyframeType)7, 0, 0, 1, 1, 1) }));
            // Keyframe type 7 lies outside the enum; loading the clip is expected to throw
            // ArgumentNullException, the exception this test pins.
            Assert.Throws<ArgumentNullException>(() => xnb.Load<AnimationData>());
        }

        [Fact]
        public void SkinnedPlayerStartsAtTheBindPoseAndMovesBonesByKeyframes()
        {
            SkinnedAnimationPlayer player = new SkinnedAnimationPlayer(LoadSkeleton());
            player.StartAnimation(LoadWalk(), new AnimationPlaybackOptions(false, 1));
            // A zero step builds the pose at time 0, before any keyframe, so each skin transform
            // is InverseBindPose times the bind world matrix: identity for both bones.
            player.Update(TimeSpan.Zero);
            foreach (Matrix skin in player.GetBoneTransforms())
            {
                Assert.Equal(Matrix.Identity, skin);
            }
            // World transforms compose child under parent: (0,1,0) under the root's (1,2,3) gives
            // (1,3,3).
            AssertNear(new Vector3(1, 3, 3), player.GetWorldTransforms()[1].Translation);

            player.Update(TimeSpan.FromSeconds(0.3));
            // At 0.3 s the 0.25 s key has replaced bone 1's local offset with (0,2,0), giving
            // (1,4,3) in world space, and its skin transform becomes (1,4,3)+(-1,-3,-3)=(0,1,0).
            AssertNear(new Vector3(1, 4, 3), player.GetWorldTransforms()[1].Translation);
            AssertNear(new Vector3(0, 1, 0), player.GetBoneTransforms()[1].Translation);

            // The root's quarter turn about Z swings the child's (0,2,0) offset to (-2,0,0).
            player.Update(TimeSpan.FromSeconds(0.3));
            AssertNear(new Vector3(-1, 2, 3), player.GetWorldTransforms()[1].Translation);
            // The rotation key changes only the root's rotation; its translation stays (1,2,3).
            AssertNear(new Vector3(1, 2, 3), player.GetWorldTransforms()[0].Translation);

            player.Update(TimeSpan.FromSeconds(0.3));
            // At 0.9 s the 0.75 s scale key makes bone 1's Up axis length 2, checked to four
            // decimals.
            Assert.Equal(2, player.GetWorldTransforms()[1].Up.Length(), 4);
        }

        [Fact]
        public void PlaybackLoopsPlaysOnceOrBackwards()
        {
            AnimationData walk = LoadWalk();
            RigidAnimationPlayer player = new RigidAnimationPlayer(BindPose);

            // Default options loop forward at normal speed: 0.8+0.4=1.2 s wraps past the 1 s
            // duration to 0.2 s and counts one loop.
            player.StartAnimation(walk, "Walk", new AnimationPlaybackOptions());
            player.Update(TimeSpan.FromSeconds(0.8));
            player.Update(TimeSpan.FromSeconds(0.4));
            Assert.Equal(TimeSpan.FromSeconds(0.2), player.CurrentTime);
            Assert.Equal(1, player.LoopCount);
            Assert.False(player.IsFinished());
            // Wrapping starts again from the bind pose: only keyframes before 0.2 s apply.
            Assert.Equal(BindPose[1], player.GetBoneTransforms()[1]);

            player.StopLooping();
            // With looping stopped, 0.2+1=1.2 s is clamped to the 1 s duration instead of
            // wrapping, and LoopCount keeps its 1.
            player.Update(TimeSpan.FromSeconds(1));
            Assert.Equal(TimeSpan.FromSeconds(1), player.CurrentTime);
            Assert.Equal(1, player.LoopCount);
            Assert.True(player.IsFinished());

            // This overload takes no clip name and plays Walk, the only clip in walk; starting
            // resets LoopCount to 0.
            player.StartAnimation(walk, new AnimationPlaybackOptions(false, 1));
            Assert.Equal(0, player.LoopCount);
            player.Update(TimeSpan.FromSeconds(0.9));
            Assert.False(player.IsFinished());
            // 0.9+0.9=1.8 s clamps to the end, where all three keys apply, so bone 1 carries the
            // scale of 2.
            player.Update(TimeSpan.FromSeconds(0.9));
            Assert.Equal(walk.AnimationClips["Walk"].Duration, player.CurrentTime);
            Assert.True(player.IsFinished());
            Assert.Equal(2, player.GetBoneTransforms()[1].Up.Length(), 4);

            // A negative speed starts at the clip's end, with the end pose already applied before
            // any Update.
            player.StartAnimation(walk, new AnimationPlaybackOptions(false, -2));
            Assert.Equal(TimeSpan.FromSeconds(1), player.CurrentTime);
            Assert.Equal(2, player.GetBoneTransforms()[1].Up.Length(), 4);
            // Time moves by speed times step: 1-2×0.2=0.6 s, then 0.6-2×0.5=-0.4 s clamps to zero
            // and finishes.
            player.Update(TimeSpan.FromSeconds(0.2));
            Assert.Equal(TimeSpan.FromSeconds(0.6), player.CurrentTime);
            Assert.False(player.IsFinished());
            player.Update(TimeSpan.FromSeconds(0.5));
            Assert.Equal(TimeSpan.Zero, player.CurrentTime);
            Assert.True(player.IsFinished());

            // Looping backwards wraps below zero: 1-1.25=-0.25 s becomes 0.75 s and counts one
            // loop.
            player.StartAnimation(walk, new AnimationPlaybackOptions(true, -1));
            player.Update(TimeSpan.FromSeconds(1.25));
            Assert.Equal(TimeSpan.FromSeconds(0.75), player.CurrentTime);
            Assert.Equal(1, player.LoopCount);
        }

        [Fact]
        public void SeekingRebuildsThePoseAtTheNewTime()
        {
            RigidAnimationPlayer player = new RigidAnimationPlayer(BindPose);
            player.StartAnimation(LoadWalk(), new AnimationPlaybackOptions(false, 1));

            // Setting CurrentTime rebuilds the pose at 0.6 s: bone 1 has its (0,2,0) key and the
            // root's Right axis, +X, is turned to +Y.
            player.CurrentTime = TimeSpan.FromSeconds(0.6);
            Assert.Equal(TimeSpan.FromSeconds(0.6), player.CurrentTime);
            AssertNear(new Vector3(0, 2, 0), player.GetBoneTransforms()[1].Translation);
            AssertNear(Vector3.UnitY, player.GetBoneTransforms()[0].Right);

            // Seeking back to 0.1 s, before every keyframe, yields the bind pose, so a seek starts
            // over from the bind pose rather than keeping later keys.
            player.CurrentTime = TimeSpan.FromSeconds(0.1);
            Assert.Equal(BindPose, player.GetBoneTransforms());
        }

        [Fact]
        public void AudioCuesAreRaisedOncePerPass()
        {
            List<string> cues = new List<string>();
            RigidAnimationPlayer player = new RigidAnimationPlayer(BindPose);
            player.OnTriggerAudio += cues.Add;
            player.StartAnimation(LoadWalk(), new AnimationPlaybackOptions());

            // The 0.4 s step stops short of 0.5 s; the 0.2 s steps cross it once between 0.4 and
            // 0.6 s, giving one cue.
            player.Update(TimeSpan.FromSeconds(0.4));
            Assert.Empty(cues);
            player.Update(TimeSpan.FromSeconds(0.2));
            player.Update(TimeSpan.FromSeconds(0.2));
            Assert.Equal(new[] { "step" }, cues);
            // The 0.5 s step wraps 0.8 s to 0.3 s, and the next 0.2 s step crosses 0.5 s again on
            // the new pass, giving the second cue.
            player.Update(TimeSpan.FromSeconds(0.5));
            player.Update(TimeSpan.FromSeconds(0.2));
            Assert.Equal(new[] { "step", "step" }, cues);
        }

        [Fact]
        public void BlendMovesFromTheCurrentPoseToTheNewClip()
        {
            // Wave moves bone 1 to (0,6,0) at 0 s and to (0,8,0) at 0.5 s, so the checks below can
            // tell its first key from its later one.
            AnimationData wave = Animation(("Wave", new Action<Xnb>[]
            {
                x => Key(x, Keyframe.KeyframeType.POSITION, 1, 0, 0, 6, 0),
                x => Key(x, Keyframe.KeyframeType.POSITION, 1, 0.5, 0, 8, 0),
            })).Load<AnimationData>();
            RigidAnimationPlayer player = new RigidAnimationPlayer(BindPose);
            player.StartAnimation(LoadWalk(), new AnimationPlaybackOptions());
            player.Update(TimeSpan.FromSeconds(0.3));
            Assert.False(player.IsBlending());

            // The new clip becomes CurrentClip as soon as the blend starts, before any Update.
            player.BlendToAnimation(wave, 0.5f, new AnimationPlaybackOptions(), BlendFlags.BLEND_DEFAULT);
            Assert.True(player.IsBlending());
            Assert.Same(wave.AnimationClips["Wave"], player.CurrentClip);
            player.Update(TimeSpan.FromSeconds(0.25));
            // 0.25 s of a 0.5 s blend weighs both poses equally: Walk's (0,2,0) and Wave's first
            // key (0,6,0) average to (0,4,0).
            AssertNear(new Vector3(0, 4, 0), player.GetBoneTransforms()[1].Translation);
            Assert.False(player.IsFinished());
            player.Update(TimeSpan.FromSeconds(0.5));
            // Once the blend time has run out, bone 1 has Wave's (0,6,0) and IsFinished reports
            // true.
            AssertNear(new Vector3(0, 6, 0), player.GetBoneTransforms()[1].Translation);
            Assert.True(player.IsFinished());

            player.StartAnimation(wave, new AnimationPlaybackOptions(false, 1));
            Assert.False(player.IsBlending());
            // StartAnimation ends the blend; after 0.6 s the 0.5 s key puts bone 1 at (0,8,0).
            player.Update(TimeSpan.FromSeconds(0.6));
            AssertNear(new Vector3(0, 8, 0), player.GetBoneTransforms()[1].Translation);

            // An animated blend also runs the new clip's time, held at its end when it plays once.
            player.BlendToAnimation(wave, 0.5f, new AnimationPlaybackOptions(false, 1), BlendFlags.BLEND_ANIMATE);
            player.Update(TimeSpan.FromSeconds(0.25));
            Assert.Equal(TimeSpan.FromSeconds(0.25), player.CurrentTime);
            // Blending from (0,8,0) toward Wave at 0.25 s, where its pose is still the 0 s key
            // (0,6,0), gives (0,7,0) halfway.
            AssertNear(new Vector3(0, 7, 0), player.GetBoneTransforms()[1].Translation);
            player.Update(TimeSpan.FromSeconds(1));
            // Clip time 0.25+1 s clamps to the 1 s duration, and with the blend over the pose is
            // Wave's end, (0,8,0).
            Assert.Equal(TimeSpan.FromSeconds(1), player.CurrentTime);
            AssertNear(new Vector3(0, 8, 0), player.GetBoneTransforms()[1].Translation);

            // Played backwards, it is held at zero.
            player.BlendToAnimation(wave, 0.5f, new AnimationPlaybackOptions(false, -1), BlendFlags.BLEND_ANIMATE);
            player.Update(TimeSpan.FromSeconds(1.5));
            // Played backwards from the end, 1.5 s of steps would pass below zero, so the time
            // stops at 0.
            Assert.Equal(TimeSpan.Zero, player.CurrentTime);
        }

        [Fact]
        public void UpdateBeforeAnyStartIsRefused()
        {
            // Constructing with a skeleton is not enough: StartAnimation must come before the
            // first Update.
            Assert.Throws<InvalidOperationException>(() => new SkinnedAnimationPlayer(LoadSkeleton()).Update(TimeSpan.FromSeconds(0.1)));
        }
    }
}
