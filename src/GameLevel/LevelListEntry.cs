/*
 * Holds the set of file paths that describe one level and rebuilds them from compiled content. The
 * reader fills the seven properties from seven consecutive strings: level, attachment, particle,
 * lighting, routing image, inventory items, then goal items. The stream carries no field names, so
 * the ReadString order must match the order the values were written. Reordering either side shifts
 * every later path into the wrong property.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;


namespace GameLevel
{
    /// <summary>
    /// Entry which describes one level. It holds, like every non-xna description, a path to an xnb file, and a path to an xml level description.
    /// </summary>
    public class LevelListEntry
    {
        /// <summary>
        /// This is the only path without the Optional attribute, so a source entry is expected to
        /// give it. Every field starts as an empty string rather than null.
        /// </summary>
        private string m_strLevelFilename = string.Empty;
        public string LevelFilename
        {
            get { return m_strLevelFilename; }
            set { m_strLevelFilename = value; }
        }
        
        private string m_strAttachmentFilename = string.Empty;
        /// <summary>
        /// Optional lets a source entry leave this path out. The field then keeps its empty-string
        /// default.
        /// </summary>
        [ContentSerializer(Optional=true)]
        public string AttachmentFilename
        {
            get { return m_strAttachmentFilename; }
            set { m_strAttachmentFilename = value; }
        }

        private string m_strParticleFilename = string.Empty;
        [ContentSerializer(Optional = true)]
        public string ParticleFilename
        {
            get { return m_strParticleFilename; }
            set { m_strParticleFilename = value; }
        }

        private string m_strLightingFilename = string.Empty;
        [ContentSerializer(Optional = true)]
        public string LightingFilename
        {
            get { return m_strLightingFilename; }
            set { m_strLightingFilename = value; }
        }

        private string m_strRoutingImageFilename = string.Empty;
        [ContentSerializer(Optional = true)]
        public string RoutingImageFilename
        {
            get { return m_strRoutingImageFilename; }
            set { m_strRoutingImageFilename = value; }
        }

        private string m_strInventoryItemsFilename = string.Empty;
        [ContentSerializer(Optional = true)]
        public string InventoryItemsFilename
        {
            get { return m_strInventoryItemsFilename; }
            set { m_strInventoryItemsFilename = value; }
        }

        private string m_strGoalItemsFilename = string.Empty;
        [ContentSerializer(Optional = true)]
        public string GoalItemsFilename
        {
            get { return m_strGoalItemsFilename; }
            set { m_strGoalItemsFilename = value; }
        }
    }

    /// <summary>
    /// Class that is used to serialize a LevelList xml file to xnb.
    /// </summary>
    public class LevelListEntryContentReader : ContentTypeReader<LevelListEntry>
    {
        /// <summary>
        /// If the content manager passes an existing instance, it is filled in place and returned
        /// instead of being replaced. Otherwise a fresh entry is created.
        /// </summary>
        protected override LevelListEntry Read(ContentReader input, LevelListEntry existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new LevelListEntry();
            }

            existingInstance.LevelFilename = input.ReadString();
            existingInstance.AttachmentFilename = input.ReadString();
            existingInstance.ParticleFilename = input.ReadString();
            existingInstance.LightingFilename = input.ReadString();
            existingInstance.RoutingImageFilename = input.ReadString();
            existingInstance.InventoryItemsFilename = input.ReadString();
            
            // This is the last string consumed for an entry, so it must also be the last string
            // written for it. A value written after it would belong to whatever the stream holds
            // next.
            existingInstance.GoalItemsFilename = input.ReadString();

            return existingInstance;
        }
    }
}
