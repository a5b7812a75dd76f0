/*
 * Holds one schedule entry's display text, id, kind, pattern and visibility, and lets the XNA
 * content pipeline rebuild it from compiled content. The reader fills each field in a fixed
 * sequence from the binary stream, reusing a passed-in instance when one is given.
 */
using System;
using Microsoft.Xna.Framework.Content;

namespace ScheduleItem
{
    public class ScheduleItemData
    {
        private string m_strDisplayText = "";
        private int m_id;
        private ItemType m_scheduleType;
        private string m_strPattern = "";
        private bool m_bVisible = true;

        public string DisplayText
        {
            get { return m_strDisplayText; }
            set { m_strDisplayText = value; }
        }

        public int ID 
        {
            get 
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public ItemType Type
        {
            get { return m_scheduleType; }
            set { m_scheduleType = value; }
        }

        public string Pattern
        {
            get { return m_strPattern; }
            set { m_strPattern = value; }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        public enum ItemType
        {
            NONE,
            BREAK,
            WORK,
        };
    }

    public class ScheduleItemDataContentReader : ContentTypeReader<ScheduleItemData>
    {
        protected override ScheduleItemData Read(ContentReader input, ScheduleItemData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new ScheduleItemData();
            }

            // The stream has no field markers, so these reads must follow the order the values
            // were stored in; one read out of place misreads every later field.
            existingInstance.DisplayText = input.ReadString();
            existingInstance.ID = input.ReadInt32();
            // The kind is stored as its integer value, so NONE, BREAK and WORK read back as 0, 1
            // and 2; reordering the enum members changes what stored content means.
            existingInstance.Type = (ScheduleItemData.ItemType)input.ReadInt32();
            existingInstance.Pattern = input.ReadString();
            existingInstance.Visible = input.ReadBoolean();


            return existingInstance;
        }
    }
}
