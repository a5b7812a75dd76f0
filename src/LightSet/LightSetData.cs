/*
 * Holds a named array of light data. The reader fills a given or new instance from compiled
 * content, reading the name string and then the light array.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LightSet
{
    public class LightSetData
    {
        string m_strName;
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        LightData[] m_lightData;
        public LightData[] LightDatas
        {
            get { return m_lightData; }
            set { m_lightData = value; }
        }
    }

    public class LightSetDataContentReader : ContentTypeReader<LightSetData>
    {
        protected override LightSetData Read(ContentReader input, LightSetData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new LightSetData();
            }

            // Reads in the same order the content was written.
            existingInstance.Name = input.ReadString();
            existingInstance.LightDatas = input.ReadObject<LightData[]>();

            return existingInstance;
        }
    }
}
