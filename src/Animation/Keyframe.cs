using System;
using Microsoft.Xna.Framework;

namespace Animation
{
    /// <summary>
    /// Record of a keyframe of animation
    /// </summary>
    public struct Keyframe
    {
        /// <summary>
        /// Stored as a byte so the reader can cast the serialized type byte to it.
        /// </summary>
        public enum KeyframeType : byte
        {
            POSITION=0,
            ROTATION,
            SCALE
        }

        private KeyframeType m_eType;
        private byte m_iBoneValue;
        private TimeSpan m_timeValue;
        /// <summary>
        /// One Vector4 holds whichever payload the type selects; W is 1 for position and scale, the
        /// quaternion W for rotation.
        /// </summary>
        private Vector4 m_vTypeData;

        public void InitTranslation(int bone, TimeSpan time, Vector3 vPosition)
        {
            m_eType = KeyframeType.POSITION;
            // Bone indices above 255 wrap when cast, so skeletons with more than 256 bones cannot
            // be keyed correctly here.
            m_iBoneValue = (byte)bone;
            m_timeValue = time;

            m_vTypeData.X = vPosition.X;
            m_vTypeData.Y = vPosition.Y;
            m_vTypeData.Z = vPosition.Z;
            m_vTypeData.W = 1.0f;
        }

        public void InitScale(int bone, TimeSpan time, Vector3 vScale)
        {
            m_eType = KeyframeType.SCALE;
            m_iBoneValue = (byte)bone;
            m_timeValue = time;

            m_vTypeData.X = vScale.X;
            m_vTypeData.Y = vScale.Y;
            m_vTypeData.Z = vScale.Z;
            m_vTypeData.W = 1.0f;
        }

        public void InitRotation(int bone, TimeSpan time, Quaternion rotation)
        {
            m_eType = KeyframeType.ROTATION;
            m_iBoneValue = (byte)bone;
            m_timeValue = time;

            m_vTypeData.X = rotation.X;
            m_vTypeData.Y = rotation.Y;
            m_vTypeData.Z = rotation.Z;
            m_vTypeData.W = rotation.W;
        }

        /// <summary>
        /// Which type of keyframe
        /// </summary>
        public KeyframeType Type
        {
            get { return m_eType; }
        }

        /// <summary>
        /// Which bone this keyframe is associated with
        /// </summary>
        public byte Bone
        {
            get { return m_iBoneValue; }
        }
        
        /// <summary>
        /// Time offset from the beginning of the animation when this keyframe should be triggered
        /// </summary>
        public TimeSpan Time
        {
            get { return m_timeValue; }
        }

        /// <summary>
        /// Translation keyframe information
        /// </summary>
        public Vector3 Translation
        {
            // Translation and Scale read the same slots; only Type tells which meaning is valid,
            // and Rotation on a position key returns the position with W of 1.
            get { return new Vector3(m_vTypeData.X, m_vTypeData.Y, m_vTypeData.Z); }
        }

        /// <summary>
        /// Scale keyframe information
        /// </summary>
        public Vector3 Scale
        {
            get { return new Vector3(m_vTypeData.X, m_vTypeData.Y, m_vTypeData.Z); }
        }

        /// <summary>
        /// Rotation keyframe information
        /// </summary>
        public Quaternion Rotation
        {
            get { return new Quaternion(m_vTypeData.X, m_vTypeData.Y, m_vTypeData.Z, m_vTypeData.W); }
        }
    }
}
