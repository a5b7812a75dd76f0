using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace PersonInfo
{
    /// <summary>
    /// Class that is used to serialize a PersonInfoData xml file to xnb.
    /// </summary>
    public class PersonInfoDataContentReader : ContentTypeReader<PersonInfoData>
    {
        /// <summary>
        /// Fields are read in the order the writer stored them, so reordering these reads breaks
        /// every existing xnb of this type.
        /// </summary>
        protected override PersonInfoData Read(ContentReader input, PersonInfoData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new PersonInfoData();
            }

            existingInstance.m_colorDialogText = input.ReadColor();
            // The skills array comes back as a shared object, so it can be null if null was
            // written.
            existingInstance.m_skillsArray = input.ReadObject<float[]>();

            return existingInstance;
        }
    }
}
