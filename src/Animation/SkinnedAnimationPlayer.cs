/*
 * Extends the rigid player for skinned meshes. After the base Update poses the local bones, each
 * world matrix is chained onto its parent's, and each skin matrix multiplies the inverse bind pose
 * by that world matrix. GetBoneTransforms returns the skin matrices and GetWorldTransforms the
 * world ones.
 */
using System;

namespace Animation
{
    using Microsoft.Xna.Framework;

    public class SkinnedAnimationPlayer : RigidAnimationPlayer
    {
        private Matrix[] m_worldTransforms;
        private Matrix[] m_skinTransforms;

        private SkinningData m_skinningDataValue;

        public SkinnedAnimationPlayer(SkinningData skinningData) : base(skinningData.BindPose)
        {
            m_skinningDataValue = skinningData;

            m_worldTransforms = new Matrix[skinningData.BindPose.Length];
            m_skinTransforms = new Matrix[skinningData.BindPose.Length];
        }

        public override Matrix[] GetBoneTransforms()
        {
            return m_skinTransforms;
        }

        public override Matrix[] GetWorldTransforms()
        {
            return m_worldTransforms;
        }

        public override void Update(TimeSpan time)
        {
            base.Update(time);
            UpdateWorldTransforms();
            UpdateSkinTransforms();
        }

        private void UpdateWorldTransforms()
        {
            // Root bone
            m_worldTransforms[0] = m_boneTransforms[0];

            // Parents are read from this same pass, so each parent index must be lower than its
            // child's; bone 0 is the root.
            for (int i = 1; i < m_worldTransforms.Length; ++i)
            {
                int parent = m_skinningDataValue.SkeletonHierarchy[i];
                m_worldTransforms[i] = m_boneTransforms[i] * m_worldTransforms[parent];
            }
        }

        private void UpdateSkinTransforms()
        {
            for (int i = 0; i < m_skinTransforms.Length; ++i)
            {
                // Takes a vertex from bind-pose model space into bone space, then out through the
                // animated world transform.
                m_skinTransforms[i] = m_skinningDataValue.InverseBindPose[i] * m_worldTransforms[i];
            }
        }
    }
}
