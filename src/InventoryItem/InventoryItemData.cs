using System;
using Microsoft.Xna.Framework.Content;
using Localization;

namespace InventoryItem
{
    /// <summary>
    /// Describes an inventory item.
    /// Used to store all necessary data for an inventory item in one place.
    /// </summary>
    public class InventoryItemData
    {
        private string m_strMemory = string.Empty;
        public string Memory
        {
            get { return m_strMemory; }
            set { m_strMemory = value; }
        }

        private string m_strReceiveIcon = string.Empty;
        /// <summary>
        /// Optional lets the xml omit the icon; the reader still reads a string for it, so the xnb
        /// always carries the field.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string ReceiveIcon
        {
            get { return m_strReceiveIcon; }
            set { m_strReceiveIcon = value; }
        }

        private string m_strIcon = string.Empty;
        public string Icon
        {
            get { return m_strIcon; }
            set { m_strIcon = value; }
        }

        private string m_strDescription = string.Empty;
        /// <summary>
        /// Marked so the description is handled as localizable text.
        /// </summary>
        [LocalizableString]
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        private string m_strInteractions = string.Empty;
        public string Interactions
        {
            get { return m_strInteractions; }
            set { m_strInteractions = value; }
        }
    }

    /// <summary>
    /// Class that is used to serialize a InventoryItemData xml file to xnb.
    /// </summary>
    public class InventoryItemDataContentReader : ContentTypeReader<InventoryItemData>
    {
        /// <summary>
        /// Five strings are read in the writer's order; inserting a property means changing both
        /// sides together.
        /// </summary>
        protected override InventoryItemData Read(ContentReader input, InventoryItemData existingInstance)
        {
            // If the existingInstance is not null, we do not want to create a new object.
            // We want to copy all the data over to the existingInstance and return it instead.
            if (existingInstance == null)
            {
                existingInstance = new InventoryItemData();
            }

            existingInstance.Memory = input.ReadString();
            existingInstance.ReceiveIcon = input.ReadString();
            existingInstance.Icon = input.ReadString();
            existingInstance.Description = input.ReadString();
            existingInstance.Interactions = input.ReadString();

            return existingInstance;
        }
    }
}
