using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Animation
{
	/// <summary>
	/// This class contains all data associated with a skinned animation
	/// </summary>
	public class SkinningData
    {
        /// <summary>
        /// Matrices used for creating the model
        /// </summary>
        private Matrix[] m_amatBindPose;
        private Matrix[] m_amInverseBindPose;
        private int[] m_aiSkeletonHierarchy;

        /// <summary>
        /// The arrays are stored as given, and the properties return the same arrays, so changes
        /// through them change this object.
        /// </summary>
        public SkinningData( Matrix[] bindPose, Matrix[] inverseBindPose, int[] skeletonHierarchy )
        {
            m_amatBindPose = bindPose;
            m_amInverseBindPose = inverseBindPose;
            m_aiSkeletonHierarchy = skeletonHierarchy;
        }

        public Matrix[] BindPose
        {
            get { return m_amatBindPose; }
        }

        public Matrix[] InverseBindPose
        {
            get { return m_amInverseBindPose; }
        }

        public int[] SkeletonHierarchy
        {
            get { return m_aiSkeletonHierarchy; }
        }
    }
}
