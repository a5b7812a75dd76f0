using Microsoft.Xna.Framework;

namespace StandardModel
{
    /// <summary>
    /// Tag data for an trigger object.
    /// </summary>
    public class TriggerTagData
    {
        private string m_strTriggerName;
        /// <summary>
        /// BoundingBox is a struct; set the whole property to change it, as edits to the returned
        /// copy are lost.
        /// </summary>
        private BoundingBox m_box;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TriggerTagData()
        {
        }

        /// <summary>
        /// Parametric Constructor.
        /// </summary>
        /// <param name="strTriggerName"></param>
        /// <param name="box"></param>
        public TriggerTagData(string strTriggerName, BoundingBox box)
        {
            // No check is made on the name or box, so null names and inverted boxes are stored as
            // given.
            m_strTriggerName = strTriggerName;
            m_box = box;
        }

        /// <summary>
        /// Name of the trigger object.
        /// </summary>
        public string TriggerName
        {
            get { return m_strTriggerName; }
            set { m_strTriggerName = value; }
        }

        /// <summary>
        /// Bounding box for a trigger.
        /// </summary>
        public BoundingBox BoundingBox
        {
            get { return m_box; }
            set { m_box = value; }
        }
    }
}
