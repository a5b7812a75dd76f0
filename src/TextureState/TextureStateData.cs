/*
 * Plain holder for a named texture-scrolling state. It keeps a name plus arrays of source texture
 * names, scroll offsets and destination texture names, and each setter stores the array reference
 * it is given.
 */
using Microsoft.Xna.Framework;

namespace TextureState
{
    /// <summary>
    /// Data container for the texture animation (multiple texture scrolling animation{that's the full name of this class}).
    /// </summary>
    public class TextureStateData
    {
        /// <summary>
        /// Name starts empty rather than null, while the three arrays stay null until they are set.
        /// </summary>
        private string m_strName = string.Empty;
        private string[] m_strSourceTextureNames;
        private Vector2[] m_vScrollingOffsets;
        private string[] m_strDestTextureNames;

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
        public string[] SourceTextureNames
        {
            get { return m_strSourceTextureNames; }
            set { m_strSourceTextureNames = value; }
        }

        public Vector2[] ScrollingOffsets
        {
            get { return m_vScrollingOffsets; }
            set { m_vScrollingOffsets = value; }
        }

        public string[] DestTextureNames
        {
            get { return m_strDestTextureNames; }
            set { m_strDestTextureNames = value; }
        }
    }
}
