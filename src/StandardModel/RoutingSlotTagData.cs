using Microsoft.Xna.Framework;

namespace StandardModel
{
    /// <summary>
    /// Tag data for a routing slot object.
    /// </summary>
    public class RoutingSlotTagData
    {
        /// <summary>
        /// Both fields stay unset (null name, zero matrix) when the default constructor is used.
        /// </summary>
        private string m_strSlotName;
        /// <summary>
        /// Matrix is a struct, so the getter hands out a copy and changing it does not alter this
        /// slot.
        /// </summary>
        private Matrix m_matTransform;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RoutingSlotTagData()
        {
        }

        /// <summary>
        /// Parametric Constructor.
        /// </summary>
        /// <param name="strSlotName"></param>
        /// <param name="matTransform"></param>
        public RoutingSlotTagData(string strSlotName, Matrix matTransform)
        {
            m_strSlotName = strSlotName;
            m_matTransform = matTransform;
        }

        /// <summary>
        /// Name of the slot object.
        /// </summary>
        public string SlotName
        {
            get { return m_strSlotName; }
            set { m_strSlotName = value; }
        }

        /// <summary>
        /// Transformation matrix for a routing slot.
        /// </summary>
        public Matrix Transform
        {
            get { return m_matTransform; }
            set { m_matTransform = value; }
        }
    }
}
